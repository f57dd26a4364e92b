using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Moves chosen objects under the inner panel above the dark cover, and puts them back under their
/// original parents when removed.
/// </summary>
public class UIObjectHighlighter : SingletonMonoBehaviour<UIObjectHighlighter>
{
	[SerializeField]
	//We need this single object in which we will out all the views we need that object to highlight
	[Tooltip("Inner panel to put all the objects that need highlighting")]
	GameObject m_InnerPanel;

	[SerializeField]
	[Tooltip("Optional tween to fade in the dark screen cover when activated.")]
	TweenAlpha m_FadeDisplayTween;

	UIObjectHighlighterController m_Controller;

	GameObject m_NextObject;

	UISwipeMenuDragScrollView m_SwipeMenuDragScrollView;

    /// <summary>
    /// AddObject and BlockScreen(true) make this true. Hide leaves the panel active; only
    /// BlockScreen(false) clears it.
    /// </summary>
    public bool IsObjectHilighted
    {
        get { return m_InnerPanel.activeSelf; }
    }

    public override void Awake()
	{
		base.Awake();
		m_Controller = new UIObjectHighlighterController();
	}

	/// <summary>
	/// Prepares to highlight a UIObject. To actually highlight, call one of the Show() or Display methods.
	/// </summary>
	/// <param name="lUIObject">L user interface object.</param>
	public void AddObject(GameObject lUIObject)
	{
		// Only one object waits for Show; a second AddObject before Show replaces it.
		if (m_SwipeMenuDragScrollView != null)
		{
			m_SwipeMenuDragScrollView.enabled = true;
		}
		m_NextObject = lUIObject;
		//Disable the scroll view - we don't want scrolling to happen on objects that are being highlighted
		m_SwipeMenuDragScrollView = m_NextObject.GetComponentInChildren<UISwipeMenuDragScrollView>();
		// The reference is kept until Hide or a later AddObject re-enables it.
		if (m_SwipeMenuDragScrollView != null)
		{
			m_SwipeMenuDragScrollView.enabled = false;
		}
		m_InnerPanel.SetActive(true);

		// Any earlier highlights are returned to their parents, so each AddObject/Show pair starts
		// from an empty set.
		m_Controller.RemoveAll(this);
	}

	/// <summary>
	/// Reparents the next object to the Highlighted inner panel
	/// </summary>
	public void Show()
	{
		// Show with nothing pending does nothing, including no fade.
		if (m_NextObject != null)
		{
			m_Controller.AddObject(this, m_NextObject);
			m_NextObject = null;
			if (m_FadeDisplayTween != null)
			{
				m_FadeDisplayTween.PlayForward();
			}
		}
	}

	/// <summary>
	/// Removes all highlighted object from the inner panel and hides the highlighted UI
	/// </summary>
	public void Hide()
	{
		if (m_SwipeMenuDragScrollView != null)
		{
			m_SwipeMenuDragScrollView.enabled = true;
		}
		m_NextObject = null;
		m_Controller.RemoveAll(this);
		if (m_FadeDisplayTween != null)
		{
			m_FadeDisplayTween.PlayReverse();
		}
	}

	/// <summary>
	/// Blocks UI from being interactable by adding/removing it to the highlighted object panel
	/// </summary>
	/// <param name="lBlock">if set to true, add the highlighted panel and block the UI.</param>
	public void BlockScreen(bool lBlock)
	{
		//If we are blocking, we will fade in the dark panel. If we are not blocking, make sure the panel
		//is not fading out. This is because the fade out coroutine doesn't complete if we are hiding the panel
		//and we will end the game with an invisible, fade out panel
		m_FadeDisplayTween.PlayForward();
		// Unlike Show and Hide, this assumes a fade tween is assigned.
		m_FadeDisplayTween.ResetToBeginning();

		m_InnerPanel.SetActive(lBlock);
	}

	public class UIObjectHighlighterController
	{
		private List<HighlightedObject> m_HighlightedObjectsList = new List<HighlightedObject>();

