using UnityEngine;

/// <summary>
/// A screen shown over others: always a popup, closed by the back button.
/// </summary>
public class UIPopup : UIScreen
{
	public override void Awake()
	{
		base.Awake();

		m_Popup = true;
	}

	public virtual void Start()
	{
	}

	public virtual void OnEnable()
	{
	}

	protected virtual void LateUpdate()
	{
	}

	public virtual void CloseMenu()
	{
		HideMenu();
	}
}
