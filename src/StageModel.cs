/// <summary>
/// Plain data holder: int id and stage values, with no behaviour.
/// </summary>
public class StageModel {
    public int id;
    public string desc;
    public int map;
    public int character;
    public int starCnt;
    public string cage;
    public int giveChr;
    public int tmp;
}
