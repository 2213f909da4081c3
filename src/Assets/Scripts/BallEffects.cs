/// <summary>
/// Ball effect kinds, including six numbered trail variants.
/// </summary>
public enum BallEffects {
	None,
	Electric,
	Fire,
	Stars,
	Trail0,
	Trail1,
	Trail2,
	Trail3,
	Trail4,
	Trail5
}
