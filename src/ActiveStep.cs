/// <summary>
/// Screen an activity task leads to; the value is the goui column of Config/livenessquest.
/// </summary>
public enum ActiveStep
{
	NONE = 0,
	DAYSIGN = 1,
	ENDLESSLEVEL = 2,
	CHRLVUP = 3,
	LEVELMAP = 4,
	SPECIALLEVEL = 5,
	FRIEND = 6,
}
