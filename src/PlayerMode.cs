/// <summary>
/// Map kind passed as the int isDiff flag: the normal levels or the hard ones.
/// </summary>
public static class PlayerMode
{
	public const int LEVEL_MODE = 0;
	public const int STREET_RUSH = 1;
}
