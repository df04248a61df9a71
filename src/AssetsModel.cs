/// <summary>
/// Plain data record holding an asset's id, path, version and type.
/// </summary>
public class AssetsModel {
	public int    id;
	public string path;
	public int    version;
	public int    type;

	public AssetsModel() {}
}
