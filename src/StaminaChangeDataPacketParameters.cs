/*
 * Holds stamina updates, as raw long values, for the team given by teamIndex. AddStaminaChange is
 * the merging path into staminaChangesList.
 */
using System.Collections.Generic;

public sealed class StaminaChangeDataPacketParameters : IRTDataParameters
{
	public StaminaChangeDataPacketParameters()
	{
	}

	/// <summary>
	/// Keeps one entry per puck. A repeated puck index overwrites the stamina value already stored.
	/// </summary>
	public void AddStaminaChange(int lPuckIndex, long lCurrentPuckStaminaRawValue)
	{
		// Find returns null when no entry has this puck index, which leads to the append below.
		StaminaChangeDataPacketParameters.StaminaChange existingChange = this.staminaChangesList.Find((StaminaChangeDataPacketParameters.StaminaChange staminaChange) => staminaChange.puckIndex == lPuckIndex);
		if (existingChange != null)
		{
			existingChange.currentStaminaRawValue = lCurrentPuckStaminaRawValue;
			return;
		}
		this.staminaChangesList.Add(new StaminaChangeDataPacketParameters.StaminaChange
		{
			puckIndex = lPuckIndex,
			currentStaminaRawValue = lCurrentPuckStaminaRawValue
		});
	}

	public sealed class StaminaChange
	{
		public StaminaChange()
		{
		}

		/// <summary>
		/// A new StaminaChange starts with puckIndex 0, so it counts as changed until puckIndex is
		/// set to -1.
		/// </summary>
		public bool HasChanged()
		{
			return this.puckIndex != NO_CHANGE_CODE;
		}

		public int puckIndex;

		public long currentStaminaRawValue;
	}

	public const int NO_CHANGE_CODE = -1;

	public int teamIndex;

	/// <summary>
	/// The capacity of 5 only presizes the list, and the list still grows past it.
	/// </summary>
	public List<StaminaChangeDataPacketParameters.StaminaChange> staminaChangesList = new List<StaminaChangeDataPacketParameters.StaminaChange>(5);
}
