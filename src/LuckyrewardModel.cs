/// <summary>
/// One lucky-reward row: desc text plus five int columns.
/// </summary>
public class LuckyrewardModel {
    public int id;
    public string desc;
    public int kind;
    public int quality;
    public int chance;
    public int probability;
}
