/// <summary>
/// One daily-reward row: id, day and raw reward text, in column order.
/// </summary>
public class DailyrewardModel {
    public int id;
    public int day;
    public string reward;
}
