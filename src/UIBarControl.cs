using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A bar shown as the fill of an image, 0 empty to 1 full.
/// </summary>
public class UIBarControl : MonoBehaviour
{
	public Image BarImage;

	public float BarNormalizedValue
	{
		get { return BarImage.fillAmount; }
		set { BarImage.fillAmount = value; }
	}
}
