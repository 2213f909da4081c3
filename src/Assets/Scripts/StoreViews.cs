/// <summary>
/// Enumerates six store views, Store first, then Stadium through Crampon.
/// </summary>
public enum StoreViews {
	Store,
	Stadium,
	Ball,
	Skin,
	Jersey,
	Crampon
}
