/// <summary>
/// Kind of stage in the stage settings.
/// </summary>
public enum StageType
{
}
