/*
 * Collects nudges keyed by team and puck. AddNudge keeps at most one entry per pair by overwriting
 * any existing entry, and the query methods scan the list linearly.
 */
using BriviRix.FixedMath;
using System.Collections.Generic;

public sealed class MultipleNudgeDataPacketParameters : IRTDataParameters
{
	public MultipleNudgeDataPacketParameters()
	{
	}

	public int Count
	{
		get
		{
			return this.nudges.Count;
		}
	}

	public void AddNudge(NudgeData lData)
	{
		// A null nudge is ignored. Otherwise its fields are copied into the list, not the instance
		// itself.
		if (lData != null)
		{
			this.AddNudge(lData.teamIndex, lData.puckIndex, lData.force, lData.jump);
		}
	}

	public void AddNudge(int lTeamIndex, int lPuckIndex, FpVector2 lNudgeForce, bool lJump)
	{
		// Because an existing entry is updated in place, adding team 1 puck 2 twice leaves one
		// entry holding the latest force and jump.
		NudgeData nudgeData = this.nudges.Find((NudgeData nudge) => nudge.puckIndex == lPuckIndex && nudge.teamIndex == lTeamIndex);
		if (nudgeData != null)
		{
			nudgeData.jump = lJump;
			nudgeData.force = lNudgeForce;
			return;
		}
		this.nudges.Add(new NudgeData
		{
			puckIndex = lPuckIndex,
			teamIndex = lTeamIndex,
			jump = lJump,
			force = lNudgeForce
		});
	}

	/// <summary>
	/// Takes the puck first and the team second, the reverse of the other methods.
	/// </summary>
	public void RemoveNudge(int lPuckIndex, int lTeamIndex)
	{
		this.nudges.RemoveAll((NudgeData nudge) => nudge.puckIndex == lPuckIndex && nudge.teamIndex == lTeamIndex);
	}

	public bool DoesNudgeExist(int lTeamIndex, int lPuckIndex)
	{
		if (this.nudges != null)
		{
			for (int i = 0; i < this.nudges.Count; i++)
			{
				if (this.nudges[i].puckIndex == lPuckIndex && this.nudges[i].teamIndex == lTeamIndex)
				{
					return true;
				}
			}
		}
		return false;
	}

	public bool DoesJumpExist(int lTeamIndex, int lPuckIndex)
	{
		if (this.nudges != null)
		{
			for (int i = 0; i < this.nudges.Count; i++)
			{
				if (this.nudges[i].puckIndex == lPuckIndex && this.nudges[i].teamIndex == lTeamIndex)
				{
					// Returns the jump flag of the first matching entry, and false when nothing
					// matches.
					return this.nudges[i].jump;
				}
			}
		}
		return false;
	}

	public void ClearNudges()
	{
		if (this.nudges != null)
		{
			this.nudges.Clear();
		}
	}

	/// <summary>
	/// The list starts with capacity for five entries.
	/// </summary>
	public List<NudgeData> nudges = new List<NudgeData>(5);
}
