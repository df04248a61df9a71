/// <summary>
/// Choice shown by the sprint panel: one sprint item, two of them, or the exchange ticket.
/// </summary>
public enum SprintUIState
{
	SINGLE,
	DOUBLE,
	EXCHANGE,
}
