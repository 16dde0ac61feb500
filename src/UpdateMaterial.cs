/*
 * Scrolls MyMaterial's main texture offset every frame by SpeedOffset per second, starting from
 * InitialOffset.
 */
using UnityEngine;

public class UpdateMaterial : MonoBehaviour
{
    public Material MyMaterial;

    public Vector2 InitialOffset = Vector2.zero;

    public Vector2 CurrentOffset = Vector2.zero;

    public Vector2 SpeedOffset = Vector2.zero;

    void Start()
    {
        CurrentOffset = InitialOffset;
    }

    void Update()
    {
        // Scaling by deltaTime keeps the scroll speed independent of frame rate.
        CurrentOffset += SpeedOffset * Time.deltaTime;

        MyMaterial.mainTextureOffset = CurrentOffset;
    }
}
