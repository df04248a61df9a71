/// <summary>
/// One single-task row: description and reward texts, four int fields.
/// </summary>
public class SingletaskModel {
    public int id;
    public string description;
    public int kind;
    public int para1;
    public int para2;
    public string reward1;
    public string reward2;
}
