/// <summary>
/// Activity counter; the value is the index in BaseData.activePara ("0-0-0-0-0-0-0-0").
/// </summary>
public enum ActivePara
{
	SIGN = 0,
	BUYITEM = 1,
	LVUP = 2,
	STAR3 = 3,
	SPECIAL = 4,
	BUYCHR = 5,
	RECORD = 6,
}
