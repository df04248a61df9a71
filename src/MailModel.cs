/// <summary>
/// One mail row: int id and the name text.
/// </summary>
public class MailModel {
    public int id;
    public string name;
}
