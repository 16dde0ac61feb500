/*
 * On Start, sets the sorting layer of the Renderer on this GameObject to SortingLayerName, or logs
 * a message when there is no Renderer.
 */
using UnityEngine;

public class SortingLayerAssign : MonoBehaviour {
    public string SortingLayerName;
    public Renderer MyRenderer;

    void Start()
    {
        if(GetComponent<Renderer>()!=null)
        {
            GetComponent<Renderer>().sortingLayerName = SortingLayerName;
        }
        else
        {
            Debug.Log("My renderer is null!");
        }
    }
}
