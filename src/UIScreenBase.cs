using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of every screen and popup. The screen's window is its child named m_ScreenName (the screen
/// itself when there is none): ShowMenu opens it, and HideMenu closes it through the window's
/// marker (a TweenedPopupMarker plays its outro first). Shown screens are kept on a stack whose top
/// gets the back button.
/// </summary>
public class UIScreenBase : MonoBehaviour
{
	private static readonly List<UIScreenBase> s_Stack = new List<UIScreenBase>();

	public static UIScreenBase TopScreen { get { return s_Stack.Count > 0 ? s_Stack[s_Stack.Count - 1] : null; } }

	/// <summary>
	/// Empties the stack, top first, hiding each screen when lHideScreens is set.
	/// </summary>
	public static void ClearStack(bool lHideScreens)
	{
		while (s_Stack.Count > 0)
		{
			UIScreenBase lScreen = s_Stack[s_Stack.Count - 1];
			s_Stack.RemoveAt(s_Stack.Count - 1);

			if (lHideScreens && lScreen != null)
			{
				lScreen.HideMenu();
			}
		}
	}

	public bool m_Popup;

	private GameObject m_Window;
	private FFPooledWindowMarker m_WindowMarker;

	public bool IsPopup { get { return m_Popup; } }
	public bool IsScreenActive { get; private set; }

	protected virtual string m_ScreenName { get { return null; } }

	protected GameObject Window
	{
		get
		{
			if (m_Window == null)
			{
				Transform lWindow = FindChild(m_ScreenName);
				m_Window = lWindow != null ? lWindow.gameObject : gameObject;
			}
			return m_Window;
		}
	}

	protected FFPooledWindowMarker WindowMarker
	{
		get
		{
			if (m_WindowMarker == null)
			{
				m_WindowMarker = Window.GetComponentInChildren<FFPooledWindowMarker>(true);
			}
			return m_WindowMarker;
		}
	}

	/// <summary>
	/// The window waits closed until the screen is shown: what is under it starts when it opens (the UI has
	/// set the screen up as the scene woke).
	/// </summary>
	public virtual void Awake()
	{
		if (FindChild(m_ScreenName) != null)
		{
			Window.SetActive(false);
		}
	}

	public virtual void ShowMenu()
	{
		s_Stack.Remove(this);
		s_Stack.Add(this);
		IsScreenActive = true;

		gameObject.SetActive(true);
		Window.SetActive(true);

		// A marker left disabled by the last hide plays the intro again as it is enabled.
		if (WindowMarker != null && !WindowMarker.enabled)
		{
			WindowMarker.enabled = true;
		}

		StartCoroutine(InvokeNextFrame());
	}

	private IEnumerator InvokeNextFrame()
	{
		yield return null;

		if (IsScreenActive)
		{
			ShowMenu_InvokeNextFrame();
		}
	}

	/// <summary>
	/// Runs the frame after ShowMenu, once the window's children have started.
	/// </summary>
	public virtual void ShowMenu_InvokeNextFrame()
	{
	}

	public virtual void HideMenu()
	{
		// Disabling the marker plays the outro and closes the window when it ends.
		if (WindowMarker != null && WindowMarker.enabled && WindowMarker.gameObject.activeInHierarchy && WindowMarker.Window != null)
		{
			s_Stack.Remove(this);
			IsScreenActive = false;
			WindowMarker.enabled = false;
		}
		else
		{
			HideMenuImmediate();
		}
	}

	/// <summary>
	/// Closes the window at once, without the outro.
	/// </summary>
	public void HideMenuImmediate()
	{
		s_Stack.Remove(this);
		IsScreenActive = false;
		Window.SetActive(false);
	}

	/// <summary>
	/// Popups close on the back button; other screens ignore it.
	/// </summary>
	protected virtual void BackButton()
	{
		if (IsPopup)
		{
			HideMenu();
		}
	}

	private Transform FindChild(string lName)
	{
		if (string.IsNullOrEmpty(lName))
		{
			return null;
		}

		foreach (Transform lChild in GetComponentsInChildren<Transform>(true))
		{
			if (lChild != transform && lChild.name == lName)
			{
				return lChild;
			}
		}
		return null;
	}
}
