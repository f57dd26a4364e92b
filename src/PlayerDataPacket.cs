/*
 * Exchanges a player's profile and five cards. Keys 1 to 11 hold scalar fields, and keys 12 to 16
 * each hold one card as a child RTData with its own keys 1 to 6. Serialise fills a cached array of
 * five card containers. Deserialise fills the CardDataPack objects that a new
 * PlayerDataPacketParameters already holds. Cleanup releases both cached RTData members.
 */
using GameSparks.RT;
using UnityEngine;

public class PlayerDataPacket : RTDataPacket<PlayerDataPacketParameters>
{
	public PlayerDataPacket() : base(OP_CODE)
	{
	}

	protected override void Cleanup()
	{
		base.Cleanup();
		RTDataPacketUtil.Cleanup(ref this.m_CardRTDataArray);
		RTDataPacketUtil.Cleanup(ref this.m_TeamStatsRTData);
	}

	protected override bool Deserialise(RTData lRTData)
	{
		this.parameters = new PlayerDataPacketParameters();
		// The reads are combined with &, so every later key is still read after a failure.
		bool success = RTDataPacketUtil.GetString(1u, lRTData, ref this.parameters.facebookURL);
		success &= RTDataPacketUtil.GetString(2u, lRTData, ref this.parameters.userID);
		success &= RTDataPacketUtil.GetString(3u, lRTData, ref this.parameters.userName);
		success &= RTDataPacketUtil.GetInt(4u, lRTData, ref this.parameters.teamIndex);
		success &= RTDataPacketUtil.GetBool(5u, lRTData, ref this.parameters.expectResponse);
		success &= RTDataPacketUtil.GetString(6u, lRTData, ref this.parameters.teamFormation);
		success &= RTDataPacketUtil.GetInt(7u, lRTData, ref this.parameters.teamValue);
		success &= RTDataPacketUtil.GetLong(8u, lRTData, ref this.parameters.creationTimestamp);
		success &= RTDataPacketUtil.GetInt(9u, lRTData, ref this.parameters.managerLevel);
		success &= RTDataPacketUtil.GetInt(10u, lRTData, ref this.parameters.trophiesCount);
		success &= RTDataPacketUtil.GetInt(11u, lRTData, ref this.parameters.activeClubId);
		// Cards start at key 12, so any new scalar field needs a key outside 12 to 16, used on
		// both sides.
		return success & this.DeserialiseCardData(12u, lRTData);
	}

	protected override bool Serialise(RTData lRTData)
	{
		RTDataPacketUtil.Create(ref this.m_TeamStatsRTData);
		// Five containers, one per card slot, matching the loop bound in SerialiseCardData.
		RTDataPacketUtil.Create(ref this.m_CardRTDataArray, 5);
		lRTData.SetString(1u, this.parameters.facebookURL);
		lRTData.SetString(2u, this.parameters.userID);
		lRTData.SetString(3u, this.parameters.userName);
		lRTData.SetInt(4u, this.parameters.teamIndex);
		RTDataPacketUtil.SetBool(5u, lRTData, this.parameters.expectResponse);
		lRTData.SetString(6u, this.parameters.teamFormation);
		lRTData.SetInt(7u, this.parameters.teamValue);
		lRTData.SetLong(8u, this.parameters.creationTimestamp);
		lRTData.SetInt(9u, this.parameters.managerLevel);
		lRTData.SetInt(10u, this.parameters.trophiesCount);
		lRTData.SetInt(11u, this.parameters.activeClubId);
		this.SerialiseCardData(12u, lRTData);
		return true;
	}

	private void SerialiseCardData(uint lStartingIndex, RTData lRTData)
	{
		for (uint cardIndex = 0u; cardIndex < 5u; cardIndex += 1u)
		{
			PlayerDataPacketParameters.CardDataPack cardDataPack = this.parameters.cardDataPackList[cardIndex];
			RTData cardRTData = this.m_CardRTDataArray[cardIndex];
			cardRTData.SetInt(1u, cardDataPack.cardID);
			cardRTData.SetInt(2u, cardDataPack.clubID);
			cardRTData.SetInt(3u, cardDataPack.level);
			cardRTData.SetInt(4u, cardDataPack.tier);
			cardRTData.SetLong(5u, cardDataPack.currentStaminaRawValue);
			cardRTData.SetLong(6u, cardDataPack.maxStaminaRawValue);
			// Card i goes under key 12 + i, so card 3 lands at key 15.
			uint lIndex = lStartingIndex + cardIndex;
			lRTData.SetData(lIndex, cardRTData);
		}
	}

	private bool DeserialiseCardData(uint lStartingIndex, RTData lRTData)
	{
		for (uint cardIndex = 0u; cardIndex < 5u; cardIndex += 1u)
		{
			uint dataIndex = lStartingIndex + cardIndex;
			// Each card is looked up under the same outer key SerialiseCardData used, with its
			// fields under keys 1 to 6.
			RTData lCardRTData = lRTData.GetData(dataIndex);
			PlayerDataPacketParameters.CardDataPack cardDataPack = this.parameters.cardDataPackList[cardIndex];
			bool success = RTDataPacketUtil.GetInt(1u, lCardRTData, ref cardDataPack.cardID);
			success &= RTDataPacketUtil.GetInt(2u, lCardRTData, ref cardDataPack.clubID);
			success &= RTDataPacketUtil.GetInt(3u, lCardRTData, ref cardDataPack.level);
			success &= RTDataPacketUtil.GetInt(4u, lCardRTData, ref cardDataPack.tier);
			success &= RTDataPacketUtil.GetLong(5u, lCardRTData, ref cardDataPack.currentStaminaRawValue);
			success &= RTDataPacketUtil.GetLong(6u, lCardRTData, ref cardDataPack.maxStaminaRawValue);
			// Stops at the first card with a failed field and logs its outer key. Cards before it
			// are already filled.
			if (!success)
			{
				Debug.LogError("[PlayerDataPacket]::DeserialiseCardData - Error deserialising card data at index: " + dataIndex);
				return false;
			}
		}
		return true;
	}

	public const int OP_CODE = 207;

	private RTData m_TeamStatsRTData;

	private RTData[] m_CardRTDataArray;
}
