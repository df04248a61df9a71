/// <summary>
/// One character row. Fields are listed in the same order as the character table columns, 0 to 33.
/// </summary>
public class CharacterModel {
    public int id;
    public string desc;
    public string icon;
    public string grayIcon;
    public int cdTime;
    public string original;
    public string player_name;
    public string label_name;
    public string org;
    public string ui_name;
    public string ui_color;
    public int max_level;
    public int max_diamond;
    public int burst_coin;
    public string skill_desc;
    public int skillID;
    /// <summary>
    /// skillmax is read with float.Parse in the invariant culture, so its decimal separator is a point.
    /// </summary>
    public float skillmax;
    public string price;
    public int spaceorg;
    public int spaceadd;
    public string namepre;
    public int ani_x;
    public int ani_y;
    public int wait;
    public string relation;
    public string snd_start;
    public string snd_intro;
    public string snd_damage;
    public string snd_action;
    public string snd_jump1;
    public string snd_jump2;
    public string skill_name;
    public string skill_icon;
    /// <summary>
    /// temp is the last column and is read as an integer.
    /// </summary>
    public int temp;
}
