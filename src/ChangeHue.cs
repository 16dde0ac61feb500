/*
 * Each frame, scrolls the material's main texture along X and recolors it: the base Color is
 * copied into C2, hue-shifted by elapsed time, then value and saturation are scaled by sine waves.
 * The result goes to the named shader color property, or to _TintColor when no name is set.
 */
using UnityEngine;

public class ChangeHue : MonoBehaviour
{
    public float HueShiftSinPeriod = 1f;
    public float TilingXOffsetSpeed = 1f;
    public float HueShiftSpeed = 1f;
    public float ValueShiftPeriod = 1f;
    public float SaturationShiftPeriod = 0f;
    public float hueValue;
    public Material Material;
    public float TilingXOffset;
    public Color Color;
    public Color C2;
    private float _timeElapsed;
    public string ShaderColorName = string.Empty;

    void Update()
    {
        TilingXOffset += TilingXOffsetSpeed * Time.deltaTime;
        Material.mainTextureOffset = new Vector2(TilingXOffset, 0);

        C2 = Color;

        _timeElapsed += Time.deltaTime;

        if(Mathf.Abs(HueShiftSpeed) > 0.000001f)
        {
            C2 = ColorUtilities.HueShift(C2, 360f * _timeElapsed * HueShiftSpeed);
        }

        if(Mathf.Abs(ValueShiftPeriod) > 0.000001f)
        {
            // The factor swings between 0 and 1; with ValueShiftPeriod 1, sin(PI * t) completes
            // one full cycle every 2 seconds.
            C2 = ColorUtilities.ValueShift(C2, 0.5f + 0.5f * Mathf.Sin(Mathf.PI * _timeElapsed * ValueShiftPeriod));
        }

        if(Mathf.Abs(SaturationShiftPeriod) > 0.000001f)
        {
            C2 = ColorUtilities.SaturationScale(C2, 0.5f + 0.5f * Mathf.Sin(Mathf.PI * _timeElapsed * SaturationShiftPeriod));
        }

        if(string.IsNullOrEmpty(ShaderColorName))
            Material.SetColor("_TintColor", C2);
        else
            Material.SetColor(ShaderColorName, C2);
    }
}
