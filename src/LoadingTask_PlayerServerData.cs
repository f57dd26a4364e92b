/*
 * Loads all server-side player data, then runs a one-time training camp migration and loads the
 * FTUX before completing.
 */
using ZenveVio;
using ServerData;
using UnityEngine;

public class LoadingTask_PlayerServerData : LoadingTask
{
	protected override void StartTask()
	{
		base.StartTask();
		Debug.Log("[LoadingTask_PlayerServerData]::Loading Server Player Data");
		Singleton<ServerDataController>.Instance.LoadAllData(TaskCompleteSuccess);
	}

	public override void Update()
	{
	}

	private void TaskCompleteSuccess()
	{
		Debug.Log("[LoadingTask_PlayerServerData]::TaskCompleteSuccess - Firing TaskComplete");
		bool lResult = false;
		// The migration runs only while the PracticeCampMigrated setting is absent and false.
		if (!SingletonMonoBehaviour<User>.Instance.GetSetting("PracticeCampMigrated", out lResult) && !lResult)
		{
			GameSparksManager gameSparksManager = Object.FindObjectOfType<GameSparksManager>();
			// Players the server reported as not new get the training camp marked completed; new
			// or unreported players keep their value.
			if (gameSparksManager != null && gameSparksManager.authenticationData.NewPlayer.HasValue && !gameSparksManager.authenticationData.NewPlayer.Value)
			{
				Singleton<ServerDataController>.Instance.PlayerData.Data.TrainingCampCompleted = true;
			}
			// Storing the flag makes the migration a one-time step.
			SingletonMonoBehaviour<User>.Instance.SetSetting("PracticeCampMigrated", lValue: true);
		}
		SingletonMonoBehaviour<FTUXManager>.Instance.LoadFTUX();
		TaskComplete();
	}
}
