/// <summary>
/// Button layouts for MessageBox. OkCancel and YesNo show both buttons, while None and Wait show
/// neither.
/// </summary>
public enum MessageBoxType {
	None,
	OnlyOk,
	OnlyCancel,
	OkCancel,
	YesNo,
	Wait
}
