/*
 * Shared behaviour for a panel in the swipe menu. On Awake it finds its tween controller and
 * subscribes to that controller's group-finished event. On its first Setup call it wires every
 * child UIComponent to itself, and the focus and targeting callbacks track whether it is the
 * active target. When the panel gains targeting, it plays each configured intro tween group that
 * exists, and it decides whether the screen-block overlay stays up from the player's highest
 * league and an optional FTUX request. Subclasses override the virtual callbacks and
 * OnTweenGroupComplete.
 */
using UnityEngine;

public abstract class SwipePanelBase : MonoBehaviour, ISwipeMenuPanel
{
	#region members	
	[Header("Tweens")]
	[SerializeField]
	[Tooltip("Will be searched for on this gameObject if not provided on Awake.")]
	protected TweenGroupController m_TweenController = null;

	[Header("Misc.")]
	[SerializeField]
	[Tooltip("Should this panel allow the profile display to be active.")]
	private bool m_AllowProfileBar = false;
	[SerializeField]
	private bool m_AllowBulletin;
	[SerializeField]
	private int m_League_ScreenLock = 0;
	[SerializeField]
	private FTUXRequest m_FTUXRequest_ScreenLock = null;
	[SerializeField]
	private GameObject m_ScreenBlock = null;
	[SerializeField]
	[Tooltip("List of tween group names to play when ShowMenu is called.")]
	private string[] m_IntroTweens = new string[] { "Intro" };

	private bool m_IsSetup = false;
	private UISwipeMenuPanel m_SwipeMenuPanel = null;
	private MainMenu m_MainMenu = null;
	public bool IsActiveTarget { get; private set; } = false;

	public UISwipeMenuPanel SwipeMenuPanel
	{
		get
		{
			if (m_SwipeMenuPanel == null)
				m_SwipeMenuPanel = GetComponent<UISwipeMenuPanel>();
			return m_SwipeMenuPanel;
		}
	}
	public MainMenu GetMainMenu
	{
		get { return m_MainMenu; }
	}

	public bool AllowProfileBar
	{
		get { return m_AllowProfileBar; }
	}
	public bool AllowBulletin
	{
		get { return m_AllowBulletin; }
	}
	#endregion //member

	#region function	
	protected virtual void Awake()
	{
		if (m_TweenController == null)
			m_TweenController = GetComponent<TweenGroupController>();
		if (m_TweenController != null)
		{
			// Removing the handler before adding it keeps it attached at most once for this
			// instance, so a repeated Awake does not make it fire twice.
			m_TweenController.OnTweenGroupFinished -= OnTweenGroupComplete;
			m_TweenController.OnTweenGroupFinished += OnTweenGroupComplete;
		}
	}
	public void Setup(UI lUI)
	{
		// The main menu reference is refreshed on every call, but child components are set up only
		// on the first call. The true argument includes inactive children.
		m_MainMenu = UI.Instance.GetScreen<MainMenu>();
		if (!m_IsSetup)
		{
			UIComponent[] comps = GetComponentsInChildren<UIComponent>(true);
			foreach (UIComponent comp in comps)
				comp.Setup(this);
			m_IsSetup = true;
		}
	}

	protected virtual void OnTweenGroupComplete(int lGroupIndex, string lGroupName, TweenGroupController.Direction lDirection)
	{
	}

	public virtual void GainedFocus()
	{
		IsActiveTarget = true;
	}
	public virtual void LostFocus()
	{
		IsActiveTarget = false;
	}
	public virtual void GainedTargeting()
	{
		if (m_TweenController != null)
		{
			// Names that are missing from the controller are skipped, so a panel without an
			// "Intro" group plays nothing.
			for (int i = 0; i < m_IntroTweens.Length; ++i)
			{
				if (m_TweenController.DoesGroupExist(m_IntroTweens[i]))
					m_TweenController.PlayTweenGroupForward(m_IntroTweens[i], false, true);
			}
		}

		if (m_ScreenBlock != null)
		{
			// Example: with m_League_ScreenLock at 3, a player whose highest league is 2 stays
			// blocked. At league 3 or above the block lifts, unless an available FTUX request is
			// still incomplete. With no FTUX request, or one that is not available, reaching the
			// league is enough.
			bool block = true;
			if (BigDataController.Instance.PlayerData.HighestLeagueReached >= m_League_ScreenLock)
			{
				if (m_FTUXRequest_ScreenLock != null && m_FTUXRequest_ScreenLock.IsAvailable)
					block = !m_FTUXRequest_ScreenLock.IsRequestComplete;
				else
					block = false;
			}

			m_ScreenBlock.SetActive(block);
		}

		IsActiveTarget = true;
	}
	public virtual void LostTargeting()
	{
		IsActiveTarget = false;
	}
	#endregion //function
}
