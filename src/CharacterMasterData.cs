/*
 * Parses a CSV text asset of per-character, per-level status values into chr_status_map when the
 * component starts, and Find returns a character's entry for a given level. Load splits lines on
 * newlines and fields on commas, rejoins quoted fields that contained commas or line breaks, and
 * passes each field with its column index to AddTextRes. AddTextRes keeps the current character
 * and current level item in fields, so columns must arrive in order: column 0 selects or creates
 * the character, column 1 starts a new level item and later columns fill it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Values for one level of one character, filled column by column by AddTextRes.
/// </summary>
public class CharacterStatusItem
{
	public int level;
	public float roboTime;           //机器人持续时间
	public float barriterTime;       //护盾持续时间
	public float actionMaskTime;     //气泡持续时间
	public float magTime;            //磁铁持续时间
	public float hammerTime;         //喇叭冲击持续时间
	public float scorePercent;      //分数提升比例
	public float coinPersent;       //金币提升比例
	public int levelupCoin;
}

public class CharacterStatus
{
    public List<CharacterStatusItem> level_status;
}

public class CharacterMasterData : MonoBehaviour 
{
	public TextAsset source;
	public static CharacterMasterData Instance = null;
	
	void Start()
	{
		Instance = this;
		Load();
	}
	
	void Destroy()
	{
		Instance = null;
	}
	
	public Dictionary<string, CharacterStatus> chr_status_map = new Dictionary<string, CharacterStatus>();
						
	private CharacterStatus lastIStatus;
	private CharacterStatusItem lastItem;
	
	/// <summary>
	/// Number of header lines skipped before parsing begins.
	/// </summary>
	public int skip_line = 1;

	private void Load()
	{
		chr_status_map.Clear();
		string[] lines = source.text.Split('\n');
		string buffer = string.Empty;
		// flag is true while a quoted field spans several split pieces; col is then not reset at a
		// new line, so a multi-line quoted value keeps its column.
		bool flag = false;
		int col = 0;
		int skip = skip_line;
		foreach (string line in lines)
		{
			if(skip-- > 0)
			{
				continue;
			}

			string[] values = line.Split(',');
			if(!flag)
			{
				col = 0;
			}

			bool line_start = true;
			foreach(string val in values)
			{
				// Restores the separator that splitting removed: a newline before the first piece
				// of a line, otherwise a comma.
				string sep = line_start ? "\n" : ",";
				line_start = false;
				if(val.Contains("\""))
				{
					if(flag)
					{
						flag = false;
						buffer = buffer + sep + val;
						// The joined buffer minus its outer quotes is passed on, e.g. the pieces
						// "a and b" give a,b.
						AddTextRes(buffer.Substring(1, buffer.Length - 2), col);
					}
					else if(val.Length > 1 && val.StartsWith("\"") && val.EndsWith("\""))
					{
						AddTextRes(val.Substring(1, val.Length - 2), col);
					}
					else
					{
						buffer = val;
						flag = true;
						continue;
					}
				}
				else
				{
					if(flag)
					{
						buffer = buffer + sep + val;
						continue;
					}
					AddTextRes(val, col);
				}
				col++;
			}
		}
	}
	
	private void AddTextRes(string text, int col_idx)
	{
		switch(col_idx)
		{
		case 0:
		{
			if(chr_status_map.ContainsKey(text))
			{
				lastIStatus = chr_status_map[text];
			}
			else
			{
				lastIStatus = new CharacterStatus();
				lastIStatus.level_status = new List<CharacterStatusItem>();
				chr_status_map[text] = lastIStatus;
			}
			break;
		}
		case 1:
		{
			lastItem = new CharacterStatusItem();
			lastItem.level = int.Parse(text);
			lastIStatus.level_status.Add(lastItem);
			break;
		}
		case 2: 
		{		
			lastItem.roboTime = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
			break;
		}
		case 3:
		{
			lastItem.barriterTime = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
			break;
		}
		case 4:
		{
			lastItem.actionMaskTime = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
			break;
		}
		case 5:
		{
			lastItem.magTime = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
			break;
		}
		case 6:
		{
			lastItem.hammerTime = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
			break;
		}
		case 7:
		{
				lastItem.scorePercent = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
				break;
		}
		case 8:
		{
				lastItem.coinPersent = float.Parse(text, System.Globalization.CultureInfo.InvariantCulture);
				break;
		}
		// Columns 9 to 12 are read but ignored.
		case 9:
		case 10:
		case 11:
		case 12:
			{
				break;
			}
		case 13:
			{
				lastItem.levelupCoin = int.Parse(text);
				break;
			}
		}
	}
	
	
	/// <summary>
	/// Looks up the enum's integer as a string key, clamps levels above 20 to 20, and returns the
	/// first item whose level matches; false when the character or level is absent.
	/// </summary>
	public bool Find(PlayerCharacter chrID, int level, out CharacterStatusItem result)
	{
		string strID = ((int)chrID).ToString();
		result = null;
		if(level > 20)
			level = 20;
		if(!chr_status_map.ContainsKey(strID))
				return false;
		List<CharacterStatusItem> statusList = chr_status_map[strID].level_status;

		foreach(CharacterStatusItem item in statusList)
		{
				if(item.level == level)
				{
						result = item;
						GlobalFunctions.Log("Found!! " + item.levelupCoin.ToString());
						return true;
				}
		}		
		return false;
	}
}
