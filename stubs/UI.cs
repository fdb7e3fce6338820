// Stand-in for Unity's UI (UnityEngine.UI, UnityEngine.EventSystems, UnityEngine.Events): the state
// the scripts read and set on texts, images, buttons, toggles and the canvas. Nothing is drawn.
// Written for this project; not Unity's code.
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>
	/// Only state is kept, with no input, so a button fires only when code calls onClick.Invoke.
	/// </summary>
	public delegate void UnityAction();

	public abstract class UnityEventBase
	{
	}

	public class UnityEvent : UnityEventBase
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (UnityAction call in listeners.ToArray()) {
				call();
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;

		public RectTransform rectTransform { get { return (RectTransform)transform; } }

		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
		{
			// Alpha jumps at once and duration is ignored; Unity fades over time and leaves color
			// unchanged.
			color.a = alpha;
		}
	}

	public class MaskableGraphic : Graphic
	{
	}

	public class Image : MaskableGraphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; }
	}

	public class Selectable : UIBehaviour
	{
		Image assigned;

		public bool interactable = true;

		public Image image {
			get { return assigned != null ? assigned : GetComponent<Image>(); }
			set { assigned = value; }
		}
	}

	public class Button : Selectable
	{
		public class ButtonClickedEvent : UnityEvent
		{
		}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn = true;
	}

	public class CanvasScaler : UIBehaviour
	{
		public float scaleFactor = 1;
	}
}
