// Engine stand-in: Unity's UI components (UnityEngine.UI) and pointer events (UnityEngine.EventSystems). Nothing is drawn; each holds its values.
using System;
using UnityEngine.Events;

namespace UnityEngine.UI {
	[RequireComponent(typeof(RectTransform))]
	public class Graphic : MonoBehaviour {
		public Color color { get; set; } = Color.white;
		public RectTransform rectTransform => GetComponent<RectTransform>();
	}

	public class Image : Graphic {
		float m_FillAmount = 1f;
		public Sprite sprite { get; set; }
		public float fillAmount { get => m_FillAmount; set => m_FillAmount = Mathf.Clamp01(value); }
	}

	public class Text : Graphic {
		public string text { get; set; } = "";
	}

	[RequireComponent(typeof(RectTransform))]
	public class Selectable : MonoBehaviour {
		public bool interactable { get; set; } = true;
	}

	public class Button : Selectable {
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		// A host or test clicks the button by invoking onClick.
		public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
	}

	public class Toggle : Selectable {
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		bool m_IsOn;
		public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();
		// A change of value calls the listeners of onValueChanged; setting the same value does not.
		public bool isOn {
			get => m_IsOn;
			set { if (m_IsOn == value) return; m_IsOn = value; onValueChanged.Invoke(value); }
		}
	}

	public class GraphicRaycaster : MonoBehaviour { }
}

namespace UnityEngine.EventSystems {
	public interface IPointerDownHandler {
		void OnPointerDown(PointerEventData eventData);
	}

	public class PointerEventData { }
}
