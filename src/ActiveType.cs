/// <summary>
/// Activity task; the value is the id and type of its Config/livenessquest row.
/// </summary>
public enum ActiveType
{
	NONE = 0,
	DAYSIGN = 1,
	BUYITEM = 2,
	LVUP = 3,
	STAR3 = 4,
	SPECIAL = 5,
	FRIEND = 6,
	BUYCHR = 7,
	RECORD = 8,
	RIDE = 9,
	PET = 10,
}
