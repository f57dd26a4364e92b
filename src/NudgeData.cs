/*
 * One nudge for a team's puck, with its force and jump flag.
 */
using BriviRix.FixedMath;

public sealed class NudgeData
{
	public NudgeData()
	{
	}

	public bool HasChanged()
	{
		// Only puckIndex is checked, and -1 means unchanged.
		return this.puckIndex != NO_CHANGE_CODE;
	}

	public const int NO_CHANGE_CODE = -1;

	public int puckIndex;

	public int teamIndex;

	public bool jump;

	public FpVector2 force;
}
