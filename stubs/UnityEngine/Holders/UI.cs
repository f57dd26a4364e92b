// Stand-in for UnityEngine (engine): immediate-mode GUI (no-op drawing, values kept), UnityEngine.Events (UnityEvent<T0>,
// UnityAction), UnityEngine.EventSystems (EventSystem, ExecuteEvents calling the target's handlers)
// and the uGUI pieces the game builds (UnityEngine.UI Text, InputField, HorizontalLayoutGroup).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum HorizontalWrapMode { Wrap, Overflow }
	public enum VerticalWrapMode { Truncate, Overflow }

	public class GUIStyleState
	{
		public Color textColor { get; set; } = Color.black;
		public Texture2D background { get; set; }
	}

	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public int fontSize { get; set; }
		public TextAnchor alignment { get; set; }
	}

	/// <summary>Nothing is drawn; controls report no interaction.</summary>
	public class GUI
	{
		public static Color color { get; set; } = Color.white;
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void Label(Rect position, string text, GUIStyle style) { }
	}

	public class GUILayoutOption
	{
	}

	public class GUILayout
	{
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
	}

	public class GUIUtility
	{
		public static string systemCopyBuffer { get; set; } = "";
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction<T0>(T0 arg0);
	public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

	/// <summary>Listeners called in the order added; one failing is logged and the rest still run.</summary>
	public abstract class UnityEventBase
	{
		protected readonly List<Delegate> m_Listeners = new List<Delegate>();

		protected void Call(params object[] args)
		{
			foreach (Delegate d in m_Listeners.ToArray())
			{
				try
				{
					d.DynamicInvoke(args);
				}
				catch (System.Reflection.TargetInvocationException e)
				{
					Debug.LogException(e.InnerException ?? e);
				}
			}
		}
	}

	public class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call) { m_Listeners.Add(call); }
		public void Invoke(T0 arg0) { Call(arg0); }
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public class UIBehaviour : MonoBehaviour
	{
	}

	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_Systems = new List<EventSystem>();
		static EventSystem s_Current;

		public EventSystem()
		{
			s_Systems.Add(this);
		}

		/// <summary>The one set, else the first enabled, active event system.</summary>
		public static EventSystem current
		{
			get
			{
				if (s_Current != null && s_Current.isActiveAndEnabled)
					return s_Current;
				s_Systems.RemoveAll(s => s == null);
				return s_Systems.Find(s => s.isActiveAndEnabled);
			}
			set { s_Current = value; }
		}
	}

	public abstract class BaseInputModule : UIBehaviour
	{
	}

	public class StandaloneInputModule : BaseInputModule
	{
	}

	public abstract class AbstractEventData
	{
	}

	public class BaseEventData : AbstractEventData
	{
		public BaseEventData(EventSystem eventSystem)
		{
			currentInputModule = eventSystem != null ? eventSystem.GetComponent<BaseInputModule>() : null;
		}

		public BaseInputModule currentInputModule { get; private set; }
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T1>(T1 handler, BaseEventData eventData);

		/// <summary>The target's components that are T and (for behaviours) active and enabled; none when the target is inactive.</summary>
		static List<T> Handlers<T>(GameObject target) where T : IEventSystemHandler
		{
			List<T> lHandlers = new List<T>();
			if (target == null || !target.activeInHierarchy)
				return lHandlers;
			foreach (Component c in target.GetComponents<Component>())
			{
				if (c is T lHandler && !(c is Behaviour b && !b.isActiveAndEnabled))
					lHandlers.Add(lHandler);
			}
			return lHandlers;
		}

		/// <summary>Calls the functor on each handler of the target; true when there was one. A handler's exception is logged.</summary>
		public static bool Execute<T>(GameObject target, BaseEventData eventData, EventFunction<T> functor) where T : IEventSystemHandler
		{
			List<T> lHandlers = Handlers<T>(target);
			foreach (T lHandler in lHandlers)
			{
				try
				{
					functor(lHandler, eventData);
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
			}
			return lHandlers.Count > 0;
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;
	using UnityEngine.EventSystems;

	public abstract class Graphic : UIBehaviour
	{
	}

	public abstract class MaskableGraphic : Graphic
	{
	}

	public class Text : MaskableGraphic
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; } = 14;
		public TextAnchor alignment { get; set; }
		public HorizontalWrapMode horizontalOverflow { get; set; }
		public VerticalWrapMode verticalOverflow { get; set; }
		public bool resizeTextForBestFit { get; set; }
	}

	public class Selectable : UIBehaviour
	{
	}

	public class InputField : Selectable
	{
		public class SubmitEvent : UnityEvent<string>
		{
		}

		public class OnChangeEvent : UnityEvent<string>
		{
		}

		string m_Text = "";

		public Text textComponent { get; set; }
		public SubmitEvent onEndEdit { get; set; } = new SubmitEvent();
		public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
		public int characterLimit { get; set; }

		/// <summary>Setting the text shows it in the text component and raises onValueChanged when it changed.</summary>
		public string text
		{
			get { return m_Text; }
			set
			{
				string lValue = value ?? "";
				if (characterLimit > 0 && lValue.Length > characterLimit)
					lValue = lValue.Substring(0, characterLimit);
				if (lValue == m_Text)
					return;
				m_Text = lValue;
				if (textComponent != null)
					textComponent.text = lValue;
				onValueChanged.Invoke(lValue);
			}
		}
	}

	public abstract class LayoutGroup : UIBehaviour
	{
	}

	public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public bool childForceExpandWidth { get; set; } = true;
	}

	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
	{
	}
}
