/*
 * Gives the ProceduralCollidingSpiral on this object a vertex colour picked at random from
 * RandomColors, on Awake, on spawn, or both, according to the two flags.
 */
using UnityEngine;

[RequireComponent(typeof(ProceduralCollidingSpiral))]
public class SpiralMeshRandomVertexColor : MonoBehaviour
{
    public ProceduralCollidingSpiral Spiral;

    public bool IsRunningInAwake = true;

    public bool IsRunningInSpawned;

    public Color[] RandomColors;

    void Awake()
    {
        if(Spiral == null)
        {
            Spiral = GetComponent<ProceduralCollidingSpiral>();
        }

        if(IsRunningInAwake)
        {
            ChangeColor();
        }
    }

    void OnSpawned()
    {
        if(IsRunningInSpawned)
        {
            ChangeColor();
        }
    }

    void ChangeColor()
    {
        // The integer Random.Range excludes its maximum, so the index stays within 0..Length-1. An
        // empty array makes this indexing throw.
        Spiral.VertexColor = RandomColors[Random.Range(0, RandomColors.Length)];

        Spiral.UpdateVertexColors();
    }

}
