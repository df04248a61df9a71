/// <summary>
/// Channel a purchase was paid through.
/// </summary>
public enum PayWay
{
	BAIDU,
	IOS,
	DISCOUNT,
}
