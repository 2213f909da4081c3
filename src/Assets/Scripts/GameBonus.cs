/// <summary>
/// Bonus kinds. GameScript resets the current bonus to None when a game loads.
/// </summary>
public enum GameBonus {
	None,
	ExtraBall,
	ExtraTime,
	FactoryX2,
	FactoryX4,
	FactoryX6
}
