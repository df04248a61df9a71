/*
 * Ordered list of characters for a run, used as a rotating queue whose front entry is the current
 * one. ChangeNext and Pop return a NONE placeholder on an empty deck instead of throwing. GetFront
 * indexes directly and throws on an empty deck.
 */
using System.Collections.Generic;

public class PlayCharacterDeck {
	public List<PlayDeckData> deck = new List<PlayDeckData>();
	
	public void Push(PlayerCharacter chr_code, int act_no) {
		deck.Add(new PlayDeckData(chr_code));
	}
	
	
	public void Clear() {
		deck.Clear();
	}
	
	public int Count() {
		return deck.Count;
	}
	
	/// <summary>
	/// Moves the front entry to the back and returns the new front. For example, A,B,C becomes
	/// B,C,A and returns B; a one-entry deck returns that same entry.
	/// </summary>
	public PlayDeckData ChangeNext() {
		if(deck.Count < 1) {
			return new PlayDeckData(PlayerCharacter.NONE);
		}
		
		deck.Add(deck[0]);
		deck.RemoveAt(0);
		
		return deck[0];
	}
	
	
	public PlayDeckData Pop() {
		if(deck.Count > 0) {
			PlayDeckData data = deck[0];
			deck.RemoveAt(0);
			return data;	
		}
		return new PlayDeckData(PlayerCharacter.NONE);
	}
	
	public PlayDeckData GetFront() {
		return deck[0];
	}
	
	public CharacterData GetFrontChracterData() {
		CharacterData data = null;
		if(deck.Count > 0) {
			data = UserData.Instance.FindCharacter(GetFront().chr);
		} 
		
		// An empty deck, or a character UserData does not know, yields a default CharacterData
		// rather than null.
		if(data == null) data = new CharacterData();
		
		return data;
	}
	
	/// <summary>
	/// Swaps the entry for chr with the entry for the character now playing. With duplicates, the
	/// last match of each wins. Nothing changes if either is absent or both are the same entry.
	/// </summary>
	public void Exchange(PlayerCharacter chr) {
		int index = -1;
		int compidx = -1;
		
		for(int i = 0; i < deck.Count; i++) {
			if(deck[i].chr == chr) {
				compidx = i;
			}
			
			if(deck[i].chr == GlobalObjects.GameMain.playerChar) {
				index = i;
			}
		}
		
		if(index != -1 && compidx != -1 && index != compidx) {
			Swap(index, compidx);
		}
	}
	
	private void Swap(int i, int j) {
		PlayDeckData tmp = null;
		
		if(i < deck.Count && j < deck.Count) {
			tmp = deck[i];
			deck[i] = deck[j];
			deck[j] = tmp;	
		}
	}
}
