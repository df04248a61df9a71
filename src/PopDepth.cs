/// <summary>
/// Panel depths passed to PanelManager.Load.
/// </summary>
public static class PopDepth
{
	public const int NORMAL = 10;
	public const int POPUP = 20;
}
