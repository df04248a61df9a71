using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Coin bonus grids. Each cell holds an item code (the coin value: 1, 5, 15 or 30; 0 for none);
/// StageObject.CreateBonusCoins places a coin on every 4th cell of both axes, so a 16x16 grid
/// gives a 4x4 block of coins.
/// </summary>
public class BonusCoinPattern
{
	private const int COIN_CODE = 15;

	private List<int[,]> patterns = new List<int[,]>();
	private int[,] minor;

	public BonusCoinPattern()
	{
		patterns.Add(Make(16, 16));
		patterns.Add(Make(12, 24));
		patterns.Add(Make(20, 12));
		minor = Make(8, 12);
	}

	/// <summary>
	/// The big bonus of a character action, one of the patterns at random.
	/// </summary>
	public int[,] GetRandom()
	{
		return patterns[Random.Range(0, patterns.Count)];
	}

	/// <summary>
	/// The small bonus given without an action.
	/// </summary>
	public int[,] GetMinorBonus()
	{
		return minor;
	}

	public static StageObjectType ConvertItemCode(int code)
	{
		switch (code)
		{
			case 1:
				return StageObjectType.COIN1;
			case 5:
				return StageObjectType.COIN5;
			case 15:
				return StageObjectType.COIN15;
			case 30:
				return StageObjectType.COIN30;
			default:
				return StageObjectType.NONE;
		}
	}

	/// <summary>
	/// A rows x cols grid with a coin on every 4th cell of both axes.
	/// </summary>
	private static int[,] Make(int rows, int cols)
	{
		int[,] grid = new int[rows, cols];
		for (int j = 0; j < rows; j += 4)
		{
			for (int i = 0; i < cols; i += 4)
			{
				grid[j, i] = COIN_CODE;
			}
		}
		return grid;
	}
}
