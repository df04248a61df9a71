/// <summary>
/// One level row from LevelManager.LoadByCSV. The fields follow CSV columns 0 to 23 in order, and
/// the text columns are kept unparsed.
/// </summary>
public class LevelModel {
    public int id;
    public int type;
    public int type2;
    public string groupid;
    public string des1;
    public string des2;
    public string des3;
    public string sim1;
    public string sim2;
    public string sim3;
    public string mis1;
    public string mis2;
    public string mis3;
    public int x;
    public int y;
    public int distance;
    public int needlevel;
    public string addition1;
    public int rmbcost;
    public int isbonustime;
    public string display;
    public string firstpass;
    public int damage;
    public int tmp;
}
