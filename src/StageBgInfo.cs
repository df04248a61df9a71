using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One background layer of a stage skin (map_skin): its position, tint and part patterns.
/// </summary>
public class StageBgInfo
{
	public Vector3 pos;
	public Color color;
	public List<BgPartInfo> pattern;
}
