/// <summary>
/// One pet row, with fields in CSV column order 0 to 19. rate and the skillpara fields stay
/// unparsed strings.
/// </summary>
public class PetModel {
    public int id;
    public string description;
    public string name;
    public string picture;
    public string rate;
    public int type;
    public string skilldes;
    public int skillID1;
    public string skillpara1;
    public int skillID2;
    public string skillpara2;
    public int skillID3;
    public string skillpara3;
    public int basicrare;
    public int minrare;
    public int maxrare;
    public int weight;
    public int collect;
    public int collectid;
    public int price;
}
