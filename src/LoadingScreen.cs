using UnityEngine;

/// <summary>
/// The boot loading screen: a bar that fills towards the loading progress over frames, the current
/// task's message and the player's id.
/// </summary>
public class LoadingScreen : UIScreen
{
	[SerializeField]
	private UIProgressBar m_ProgressBar;

	[SerializeField]
	private UILabel m_MessageLabel;

	[SerializeField]
	private UILabel m_DetailLabel;

	[SerializeField]
	private UILabel m_UserIDLabel;

	[SerializeField]
	private float m_FillPerSecond = 1f;

	private float m_TargetProgress;
	private float m_ShownProgress;
	private string m_UserID;

	protected override string m_ScreenName { get { return "LoadingInner"; } }

	/// <summary>
	/// True once the bar has caught up with the progress.
	/// </summary>
	public bool FillComplete { get { return m_ShownProgress >= m_TargetProgress; } }

	public string UserID
	{
		get { return m_UserID; }
		set
		{
			m_UserID = value;

			if (m_UserIDLabel != null)
			{
				m_UserIDLabel.text = value;
			}
		}
	}

	/// <summary>
	/// The bar fills towards the progress; a progress below the shown one (a restart) empties it at
	/// once.
	/// </summary>
	public void SetLoadingProgress(float lProgress)
	{
		m_TargetProgress = Mathf.Clamp01(lProgress);

		if (m_TargetProgress < m_ShownProgress)
		{
			m_ShownProgress = m_TargetProgress;
			RefreshBar();
		}
	}

	public void SetMessageLabel(string lMessage, string lDetail = null)
	{
		m_MessageLabel.text = lMessage;

		if (m_DetailLabel != null)
		{
			m_DetailLabel.text = lDetail;
		}
	}

	private void Update()
	{
		if (m_ShownProgress < m_TargetProgress)
		{
			m_ShownProgress = Mathf.MoveTowards(m_ShownProgress, m_TargetProgress, m_FillPerSecond * Time.deltaTime);
			RefreshBar();
		}
	}

	private void RefreshBar()
	{
		if (m_ProgressBar != null)
		{
			m_ProgressBar.value = m_ShownProgress;
		}
	}
}
