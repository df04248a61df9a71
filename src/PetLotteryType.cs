/// <summary>
/// How pets were won: one or ten draws for gold or diamonds, a chip, or a merge.
/// </summary>
public enum PetLotteryType
{
	GOLD1,
	GOLD10,
	DIA1,
	DIA10,
	CHIP,
	MERGE,
}
