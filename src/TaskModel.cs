/// <summary>
/// Holds one task entry: ID, description text, task type, two integer parameters and two reward
/// strings, all assigned in the constructor.
/// </summary>
public class TaskModel
{
    public int id;
    public string desc;
    public TaskType type;
    public int para1;
    public int para2;
    public string reward1;
    public string reward2;

    public TaskModel(int _id, string _desc, TaskType _type, int _para1, int _para2, string _rwd1, string _rwd2)
    {
        id = _id;
        desc = _desc;
        type = _type;
        type = _type;
        para1 = _para1;
        para2 = _para2;
        reward1 = _rwd1;
        reward2 = _rwd2;
    }


}
