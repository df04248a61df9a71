/*
 * Holds an item id and count, parsed by ReadItemData from an id_count string such as "7_3"; each
 * part that does not parse is logged and makes the result false, and a string without '_' throws.
 */
using System;

// アイテム情報を格納する
public class PlayerItem
{
	// アイテムのID
	public int id;
	public int count;

	public PlayerItem(int _id, int _cnt)
	{
		id = _id;
		count = _cnt;
	}

	public PlayerItem()
	{
	}

	public bool ReadItemData(string item)
	{
		string[] infos = item.Split('_');
		bool ret = true;
		if (!int.TryParse(infos[0], out id))
		{
			UnityEngine.Debug.LogError("parse item info is wrong! " + item+"  "+ infos[0] + " length： "+ infos[0].Length);
			ret = false;
		}
		if (!int.TryParse(infos[1], out count))
		{
			UnityEngine.Debug.LogError("parse item info is wrong! " + item + "  " + infos[1]);
			ret = false;
		}

		return ret;
	}
}
