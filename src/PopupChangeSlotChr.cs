/*
 * Lets the player choose characters for the three slots of GameApp.player_deck. In edit-deck mode
 * each pick is queued and the dialog moves on to the next slot. After the third pick the queued
 * list replaces the whole deck. In leader mode a single pick goes into the chosen slot, trading
 * places with the character already there if the pick is elsewhere in the deck. HidePopup clears
 * the queue, so closing partway through discards earlier picks.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopupChangeSlotChr : MonoBehaviour {
	public List<PlayerCharacter> deck_edit_list = new List<PlayerCharacter>(3);

	int slot_no;
	int from_slot = -1;
	int to_slot = -1;
	PopupDlg dlg;
	UILabel title;
	bool edit_deck_mode = true;
	
	void Start() {
		dlg = GetComponent<PopupDlg>();
		title = transform.FindChild("Label_Title").GetComponent<UILabel>();
	}
	
	/// <summary>
	/// Start must have run first, because it sets title and dlg. Slot numbers outside 0 to 2 keep
	/// the old title.
	/// </summary>
	public void ShowPopup(int slot_no) {
		switch (slot_no) {
		case 0: title.text = TextResManager.instance.Get("SELECT_LEADER");
			break;
		case 1: title.text = TextResManager.instance.Get("SELECT_CHR2");
			break;
		case 2: title.text = TextResManager.instance.Get("SELECT_CHR3");
			break;
		}
		this.slot_no = slot_no;
		dlg.Show();
	}

	public void ShowPopup_0() {
		edit_deck_mode = true;
		ShowPopup(0);
	}
	
	public void ShowPopup_1() {
		edit_deck_mode = true;
		ShowPopup(1);
	}
	
	public void ShowPopup_2() {
		edit_deck_mode = true;
		ShowPopup(2);
	}

	public void ShowPopup_Leader()
	{
		edit_deck_mode = false;
		ShowPopup(0);
	}
	
	public void HidePopup() {
		deck_edit_list.Clear();
		dlg.Hide();
	}
	
	public void ChangeChr(PlayerCharacter chr) {
		if (edit_deck_mode) {
			deck_edit_list.Add(chr);

			if (slot_no >= 2) {
				ApplyToDeck();
				HidePopup();
			} else {
				ShowPopup(slot_no + 1);
			}
			return;
		}

		// Example: the deck is A, B, C and the leader slot is 0. Picking C finds it at 2, so the
		// swap gives C, B, A.
		int found_slot = 0;
		if (CheckChrInDeck(chr, out found_slot))
		{
			from_slot = found_slot;
			to_slot = slot_no;
			Swap();
			HidePopup();
			return;
		}

		InstallToDeck(new PlayDeckData(chr));
		HidePopup();
	}
	
	void Swap() {
		PlayDeckData from = GameApp.player_deck[from_slot];
		GameApp.player_deck[from_slot] = GameApp.player_deck[to_slot];
		GameApp.player_deck[to_slot] = from;
	}

	void ApplyToDeck() {
		GameApp.player_deck.Clear();
		foreach (PlayerCharacter chr in deck_edit_list) {
			GameApp.player_deck.Add(new PlayDeckData(chr));
		}
	}

	void InstallToDeck(PlayDeckData chr) {
		// A slot past the end of the deck leaves the deck unchanged.
		if (slot_no >= GameApp.player_deck.Count)
		{
			return;
		}
		
		GameApp.player_deck[slot_no] = chr;
	}

	/// <summary>
	/// Returns the index of the first matching entry, or -1 with false when there is none.
	/// </summary>
	bool CheckChrInDeck(PlayerCharacter chr, out int found_slot_idx) {
		int slot_num_idx = 0;
		foreach (PlayDeckData pdata in GameApp.player_deck) {
			if (pdata.chr == chr)
			{
				found_slot_idx = slot_num_idx;
				return true;
			}
			
			slot_num_idx++;
		}
		found_slot_idx = -1;
		return false;
	}

	/// <summary>
	/// Swaps the from_slot and to_slot pair that was stored last.
	/// </summary>
	public void OnPopupOk() {
		Swap();
		HidePopup();
	}
	
	public void OnPopupCancel() {
	}
}
