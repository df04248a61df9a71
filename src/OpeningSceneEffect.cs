/// <summary>
/// Effect of an opening step; steps without one keep NONE.
/// </summary>
public enum OpeningSceneEffect
{
	NONE,
	SCROLL_UP,
}
