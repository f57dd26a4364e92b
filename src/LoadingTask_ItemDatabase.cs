/*
 * Starts the BigDataController and completes once it reports both an item database and initialised
 * storage.
 */
using BrivaRo.Metrics;

public class LoadingTask_ItemDatabase : LoadingTask
{
	private int m_Dots;

	private float m_Delay;

	protected override void StartTask()
	{
		base.StartTask();
		FenmevoMetrics.Instance.LogBootItemDatabaseBegin(0);
		SingletonMonoBehaviour<BigDataController>.Instance.Init();
		base.MessageString = SingletonMonoBehaviour<LocalisationManager>.Instance.GetLocalisation(LocalisationEnum.LoadingMessage_LoadingDatabase);
	}

	public override void EndTask()
	{
		base.EndTask();
	}

	public override void Update()
	{
		// Checked every frame until both conditions are true.
		if (SingletonMonoBehaviour<BigDataController>.Instance.HasItemDatabase && SingletonMonoBehaviour<BigDataController>.Instance.IsStorageInitialised)
			TaskComplete();
	}
}
