// Stand-in for NGUI 2.x layout (UIGrid, UIDraggablePanel); not NGUI's code.
using UnityEngine;

/// <summary>Lays its active children out in one row of cells (no scene sets other layout values here).</summary>
public class UIGrid : MonoBehaviour
{
	const float CellWidth = 200f;

	public void Reposition()
	{
		int x = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (t == null || !t.gameObject.activeSelf) continue;
			t.localPosition = new Vector3(CellWidth * x++, 0f, t.localPosition.z);
		}
	}
}

/// <summary>Scroll view; with nothing drawn there is no scroll offset to reset.</summary>
public class UIDraggablePanel : MonoBehaviour
{
	public void ResetPosition()
	{
	}
}
