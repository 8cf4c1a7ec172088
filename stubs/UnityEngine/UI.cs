// Stands in for the Unity engine's UI: events, canvas groups, texts, images, buttons, toggles and
// the event system. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Listeners are runtime state: Instantiate does not copy them.
	[Serializable]
	public class UnityEvent
	{
		List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			// A copy, so a listener may add or remove listeners.
			foreach (UnityAction call in listeners.ToArray())
				call();
		}
	}

	[Serializable]
	public abstract class UnityEvent<T0>
	{
		List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (UnityAction<T0> call in listeners.ToArray())
				call(arg0);
		}
	}
}

namespace UnityEngine
{
	public class CanvasGroup : Behaviour
	{
		public bool interactable = true;
		public bool blocksRaycasts = true;
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Selectable : Behaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		// Not serialised, so a copy starts without listeners.
		ButtonClickedEvent m_OnClick = new ButtonClickedEvent();

		public ButtonClickedEvent onClick {
			get { return m_OnClick; }
		}
	}

	public class Toggle : Selectable
	{
		[Serializable]
		public class ToggleEvent : UnityEvent<bool> { }

		[SerializeField] bool m_IsOn;
		ToggleEvent m_OnValueChanged = new ToggleEvent();

		public ToggleEvent onValueChanged {
			get { return m_OnValueChanged; }
		}

		// A new value is stored and sent to onValueChanged; the same value does nothing.
		public bool isOn {
			get { return m_IsOn; }
			set {
				if (m_IsOn == value)
					return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public struct RaycastResult
	{
	}

	public class PointerEventData
	{
		public Vector2 position;

		public PointerEventData(EventSystem eventSystem)
		{
		}
	}

	public class EventSystem : Behaviour
	{
		public static EventSystem current;

		void OnEnable()
		{
			current = this;
		}

		void OnDisable()
		{
			if (current == this)
				current = null;
		}

		// Nothing is drawn, so nothing is ever under the pointer.
		public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
		{
			raycastResults.Clear();
		}
	}
}
