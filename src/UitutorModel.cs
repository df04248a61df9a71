/// <summary>
/// One row of the UI tutorial table: eighteen columns in file order, from id to skip.
/// </summary>
public class UitutorModel {
	public int id;
	public int x;
	public int y;
	public int direction;
	public string desc;
	public string nofifyObj;
	public string notifyFunc;
	public int interrupt;
	public int x1;
	public int y1;
	public int x2;
	public int y2;
	public float wait;
	public string face;
	public int chatX;
	public int chatY;
	public int align;
	public int skip;
}
