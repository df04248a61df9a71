/// <summary>
/// Look of the message popup confirm button (normal, or the once-lock sprite).
/// </summary>
public enum CertainType
{
	NORMAL,
	ONCELOCK,
}
