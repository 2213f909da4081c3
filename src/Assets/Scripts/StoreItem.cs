/// <summary>
/// Holds a texture string given at construction and an opened integer.
/// </summary>
public class StoreItem {

	public string texture;
	public int opened;

	public StoreItem ( string texture ) {
		this.texture = texture;
	}
}
