/// <summary>
/// Asks the stadium manager to load the stadium and completes when its callback fires, whatever
/// lNew it passes.
/// </summary>
public class LoadingTask_Stadium : LoadingTask
{
	public override float BarPercentage => 2f;

	protected override void StartTask()
	{
		base.StartTask();
		base.MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.LoadingMessage_LoadStadium);
		SingletonMonoBehaviour<StadiumManager>.Instance.LoadStadium(StadiumLoaded);
	}

	public override void Update()
	{
	}

	public void StadiumLoaded(bool lNew)
	{
		TaskComplete();
	}
}
