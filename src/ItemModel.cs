/// <summary>
/// One item row: six int columns plus name, desc and icon text.
/// </summary>
public class ItemModel {
    public int id;
    public string name;
    public string desc;
    public int type;
    public int cost;
    public string icon;
    public int useway;
    public int quality;
    public int place;
}
