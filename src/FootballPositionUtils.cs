using BriviRix;

/// <summary>
/// Display details of a playing position, looked up from a card's position code ("GK", "DF",
/// "MF", "ST") or a Formation.ePositionsType name.
/// </summary>
public static class FootballPositionUtils
{
	public struct Position
	{
		public Formation.ePositionsType positionType;
		public LocalisationEnum shortNameKey;
		/// <summary>
		/// Name of the colour in the UI palette.
		/// </summary>
		public string colour;

		public Position(Formation.ePositionsType lType, LocalisationEnum lShortNameKey)
		{
			positionType = lType;
			shortNameKey = lShortNameKey;
			colour = lType.ToString();
		}
	}

	private static readonly Position GOALKEEPER = new Position(Formation.ePositionsType.Goalkeeper, LocalisationEnum.Position_Goalkeeper_Short);
	private static readonly Position DEFENDER = new Position(Formation.ePositionsType.Defender, LocalisationEnum.Position_Defender_Short);
	private static readonly Position MIDFIELDER = new Position(Formation.ePositionsType.Midfielder, LocalisationEnum.Position_Midfielder_Short);
	private static readonly Position STRIKER = new Position(Formation.ePositionsType.Striker, LocalisationEnum.Position_Striker_Short);

	/// <summary>
	/// Unknown codes count as strikers, as the cards' position sprites do.
	/// </summary>
	public static Position GetPosition(this string lPosition)
	{
		switch (lPosition)
		{
			case "GK":
			case "Goalkeeper":
				return GOALKEEPER;
			case "DF":
			case "Defender":
				return DEFENDER;
			case "MF":
			case "Midfielder":
				return MIDFIELDER;
			default:
				return STRIKER;
		}
	}
}
