using System;

namespace GooglePlayGames.BasicApi.Quests
{
	public interface IQuest
	{
		string Id { get; }

		string Name { get; }

		string Description { get; }

		string BannerUrl { get; }

		string IconUrl { get; }

		System.DateTime StartTime { get; }

		DateTime ExpirationTime { get; }

		DateTime? AcceptedTime { get; }

		[Obsolete("Quests are being removed in 2018.")]
		IQuestMilestone Milestone { get; }

		QuestState State { get; }
	}

	[Obsolete("Quests are being removed in 2018.")]
	public interface IQuestMilestone
	{
		string Id { get; }

		string EventId { get; }

		string QuestId { get; }

		/// <summary>
		/// Counts are unsigned, so they are never negative.
		/// </summary>
		ulong CurrentCount { get; }

		ulong TargetCount { get; }

		byte[] CompletionRewardData { get; }

		MilestoneState State { get; }
	}

	/// <summary>
	/// Values start at 1, so the default of 0 matches no named state.
	/// </summary>
	public enum MilestoneState
	{
		NotStarted = 1,   // not actionable
		NotCompleted = 2, // actionable, not yet reached target
		CompletedNotClaimed = 3,
		Claimed = 4
	}

	public enum QuestAcceptStatus
	{
		Success = 0,   // the user successfully accepted the quest
		BadInput = 1,  // There was a problem with the arguments passed to
		// the API
		InternalError = 2, // an internal error occurred
		NotAuthorized = 3, // player is not authorized to access this quest.
		Timeout = 4, // there was a timeout
		QuestNoLongerAvailable = 5, // The quest is no longer available. It may
		// have expired.
		QuestNotStarted = 6 // The quest cannot be accepted. Perhaps it's not
		// started yet?
	}

	public enum QuestClaimMilestoneStatus
	{
		Success = 0,
		BadInput = 1,
		InternalError = 2,
		NotAuthorized = 3,
		Timeout = 4,
		MilestoneAlreadyClaimed = 5,
		MilestoneClaimFailed = 6
	}


	/// <summary>
	/// Each flag is its own bit so fetches can combine them. All is -1, with every bit set, so it
	/// covers any flag.
	/// </summary>
	[Flags]
	public enum QuestFetchFlags
	{
		Upcoming = 1,
		Open = 2,
		Accepted = 4,
		Completed = 8,
		CompletedNotClaimed = 16,
		Expired = 32,
		EndingSoon = 64,
		Failed = 128,
		All = -1
	}

	/// <summary>
	/// Values start at 1, so the default of 0 matches no named state.
	/// </summary>
	public enum QuestState
	{
		Upcoming = 1,
		Open = 2,
		Accepted = 3,
		Completed = 4,
		Expired = 5,
		Failed = 6
	}

	public enum QuestUiResult
	{
		UserRequestsQuestAcceptance = 0,
		UserRequestsMilestoneClaiming = 1,
		BadInput = 2,
		InternalError = 3,
		UserCanceled = 4,
		NotAuthorized = 5,
		VersionUpdateRequired = 6,
		Timeout = 7,
		UiBusy = 8
	}
}
