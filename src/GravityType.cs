/// <summary>
/// Gravity preset of a stage skin; the value is gravity_type in MapData/map_skin.
/// </summary>
public enum GravityType
{
	NORMAL = 0,
	SPACE = 1,
	WATER = 2,
}
