/// <summary>
/// Kind of play log record (global, so it wins over UnityEngine.LogType).
/// </summary>
public enum LogType
{
	OTHER,
	BUY,
}
