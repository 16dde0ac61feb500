/*
 * When it receives OnSpawned, shows one entry of TextOptions picked at random in the assigned
 * TextMesh.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class RandomTextMeshTextOnSpawn : MonoBehaviour
{
    public TextMesh TextMesh;
    public System.Collections.Generic.List<string> TextOptions = new System.Collections.Generic.List<string>{"1", "2", "3", "4", "5", "6", "7", "8", "9", "10", "11", "12"};

    void OnSpawned()
    {
        // The int overload of Random.Range excludes its upper bound, so each index from 0 to Count
        // - 1 can be picked. An empty list throws on the index.
        this.TextMesh.text = TextOptions[Random.Range(0, this.TextOptions.Count)];
    }
}
