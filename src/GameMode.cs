/// <summary>
/// Kind of run; level play is 0 (MusicPlayer compares the mode with 0).
/// </summary>
public enum GameMode
{
	LevelModel = 0,
	EndlessMode = 1,
	MINIGAME = 2,
}
