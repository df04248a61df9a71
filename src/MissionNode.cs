/// <summary>
/// One level mission parsed from "type_count[_[N]chr]" (Quest.ParseMission): the goal type, the
/// count to reach, the character it applies to (0 for any) and whether that character is excluded.
/// </summary>
public class MissionNode
{
	public string type;
	public int count;
	public int characterId;
	public bool except;
}
