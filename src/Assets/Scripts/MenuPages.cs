/// <summary>
/// Menu pages. Setting starts at Home, and MenuFooter records the page it shows.
/// </summary>
public enum MenuPages {
	None,
	Home,
	GameModes,
	MultiPlayer,
	Tournament,
	Setting,
	Store,
	Achievement,
	Replays,
	TopList,
	Loading
}
