/// <summary>
/// Kind of list shown by the message panel.
/// </summary>
public enum MESSAGE_TYPE
{
	NONE,
	MESSAGES,
	FRIEND,
}
