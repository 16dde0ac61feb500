/*
 * Each frame, reads one statistic from the counter, writes it to the UI text with two decimals and
 * a suffix, and colors the text by the first threshold the value does not exceed. A pointer press
 * cycles the shown statistic through Min, Max, Average and Current, then back to Min. Thresholds
 * are checked in list order, so the order of the list decides which color wins.
 */
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;


public class FPSUIDisplay : UnityEngine.MonoBehaviour, IPointerDownHandler
{
    public FPSCounter Counter;

    public Text UIText;

    public FPSType ShowType = FPSType.Current;
    /// <summary>
    /// If ShowType is not in this list, IndexOf returns -1, so the next press selects Min.
    /// </summary>
    private List<FPSType> _typeList = new List<FPSType> {
        FPSType.Min,
        FPSType.Max,
        FPSType.Average,
        FPSType.Current,
    };

    [UnityEngine.Header("Suffix")]
    public string MinFPS = " MIN";
    public string MaxFPS = " MAX";
    public string AverageFPS = " AVG";
    public string CurrentFPS = " FPS";

    /// <summary>
    /// By default, 10 or below is red, up to 30 is yellow, and above 30 is green.
    /// </summary>
    public List<FPSDisplayThreshold> Thresholds = new List<FPSDisplayThreshold>
    {
        new FPSDisplayThreshold { Color = UnityEngine.Color.red, Threshold = 10.0f },
        new FPSDisplayThreshold { Color = UnityEngine.Color.yellow, Threshold = 30.0f },
        new FPSDisplayThreshold { Color = UnityEngine.Color.green, Threshold = 60.0f }
    };

    private void Update()
    {
        float fps = GetFPS(ShowType);

        UIText.text = string.Format("{0:F2}", fps) + GetSuffix(ShowType);

        if (Thresholds != null)
        {
            bool thresholdFound = false;
            for (int i = 0; i < Thresholds.Count; ++i)
            {
                // For example, 25 fps passes the 10 entry and matches the 30 entry, so the text
                // turns yellow.
                if (fps <= Thresholds[i].Threshold)
                {
                    UIText.color = Thresholds[i].Color;
                    thresholdFound = true;
                    break;
                }
            }

            // Above every threshold, the last entry's color is used. An empty list leaves the
            // color unchanged.
            if (!thresholdFound && Thresholds.Count > 0)
            {
                UIText.color = Thresholds[Thresholds.Count - 1].Color;
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // The modulo wraps the last entry, Current at index 3, back to Min at index 0.
        ShowType = _typeList[(_typeList.IndexOf(ShowType) + 1) % _typeList.Count];
    }

    public string GetSuffix(FPSType type)
    {
        switch (type)
        {
            case FPSType.Min:
                {
                    return MinFPS;
                }
            case FPSType.Max:
                {
                    return MaxFPS;
                }
            case FPSType.Average:
                {
                    return AverageFPS;
                }
            default:
                {
                    return CurrentFPS;
                }
        }
    }

    public float GetFPS(FPSType type)
    {
        switch (type)
        {
            case FPSType.Min:
                {
                    return Counter.MinFPS;
                }
            case FPSType.Max:
                {
                    return Counter.MaxFPS;
                }
            case FPSType.Average:
                {
                    return Counter.AvgFPS;
                }
            default:
                {
                    return Counter.FPS;
                }
        }
    }

    public enum FPSType
    {
        Min,
        Max,
        Average,
        Current
    }
}
