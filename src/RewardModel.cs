/// <summary>
/// One reward row: eight int columns in CSV order.
/// </summary>
public class RewardModel {
    public int id;
    public int levelid;
    public int item;
    public int number;
    public int probability;
    public int percent_min;
    public int percent_max;
    public int tmp;
}
