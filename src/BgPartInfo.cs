using System.Collections.Generic;

/// <summary>
/// One part of a background pattern: its image ids and the raw object list (MiniJSON objects).
/// </summary>
public class BgPartInfo
{
	public string img_id;
	public string img_sub_id;
	public List<object> objects;
}
