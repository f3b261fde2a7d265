// Stand-in for UnityEngine.Events (UnityEvent with inspector-wired calls and runtime listeners),
// UnityEngine.UI widgets (they hold their values; Button/Toggle clicks invoke their events) and
// UnityEngine.EventSystems (ExecuteEvents reaches IPointerClickHandler).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	public abstract class UnityEventBase {
		// A call wired in a scene or prefab: a method on a target object, with an optional argument.
		internal class PersistentCall { public Object target; public string method; public object argument; }
		internal List<PersistentCall> persistent = new List<PersistentCall>();

		// Host-facing: wires a call as the inspector would.
		public void AddPersistentListener(Object target, string methodName, object argument = null) {
			persistent.Add(new PersistentCall { target = target, method = methodName, argument = argument });
		}
		public int GetPersistentEventCount() { return persistent.Count; }

		protected void InvokePersistent(object dynamicArg, bool hasDynamic) {
			foreach (PersistentCall c in persistent.ToArray()) {
				if (!c.target) continue;
				MethodInfo m = c.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).FirstOrDefault(x => x.Name == c.method && x.GetParameters().Length <= 1);
				if (m == null) throw new MissingMethodException(c.target.GetType().Name, c.method);
				object[] args = m.GetParameters().Length == 0 ? null : new[] { c.argument ?? (hasDynamic ? dynamicArg : null) };
				try { m.Invoke(c.target, args); } catch (TargetInvocationException e) { throw e.InnerException; }
			}
		}

		internal UnityEventBase CloneWith(Func<object, object> remap) {
			UnityEventBase n = (UnityEventBase)Activator.CreateInstance(GetType());
			foreach (PersistentCall c in persistent) n.persistent.Add(new PersistentCall { target = (Object)remap(c.target), method = c.method, argument = c.argument });
			return n;
		}
	}

	public class UnityEvent : UnityEventBase {
		readonly List<UnityAction> listeners = new List<UnityAction>();
		public void AddListener(UnityAction a) { listeners.Add(a); }
		public void RemoveListener(UnityAction a) { listeners.Remove(a); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke() {
			InvokePersistent(null, false);
			foreach (UnityAction a in listeners.ToArray()) a();
		}
	}
	public class UnityEvent<T0> : UnityEventBase {
		readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> a) { listeners.Add(a); }
		public void RemoveListener(UnityAction<T0> a) { listeners.Remove(a); }
		public void RemoveAllListeners() { listeners.Clear(); }
		public void Invoke(T0 arg) {
			InvokePersistent(arg, true);
			foreach (UnityAction<T0> a in listeners.ToArray()) a(arg);
		}
	}
}

namespace UnityEngine.EventSystems {
	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }

	public class EventSystem : MonoBehaviour {
		static EventSystem current_;
		// The scene's event system; one is made when the scene has none.
		public static EventSystem current {
			get {
				// Unity gives null when no event system exists; this stub makes one instead.
				if (current_ == null) current_ = new GameObject("EventSystem").AddComponent<EventSystem>();
				return current_;
			}
			set { current_ = value; }
		}
	}
	public class BaseEventData {
		public BaseEventData(EventSystem eventSystem) { }
	}
	public class PointerEventData : BaseEventData {
		public Vector2 position;
		public Vector2 pressPosition;
		public Vector2 delta;
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
	}

	public static class ExecuteEvents {
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);
		public static EventFunction<IPointerClickHandler> pointerClickHandler = (h, d) => h.OnPointerClick((PointerEventData)d);
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler {
			bool any = false;
			foreach (Component c in target.components.ToArray())
				if (c is T && !c.destroyed && (!(c is Behaviour) || ((Behaviour)c).isActiveAndEnabled)) { functor((T)(object)c, eventData); any = true; }
			return any;
		}
	}
}

namespace UnityEngine.UI {
	public struct ColorBlock {
		public Color normalColor, highlightedColor, pressedColor, disabledColor;
		public float colorMultiplier, fadeDuration;
		public static ColorBlock defaultColorBlock {
			get { return new ColorBlock { normalColor = Color.white, highlightedColor = Color.white, pressedColor = new Color(0.78f, 0.78f, 0.78f), disabledColor = new Color(0.78f, 0.78f, 0.78f, 0.5f), colorMultiplier = 1, fadeDuration = 0.1f }; }
		}
	}

	[RequireComponent(typeof(RectTransform))]
	public class UIBehaviour : MonoBehaviour { }

	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public RectTransform rectTransform { get { return (RectTransform)transform; } }
	}
	public class MaskableGraphic : Graphic { }
	public class Image : MaskableGraphic {
		public Sprite sprite;
		public float preferredHeight { get { return sprite != null ? sprite.rect.height : 0; } }
	}
	public class Text : MaskableGraphic {
		public string text = "";
		public int fontSize = 14;
		// A rough line count times the font size: there is no font here.
		public float preferredHeight { get { return (1 + (text ?? "").Count(ch => ch == '\n')) * fontSize * 1.2f; } }
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
		public ColorBlock colors = ColorBlock.defaultColorBlock;
		public Graphic targetGraphic;
		public Image image { get { return targetGraphic as Image ?? GetComponent<Image>(); } set { targetGraphic = value; } }
	}
	public class Button : Selectable, IPointerClickHandler {
		[Serializable] public class ButtonClickedEvent : UnityEvent { }
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
		/// <summary>
		/// The event data is ignored here, so null is accepted; Unity's Button reads the pressed
		/// pointer button from it and reacts to the left button only.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) onClick.Invoke(); }
	}
	public class Toggle : Selectable, IPointerClickHandler {
		[Serializable] public class ToggleEvent : UnityEvent<bool> { }
		public ToggleEvent onValueChanged = new ToggleEvent();
		bool _isOn = true;
		public bool isOn { get { return _isOn; } set { if (_isOn == value) return; _isOn = value; onValueChanged.Invoke(value); } }
		/// <summary>
		/// As with Button, the event data is not read, so tests may pass null.
		/// </summary>
		public void OnPointerClick(PointerEventData eventData) { if (interactable && isActiveAndEnabled) isOn = !isOn; }
	}
	public class Slider : Selectable {
		[Serializable] public class SliderEvent : UnityEvent<float> { }
		public SliderEvent onValueChanged = new SliderEvent();
		public float minValue = 0f;
		public float maxValue = 1f;
		public bool wholeNumbers;
		float _value;
		public float value {
			get { return _value; }
			set {
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (wholeNumbers) v = Mathf.Round(v);
				if (v == _value) return;
				_value = v;
				onValueChanged.Invoke(v);
			}
		}
	}
	public class ScrollRect : UIBehaviour {
		public bool horizontal = true;
		public bool inertia = true;
		public float horizontalNormalizedPosition;
	}
}
