/*
 * Runs post-load setup as a frame-paced state machine. Update counts m_FrameDelay down to zero,
 * runs the current step and then advances m_State, and each step may set a new delay. The final
 * state completes the task.
 */
using BrivaRo.Metrics;

public class LoadingTask_PrepareGame : LoadingTask
{
	private enum ePrePareState
	{
		PlayerData,
		StartTask,
		PrepareMatchController,
		Finish,
		EndTask
	}

	/// <summary>
	/// A single static delegate, called once per run in the StartTask step; assigning it replaces
	/// any earlier handler.
	/// </summary>
	public static System.Action OnStartTask;

	private int m_FrameDelay;

	private ePrePareState m_State;

	protected override void StartTask()
	{
		base.StartTask();
		// Ten frames pass first, so the eleventh Update runs the PlayerData step.
		m_FrameDelay = 10;
		m_State = ePrePareState.PlayerData;
		base.MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.LoadingMessage_PreparingGame);
		FenmevoMetrics.Instance.LogBootPrepareGameBegin();
	}

	public override void Update()
	{
		if (m_FrameDelay <= 0)
		{
			switch (m_State)
			{
			case ePrePareState.PlayerData:
				SingletonMonoBehaviour<BigDataController>.Instance.PlayerData.PostLoadSetup();
				SingletonMonoBehaviour<BigDataController>.Instance.PlayerInventory.PostLoadSetup();
				FenmevoMetrics.Instance.LogBootPrepareGameTask("PlayerData");
				m_FrameDelay = 10;
				SingletonMonoBehaviour<ProfilePicHandler>.Instance.RefreshPlayerProfile();
				ProgressCallback(0.3f);
				break;
			case ePrePareState.StartTask:
				// With no handler the delay stays at zero, so the next frame moves straight on and
				// the 0.6 progress report is skipped.
				if (OnStartTask != null)
				{
					OnStartTask();
					m_FrameDelay = 1;
					FenmevoMetrics.Instance.LogBootPrepareGameTask("OnStartTask");
					ProgressCallback(0.6f);
				}
				break;
			case ePrePareState.PrepareMatchController:
				FenmevoMetrics.Instance.LogBootPrepareGameTask("PrepareMatchController");
				m_FrameDelay = 1;
				ProgressCallback(0.9f);
				break;
			case ePrePareState.Finish:
				SingletonMonoBehaviour<BulletinManager>.Instance.Init();
				SingletonMonoBehaviour<ChallengeEventsManager>.Instance.Init();
				// Assigning each value to itself runs its setter with the current setting.
				SingletonMonoBehaviour<User>.Instance.MusicOn = SingletonMonoBehaviour<User>.Instance.MusicOn;
				SingletonMonoBehaviour<User>.Instance.SfxOn = SingletonMonoBehaviour<User>.Instance.SfxOn;
				break;
			// Reached as EndTask, the state after Finish; because Finish leaves the delay at zero,
			// completion comes on the next frame.
			default:
				TaskComplete();
				break;
			}
			m_State++;
		}
		else
		{
			m_FrameDelay--;
		}
	}

	public override void EndTask()
	{
		base.EndTask();
		base.MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.Complete);
		if (SingletonMonoBehaviour<User>.Instance.FirstBoot)
		{
			SingletonMonoBehaviour<User>.Instance.FirstBoot = false;
		}
	}
}
