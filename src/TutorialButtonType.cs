/// <summary>
/// Button a tutorial step waits for; a step whose button is neither jump nor action keeps btnNone.
/// </summary>
public enum TutorialButtonType
{
	btnNone,
	btnJump,
	btnAction,
}
