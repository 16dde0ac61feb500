/*
 * Rotary slider: Button rotates about z between MinAngle and MaxAngle, and SetValue and GetValue
 * map a 0–1 value to and from that angle. IsMinAngle1 reverses the direction so that value 1 sits
 * at MinAngle. Each Update, while not following, a touch inside ClickButton's rectangle starts
 * following and records its finger id. While following, that finger's angle around the screen
 * centre is clamped, applied to Button, and reported through OnValueChanged. Following stops when
 * there are no touches or when the tracked finger disappears.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class RadialSliderButton : MonoBehaviour {
    public GameObject Button;
    public UnityEngine.UI.Button ClickButton;
    public bool IsFollowing = false;
    public float MinAngle;
    public float MaxAngle;
    public bool IsMinAngle1 = true;
    public SafeEvent<float> OnValueChanged = new SafeEvent<float>();

    /// <summary>
    /// Identifies the one finger whose movement turns the knob. Other touches are ignored while
    /// following.
    /// </summary>
    private int TouchFingerId;

    /// <summary>
    /// With MinAngle 0, MaxAngle 180 and IsMinAngle1 true, t = 0.25 gives Lerp(180, 0, 0.25) = 135.
    /// t is clamped to 0–1 first.
    /// </summary>
    public void SetValue(float t)
    {
        float val = 0;

        if(IsMinAngle1)
        {
            val = Mathf.Lerp(MaxAngle, MinAngle, Mathf.Clamp(t, 0, 1));
            Button.transform.rotation = Quaternion.Euler(0, 0, val);
        }
        else
        {
            val = Mathf.Lerp(MinAngle, MaxAngle, Mathf.Clamp(t, 0, 1));
            Button.transform.rotation = Quaternion.Euler(0, 0, val);
        }
    }

    public float GetValue()
    {
        if (IsMinAngle1)
        {
            // eulerAngles.z reads back in 0–360, so the value round-trips only when both limits
            // lie in that range, e.g. 135 gives InverseLerp(180, 0, 135) = 0.25.
            return Mathf.Clamp01(Mathf.InverseLerp(MaxAngle, MinAngle, Button.transform.rotation.eulerAngles.z));
        }
        else
        {
            return Mathf.Clamp01(Mathf.InverseLerp(MinAngle, MaxAngle, Button.transform.rotation.eulerAngles.z));
        }
    }

    public void OnButtonClicked()
    {
        Debug.Log("Clicked");
        IsFollowing = true;
    }

    public void OnButtonReleased()
    {
        Debug.Log("Released");
        IsFollowing = false;
    }

    public float SampleAngleOffset = -90;
    private void Update()
    {
        if(!IsFollowing)
        {
	        if(Input.touchCount > 0)
            {
                // Only the most recent touch is tested for starting a drag.
                Touch touch = Input.GetTouch(Input.touchCount - 1);

                if (touch.phase == TouchPhase.Began || touch.phase == TouchPhase.Moved || touch.phase == TouchPhase.Stationary)
                {
                    Vector2 touchPosition = touch.position;

                    if (UnityEngine.RectTransformUtility.RectangleContainsScreenPoint(ClickButton.GetComponent<RectTransform>(), touchPosition, Camera.main))
			        {
                        Debug.Log("Mouse over button " + name);
                        IsFollowing = true;
                        TouchFingerId = touch.fingerId;
			        }
                }
	        }
	        else
	        {
                IsFollowing = false;
	        }
        }

        if (IsFollowing)
        {
            Vector2 position = Input.mousePosition;
            bool fingerFound = false;
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                if (touch.fingerId == TouchFingerId)
                {
                    fingerFound = true;
                    position = touch.position;
                    break;
                }
            }

            if(!fingerFound)
            {
                IsFollowing = false;
            }

            if (IsFollowing)
            {
                Vector2 fromCentre = position - new Vector2(Screen.width, Screen.height) * 0.5f;
                // E.g. a touch straight above centre gives 90, then 0 after the default -90 offset.
                float z = Mathf.Rad2Deg * Mathf.Atan2(fromCentre.y, fromCentre.x);
                
                z += SampleAngleOffset;
                // Wraps negative results into 0–360 to match how the limits are compared, e.g. a
                // touch to the right gives 0, then -90, then 270.
                if (z < 0f)
                    z += 360f;

                // Dragging past either limit pins the knob at that limit instead of wrapping
                // around.
                z = Mathf.Clamp(z, MinAngle, MaxAngle);

                Button.transform.rotation = Quaternion.Euler(0f, 0f, z);

                OnValueChanged.Invoke(GetValue());
            }
        }
    }
}
