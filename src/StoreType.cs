/// <summary>
/// Store popups, passed to PanelManager.Load as the depth they open at.
/// </summary>
public static class StoreType
{
	// The coin store opened when coins run out on the culture panel (depth 10) must lie above it.
	public const int INSUFF_COIN = 18;
}
