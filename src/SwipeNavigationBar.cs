/*
 * Drives a row of navigation buttons for the main menu's swipe panels. It listens to the swipe
 * menu's focus events, moves an optional highlight to the button named like the focused panel
 * without the SwipeMenu_ prefix, and shows each side arrow only when an active button exists on
 * that side. Button presses go the other way, centring the panel named SwipeMenu_ plus the button
 * name. Button lookup and highlight positions come from a dictionary built from the grid's
 * children by RefreshPositionsLookup.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwipeNavigationBar : UIComponent
{
	[SerializeField]
	[Tooltip("Highlight behind the buttons to indicate the active page (can be null)")]
	private SpringPosition m_Highlight;

	[SerializeField]
	[Tooltip("If true, highlight will snap to target position immediately on focus complete events.")]
	private bool m_SnapHighlightOnComplete;

	[SerializeField]
	[Tooltip("UIGrid containing the navigation buttons.")]
	private UIGrid m_ButtonGrid;

	[SerializeField]
	private GameObject m_LeftArrow;

	[SerializeField]
	private GameObject m_RightArrow;

	private MainMenu m_Menu;
	private UISwipeMenu m_SwipeMenu;

	/// <summary>
	/// Each grid child mapped to the localPosition captured by RefreshPositionsLookup; later layout
	/// changes are not picked up until it runs again.
	/// </summary>
	private Dictionary<GameObject, Vector3> m_PositionLookup;

	protected override void OnSetup(UIScreen lUIScreen)
	{
		base.OnSetup(lUIScreen);

		m_Menu = lUIScreen as MainMenu;
		// Focus events are only subscribed when the screen is a MainMenu; otherwise m_SwipeMenu
		// stays null.
		if (m_Menu != null)
		{
			m_SwipeMenu = m_Menu.SwipeMenu;
			m_SwipeMenu.OnFocusChangeStarted += OnFocusChanging;
			m_SwipeMenu.OnFocusChangeComplete += OnFocusChangeComplete;
		}

		RefreshPositionsLookup();
    }

    public void RefreshPositionsLookup()
    {
        // Rebuilt from scratch so removed children drop out and new ones become findable by
        // GetButton.
        m_PositionLookup = new Dictionary<GameObject, Vector3>();
        for (int i = 0; i < m_ButtonGrid.transform.childCount; ++i)
        {
            Transform _btn = m_ButtonGrid.transform.GetChild(i);
            m_PositionLookup.Add(_btn.gameObject, _btn.localPosition);
        }

        m_ButtonGrid.gameObject.SetActive(true);
        // m_Highlight is optional: the tooltip says it can be null.
        if (m_Highlight != null)
        {
            m_Highlight.gameObject.SetActive(true);
        }
    }

	public void SetHighlightTarget(UISwipeMenuPanel lTarget)
	{
		UpdateHighlightTarget(lTarget.name, false);
	}

	private void OnFocusChanging(UISwipeMenuPanel lTarget)
	{
		UpdateHighlightTarget(lTarget.name, false);
	}

	private void OnFocusChangeComplete(UISwipeMenuPanel lTarget)
	{
		UpdateHighlightTarget(lTarget.name, m_SnapHighlightOnComplete);
	}

	private void UpdateHighlightTarget(string lTarget, bool lSnap)
	{
		if (m_Highlight != null)
		{
			// Panel and button names differ only by the prefix, so panel SwipeMenu_Shop maps to
			// button Shop.
			string _target = lTarget.Replace("SwipeMenu_", string.Empty);
			GameObject _button = GetButton(_target);
			if (_button == null)
			{
				Debug.LogError("[NavigationBar] Unable to locate appropriately named target button " + _target);
			}
			else
			{
				if (!_button.gameObject.activeInHierarchy)
				{
					Debug.LogWarning("Cannot center on target, target navigation button is disabled.");
				}
				else
				{
					// Snapping moves the highlight directly, sets the spring target to the same
					// point and disables the spring so it does not animate; otherwise the spring
					// is enabled and eases toward the target.
					if (lSnap)
					{
						SpringPosition _spring = m_Highlight;

						Vector3 _newPos = m_PositionLookup[_button];
						m_Highlight.transform.localPosition = _newPos;
						_spring.target = _newPos;

						m_Highlight.enabled = false;
					}
					else
					{
						m_Highlight.target = m_PositionLookup[_button];
						m_Highlight.enabled = true;
					}
				}

				// Arrows are updated whenever the button is found, even when it is inactive and
				// the highlight did not move.
				m_LeftArrow.SetActive(false);
				// Scans leftwards from the target's sibling index; one active button on that side
				// is enough to show the arrow.
				for (int i = _button.transform.GetSiblingIndex() - 1; i >= 0; i--)
				{
					bool _active = m_ButtonGrid.transform.GetChild(i).gameObject.activeSelf;
					if (_active)
					{
						m_LeftArrow.SetActive(_active);
						break;
					}
				}

				m_RightArrow.SetActive(false);
				for (int i = _button.transform.GetSiblingIndex() + 1; i < m_ButtonGrid.transform.childCount; i++)
				{
					bool _active = m_ButtonGrid.transform.GetChild(i).gameObject.activeSelf;
					if (_active)
					{
						m_RightArrow.SetActive(_active);
						break;
					}
				}
			}
		}
	}

	public void ButtonEvent_NavButtonPressed(GameObject lButton)
	{
		m_SwipeMenu.CenterOnPanel(m_SwipeMenu.GetPanelFromName("SwipeMenu_" + lButton.name));
	}

	public void SetButtonActiveState(string lName, bool lActive)
	{
		GameObject _button = GetButton(lName);
		if (_button != null)
		{
			_button.SetActive(lActive);
		}
	}

	/// <summary>
	/// Exact-name linear search over the lookup keys, so buttons added after the last refresh are
	/// not found; returns null when nothing matches.
	/// </summary>
	public GameObject GetButton(string lName)
	{
		foreach (var _pair in m_PositionLookup)
		{
			if (_pair.Key.name.Equals(lName))
			{
				return _pair.Key;
			}
		}
		return null;
	}
}
