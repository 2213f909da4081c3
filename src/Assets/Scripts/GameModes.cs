/// <summary>
/// Game modes. None, the default, means no mode is chosen, which GameScript's tutorial check uses.
/// </summary>
public enum GameModes {
	None,
	Challange,
	Arcade,
	TimeAttack,
	NotMiss,
	Dribbling,
	Practice,
	Bonus
}
