/*
 * Gives every mesh vertex one color picked at random from RandomColors, in Awake or OnSpawned as
 * the flags choose.
 */
using UnityEngine;

public class MeshRandomColor : MonoBehaviour 
{
    public MeshFilter Filter;

    public bool IsRunningInAwake = true;
    public bool IsRunningInSpawned = false;

    public Color[] RandomColors;

    void Awake()
    {
        if (Filter == null)
            Filter = GetComponent<MeshFilter>();
        if (IsRunningInAwake)
            ChangeColor();
    }

    void OnSpawned()
    {
        if (IsRunningInSpawned)
            ChangeColor();
    }

    void ChangeColor()
    {
        // Filter.mesh gives this object its own mesh instance, leaving the colors of the shared
        // mesh alone.
        Filter.mesh.colors = ColorUtilities.CreateColorArray(Filter.mesh.vertices.Length,
                RandomColors[Random.Range(0, RandomColors.Length)]);
    }
}
