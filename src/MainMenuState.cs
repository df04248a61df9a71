/// <summary>
/// Screen the main menu opens on when the menu scene is loaded.
/// </summary>
public enum MainMenuState
{
	BASE,
	MAP,
	MAP_CHRSEL,
	MAP_READY,
	READY_LEVEL,
	READY_ENDLESS,
	READY_ENDLESS_ITEMS,
}
