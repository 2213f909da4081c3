/// <summary>
/// One mission: its game mode, the localization key of its text, its target and two progress flags.
/// MissionList holds the ten templates that Setting copies, five at a time, into its active slots.
/// </summary>
public class Mission {

	public GameModes mode;
	public string text;
	public int target;
	public int hasDone, hasRewardGiven;

	public Mission ( GameModes mode, string text, int target ) {
		this.mode = mode;
		this.text = text;
		this.target = target;
	}

	public static Mission[] MissionList = {
		new Mission(GameModes.Arcade, "MissionScore", 500),
		new Mission(GameModes.Challange, "MissionGoals", 5),
		new Mission(GameModes.TimeAttack, "MissionScore", 1000),
		new Mission(GameModes.NotMiss, "MissionGoals", 10),
		new Mission(GameModes.Arcade, "MissionBonus", 3),
		new Mission(GameModes.Challange, "MissionScore", 2000),
		new Mission(GameModes.TimeAttack, "MissionGoals", 15),
		new Mission(GameModes.NotMiss, "MissionScore", 3000),
		new Mission(GameModes.Arcade, "MissionGoals", 20),
		new Mission(GameModes.TimeAttack, "MissionBonus", 5)
	};
}
