/// <summary>
/// Clip names of the score object animations. A score item or letter plays the clip named after
/// its type in lower case, e.g. SCORE10_6 plays "score10_6" and LETTERB plays "letterb".
/// </summary>
public static class AnimationID
{
	public static string GetScoreObjAniName(StageObjectType type)
	{
		return type.ToString().ToLower();
	}
}
