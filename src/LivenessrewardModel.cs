/// <summary>
/// One liveness-reward row: quality text plus four int columns.
/// </summary>
public class LivenessrewardModel {
    public int id;
    public int level;
    public string quality;
    public int probability;
    public int display;
}
