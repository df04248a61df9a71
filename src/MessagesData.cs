/// <summary>
/// Holds a message text, its MESSAGE_TYPE and three counts, reset to null, NONE and zero.
/// </summary>
public class MessagesData
{
	private string message;
	private MESSAGE_TYPE messageType;
	private int counCount;
	private int diamondCount;
	private int crayonCount;

	public MessagesData ()
	{
		init ();
	}

	void init ()
	{
		message = null;
		messageType = MESSAGE_TYPE.NONE;
		counCount = 0;
		diamondCount = 0;
		crayonCount = 0;
	}
}
