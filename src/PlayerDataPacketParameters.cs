/// <summary>
/// Holds a player's profile fields and exactly five CardDataPack slots. All five slots are created
/// in the constructor, so PlayerDataPacket can write into them directly. CardDataPack exposes level
/// and tier through Level and Tier for ITeamValueCalculable, casting tier to Card.eTier, and keeps
/// stamina as raw long values.
/// </summary>
public sealed class PlayerDataPacketParameters : IRTDataParameters
{
	public PlayerDataPacketParameters()
	{
		for (int i = 0; i < 5; i++)
		{
			this.cardDataPackList[i] = new PlayerDataPacketParameters.CardDataPack();
		}
	}

	public string facebookURL;

	public string userID;

	public string userName;

	public int teamIndex;

	public bool expectResponse;

	public string teamFormation;

	public LevelStats teamStats;

	public int teamValue;

	public long creationTimestamp;

	public int managerLevel;

	public int trophiesCount;

	public int activeClubId;

	public PlayerDataPacketParameters.CardDataPack[] cardDataPackList = new PlayerDataPacketParameters.CardDataPack[5];

	public sealed class CardDataPack : ITeamValueCalculable
	{
		public CardDataPack()
		{
		}

		public int Level
		{
			get
			{
				return this.level;
			}
		}

		public Card.eTier Tier
		{
			get
			{
				return (Card.eTier)this.tier;
			}
		}

		public int cardID;

		public int clubID;

		public int level;

		public int tier;

		public long maxStaminaRawValue;

		public long currentStaminaRawValue;
	}
}
