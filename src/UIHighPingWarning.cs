using UnityEngine;

////////////////////////////////////////////////////////////////////////////////
/// <summary>
/// Script for the high ping 'wifi icon'
/// </summary>
////////////////////////////////////////////////////////////////////////////////
public class UIHighPingWarning : UIComponent
{

	#region Fields

	/// <summary>
	/// The length of time to wait before automatically deactivating the icon.
	/// </summary>
	private const float PING_WARNING_FLASH_LENGTH = 2f;

	[SerializeField, Tooltip("Game Object that makes up the connection warning icon")]
	private GameObject m_IconGameObject;

	/// <summary>
	/// A tween alpha animation to fade the icon in and out.
	/// </summary>
	private TweenAlpha m_DisplayTween;

	/// <summary>
	/// Is the icon currently active or inactive.  Has to be defined because unity doesn't
	/// seem to remember a gameobjects active state when entering and exiting the play state.
	/// </summary>
	private bool m_Active;
	#endregion

	#region Functions

	/// <summary>
	/// Will automatically deactivate the icon when the time has elapsed after a call to
	/// Activate with autohide.
	/// </summary>
	private void DeactivateAutomatically()
	{
		Deactivate(false);
	}

	/// <summary>
	/// Deactivates the high ping icon, immediately or by fading it out.
	/// </summary>
	public void Deactivate(bool lImmediate = false)
	{
        // The tween is looked up lazily, so Deactivate works even if it runs before Activate.
        this.m_DisplayTween = this.m_DisplayTween ?? this.m_IconGameObject.GetComponent<TweenAlpha>();

		// Repeated calls are ignored until the state actually changes.
		if(m_Active == false)
		{
			return;
		}

		m_Active = false;
		if(lImmediate == true)
		{
			// Immediate hiding skips the fade-out.
			m_DisplayTween.gameObject.SetActive(false);
		}
		else
		{
			// Need to revert the icon to its in vibile state before playing the reverse.  Reverse
			// must play the last state first then tween to the first state, so pings showing up on
			// screen fade the icon from hidden to shown.
			m_DisplayTween.PlayReverse();
			m_DisplayTween.ResetToBeginning();
		}
	}

	/// <summary>
	/// Activates the high ping icon with an optional auto hide.
	/// </summary>
	/// <param name="lAutoHide">If true auto hide after PING_WARNING_FLASH_LENGTH has elapsed.</param>
	public void Activate(bool lAutoHide = false)
	{
        this.m_DisplayTween = this.m_DisplayTween ?? this.m_IconGameObject.GetComponent<TweenAlpha>();

        if (m_Active)
		{
			return;
		}
		m_Active = true;

		// The tween doesn't handle the gameobject being enalbed and disabled well so it has to
		// be tracked manually.
		m_DisplayTween.gameObject.SetActive(true);
		m_DisplayTween.PlayForward();
		m_DisplayTween.ResetToBeginning();
		if(lAutoHide == true)
		{
			// Invoke calls the method by name, so renaming DeactivateAutomatically would silently
			// break auto-hide.
			Invoke("DeactivateAutomatically", PING_WARNING_FLASH_LENGTH);
		}
	}

	/// <summary>
	/// When a tween completes check if its to deactivate the icon (which was on a delay) and if
	/// so deactivate the gameobeject.  Can't turn it off immediatley or else the reverse tween
	/// never plays.
	/// </summary>
	public void Event_OnTweenComplete()
	{
		// The icon's active state only catches up with m_Active after a fade has played.
		if(m_IconGameObject.activeInHierarchy != m_Active)
		{
			m_IconGameObject.SetActive(m_Active);
		}
	}
	#endregion
}
