/// <summary>
/// Kinds of alert passed to MessageBox.Show alongside the button layout.
/// </summary>
public enum AlertType {
	Info,
	Question,
	Warning,
	Coin
}
