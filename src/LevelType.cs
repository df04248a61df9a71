/// <summary>
/// Special level kinds of the level table type column, after 1 normal, 2 boss, 3 challenge and
/// 4 gold entrance.
/// </summary>
public enum LevelType
{
	CLASSROOM = 5,
	ROPERWAY = 6,
}
