/// <summary>
/// World of the run, with its boss variant.
/// </summary>
public enum MainState
{
	NORMAL,
	NORMAL_BOSS,
	SPACE,
	SPACE_BOSS,
	JUNGLE,
	JUNGLE_BOSS,
	OCEAN,
	OCEAN_BOSS,
}
