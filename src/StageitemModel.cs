/// <summary>
/// One row of the stage item table, filled column by column.
/// </summary>
public class StageitemModel {
	public int id;
	public string desc;
	public int score;
	public int algin;
	public string snd;
	public int tmp;
}