		public void AddObject(UIObjectHighlighter lHighlightedParent, GameObject lUIObject)
		{
			// A duplicate is ignored so the first record keeps the true original parent. A second
			// record would store the inner panel as its parent.
			bool alreadyHasObject = m_HighlightedObjectsList.Exists(
				(HighlightedObject highlightedObject) => { return highlightedObject.AlreadyHasObject(lUIObject);});
			if (alreadyHasObject == false)
			{
				HighlightedObject highlightedObject = CreateHighlightedObject(lUIObject);
				highlightedObject.OnAdd(lHighlightedParent, this);
				m_HighlightedObjectsList.Add(highlightedObject);
			}
		}

		public void RemoveAll(UIObjectHighlighter lHighlightedParent)
		{
			foreach (HighlightedObject highlightedObject in m_HighlightedObjectsList)
			{
				highlightedObject.OnRemove(this);
			}
			m_HighlightedObjectsList.Clear();
		}

		private HighlightedObject CreateHighlightedObject(GameObject lObjectToHighlight)
		{
			// Widgets get a subclass that also detaches them from the inner panel's UIPanel on
			// removal.
			UIWidget widget = lObjectToHighlight.GetComponent<UIWidget>();
			if (widget != null)
			{
				return new HighlightedObjectUIWidget(lObjectToHighlight);
			}
			return new HighlightedObject(lObjectToHighlight);
		}

		private class HighlightedObject
		{
			private GameObject m_ObjectToHighlight;
			private GameObject m_PreviousParentObject;

			public HighlightedObject(GameObject lObjectToHighlight)
			{
				m_ObjectToHighlight = lObjectToHighlight;
				// The object must have a parent here, and it must be captured before OnAdd
				// reparents it.
				m_PreviousParentObject = lObjectToHighlight.transform.parent.gameObject;
			}

			public bool AlreadyHasObject(GameObject lObject)
			{
				return m_ObjectToHighlight == lObject;
			}

			public virtual void OnAdd(UIObjectHighlighter lHighlightedParent, UIObjectHighlighterController lObjectHighlighterController)
			{
				//Reparent the object to the highlighted panel
				m_ObjectToHighlight.transform.parent = lHighlightedParent.m_InnerPanel.transform;
				//We need to mark the panel as changed so NGUI will update the panel's position
				NGUITools.MarkParentAsChanged(m_ObjectToHighlight.gameObject);
			}

			public virtual void OnRemove(UIObjectHighlighterController lObjectHighlighterController)
			{
				//Since for tutorial we may need to add objects that are not instantiated,
				//if a try to remove an object that hasn't been added, then don't do anything in OnRemove
				if (m_PreviousParentObject != null && m_ObjectToHighlight != null)
				{
					m_ObjectToHighlight.transform.parent = m_PreviousParentObject.transform;
					NGUITools.MarkParentAsChanged(m_PreviousParentObject.gameObject);
				}
			}
		}

		private abstract class HighlightedObject<C> : HighlightedObject
		{
			private C m_OtherComponent;

			public HighlightedObject(GameObject lObjectToHighlight) : base(lObjectToHighlight)
			{
				m_OtherComponent = lObjectToHighlight.GetComponent<C>();
			}

			protected C OtherComponent
			{
				get { return m_OtherComponent; }
			}

		}

		private class HighlightedObjectUIWidget : HighlightedObject<UIWidget>
		{
			public HighlightedObjectUIWidget(GameObject lObjectToHighlight) : base(lObjectToHighlight)
			{
			}

			public override void OnRemove(UIObjectHighlighterController lObjectHighlighterController)
			{
				base.OnRemove(lObjectHighlighterController);
				if (OtherComponent != null)
				{
					// This runs after the base reparent, so clearing the panel makes NGUI find the
					// panel again under the restored parent.
					OtherComponent.panel = null;
					OtherComponent.ParentHasChanged();
					NGUITools.MarkParentAsChanged(OtherComponent.gameObject);
				}
			}
		}
	}
}
