/*
 * Pairs a character with its equipped action number, which is 1 for CHR_Nene and 0 otherwise.
 */
using UnityEngine;

public class PlayDeckData
{
	public PlayerCharacter chr;
	public int equiped_action_no;

	public PlayDeckData(PlayerCharacter c = PlayerCharacter.NONE)
	{
		chr = c;
		int actionID = 0;
		if(c == PlayerCharacter.CHR_Nene)
		{
			actionID = 1;
		}
		equiped_action_no = actionID;
	}
}
