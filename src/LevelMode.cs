/// <summary>
/// Level difficulty; the value is the isDiff flag of the level data (0 normal, 1 hard).
/// </summary>
public enum LevelMode
{
	General = 0,
	Difficult = 1,
}
