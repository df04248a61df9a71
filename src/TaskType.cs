/// <summary>
/// Kind of goal; the value is the kind column of Config/singletask and Config/randomtask.
/// </summary>
public enum TaskType
{
	LEVEL_PASS = 1,
	LEVEL_STAR = 2,
	LEVEL_MAPSTAR = 3,
	ENDLESS_PASS = 4,
	ENDLESS_SPACE = 5,
	ENDLESS_ITEM = 6,
	ENDLESS_MONSTER = 7,
	ENDLESS_CANDY = 8,
	ENDLESS_CAKE = 9,
	ENDLESS_FEVER = 10,
	ENDLESS_BUYITEM = 11,
	SCORE_ACC = 12,
	LOTTERY_ACTIVE = 13,
	CHR_LVUP = 14,
	CHR_BUY = 15,
	PET_GOLD = 16,
	PET_DIA = 17,
	PET_MERGE = 18,
}
