/// <summary>
/// Kind of action run: a start or end sprint of a given length, the mask item, or none.
/// </summary>
public enum ActionType
{
	ACTION_NONE,
	ACTION_NORMAL,
	ACTION_ITEM,
	ACTION_START_300,
	ACTION_START_400,
	ACTION_START_500,
	ACTION_START_800,
	ACTION_START_1000,
	ACTION_START_2000,
	ACTION_END_300,
	ACTION_END_1000,
}
