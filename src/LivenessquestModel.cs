/// <summary>
/// One liveness-quest row: text name plus five int columns.
/// </summary>
public class LivenessquestModel {
    public int id;
    public string name;
    public int maxnum;
    public int point;
    public int goui;
    public int type;
}
