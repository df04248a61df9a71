/// <summary>
/// The three missions of the level just played, the progress reached on each, and whether the
/// run succeeded.
/// </summary>
public class CurrMission
{
	public MissionNode mission1;
	public MissionNode mission2;
	public MissionNode mission3;
	public int prograss1;
	public int prograss2;
	public int prograss3;
	public bool isSuccess;
}
