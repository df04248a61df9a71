/*
 * Drives the costume-selection panel for one character type in the deck editor.
 * charaCosSelectsList fills cosCharcterDataList from every owned character that matches
 * chrList.selectedChrType. While chrList is in edit-deck mode, Update redraws the portrait, skill
 * icons and stats for the entry at selectedNum every frame. The back and next handlers move
 * selectedNum, and CosSelectOk records the choice in chrList and in GameApp.player_deck, either
 * moving to the next slot or opening a confirmation popup. The popup callbacks then apply, swap or
 * add the character, or reset the panel.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelChrCosList : MonoBehaviour {

	public List<CosCharacterButton> chrSelectCosButtonArray;
	public UISprite selectedChrSprite;
	public UISprite lockedSprite;
	public UIImageButton nextButton;
	public UIImageButton backButton;
	public UIImageButton okButton;
	public UIImageButton buyButton;
	public PanelCharacterList chrList;
	
	/// <summary>
	/// Rebuilt by charaCosSelectsList and emptied by Clear; entries keep the order of
	/// UserData.Instance.allCharacterArray.
	/// </summary>
	public List<CharacterData> cosCharcterDataList = new List<CharacterData>();
	
	public UILabel levelLabel; 
	public UILabel coinLabel;
	public UILabel scoreLabel;
	public UISprite parsonalSkillSprite1;
	public UISprite parsonalSkillSprite2;

	public ToggleCheck_PAction action1;
	public ToggleCheck_PAction action2;

	/// <summary>
	/// Index into cosCharcterDataList of the entry on screen; kept between 0 and cosMax - 1 by the
	/// back and next handlers.
	/// </summary>
	int selectedNum = 0;
	
	/// <summary>
	/// Count cached when the list is built, so the navigation bounds and the next/back visibility
	/// use the same value.
	/// </summary>
	int cosMax = 0;
	
	/// <summary>
	/// When set, the next redraw sets the action toggles from the deck's stored action; it is
	/// cleared afterwards so the player's own toggle choice is not overwritten every frame.
	/// </summary>
	bool update_action_icon = false;

	// Use this for initialization
	void Start () {
		Clear();
		buttonHide();
	}
	
	// Update is called once per frame
	void Update () {
		
		// Outside edit-deck mode the panel is left as it is, so nothing is redrawn.
		if(!chrList.edit_deck_mode) return;
		
		SelectedCosCharacter();
	}
	
	public void Clear() {
		cosCharcterDataList.Clear();
		cosMax = 0;
		selectedNum = 0;
		// Forces the action toggles to be re-applied once a new list is loaded.
		update_action_icon = true;
	}
	
	/// <summary>
	/// Each button is hidden by disabling both its collider, which blocks taps, and its child
	/// sprite, which hides it.
	/// </summary>
	public void buttonHide(){
		nextButton.collider.enabled = false;
		nextButton.GetComponentInChildren<UISprite>().enabled = false;
		backButton.collider.enabled = false;
		backButton.GetComponentInChildren<UISprite>().enabled = false;
		
		okButton.collider.enabled = false;
		okButton.GetComponentInChildren<UISprite>().enabled = false;
		
		buyButton.collider.enabled = false;
		buyButton.GetComponentInChildren<UISprite>().enabled = false;
	}

	public void buttonShow() {
		// Reads the current entry, so the list must not be empty when this is called.
		CharacterData CharaData =cosCharcterDataList[selectedNum];
		
		// Browsing only makes sense with two or more costumes; with 0 or 1 both arrows stay
		// hidden.
		if(cosMax <= 1){
			nextButton.collider.enabled = false;
			nextButton.GetComponentInChildren<UISprite>().enabled = false;
			backButton.collider.enabled = false;
			backButton.GetComponentInChildren<UISprite>().enabled = false;
		}
		else {
			nextButton.collider.enabled = true;
			nextButton.GetComponentInChildren<UISprite>().enabled = true;
			backButton.collider.enabled = true;
			backButton.GetComponentInChildren<UISprite>().enabled = true;
		}
		
		// Owned characters get the OK button and unowned ones get Buy; exactly one of the two is
		// shown.
		if(CharaData.buyCheck == true) {
			okButton.collider.enabled = true;
			okButton.GetComponentInChildren<UISprite>().enabled = true;
			buyButton.collider.enabled = false;
			buyButton.GetComponentInChildren<UISprite>().enabled = false;
		}
		else {
			okButton.collider.enabled = false;
			okButton.GetComponentInChildren<UISprite>().enabled = false;
			buyButton.collider.enabled = true;
			buyButton.GetComponentInChildren<UISprite>().enabled = true;
		}
	}
	
	public void charaCosSelectsList(int slot_num) {
		
		// Clear resets selectedNum to 0, so a fresh list always opens on its first matching entry.
		Clear();
		
		foreach(CharacterData chrData in UserData.Instance.allCharacterArray)
		{
			
			switch(chrList.selectedChrType) {
				
			case CharaType.CHR_TYPE_SHIN:
				// The SHIN type groups three character IDs, so its list can hold several costumes;
				// each other type matches a single ID.
				if(chrData.characterID == PlayerCharacter.CHR_DEFAULT || chrData.characterID == PlayerCharacter.CHR_Shin_Musasabi 
						 || chrData.characterID == PlayerCharacter.CHR_Shin_Action) {
					GlobalFunctions.Log("select CHR_TYPE_SHIN");
					// Each matching entry is given the action number stored in deck slot slot_num,
					// so slot_num must be a valid index into GameApp.player_deck.
					chrData.personalActionType = GameApp.player_deck[slot_num].equiped_action_no;
					cosCharcterDataList.Add(chrData);
				}
				
				break;
				
			case CharaType.CHR_TYPE_MASAO:
				if(chrData.characterID == PlayerCharacter.CHR_Masao) {
					GlobalFunctions.Log("select CHR_TYPE_MASAO");
					chrData.personalActionType = GameApp.player_deck[slot_num].equiped_action_no;
					cosCharcterDataList.Add(chrData);
				}
				break;
				
			case CharaType.CHR_TYPE_BOOCHAN:
				if(chrData.characterID == PlayerCharacter.CHR_Bochan) {
					GlobalFunctions.Log("select CHR_TYPE_BOOCHAN");
					chrData.personalActionType = GameApp.player_deck[slot_num].equiped_action_no;
					cosCharcterDataList.Add(chrData);
				}
				break;
				
			case CharaType.CHR_TYPE_KAZAMA:
				if(chrData.characterID == PlayerCharacter.CHR_Kazama) {
					chrData.personalActionType = GameApp.player_deck[slot_num].equiped_action_no;
					cosCharcterDataList.Add(chrData);
				}
				break;
				
			case CharaType.CHR_TYPE_NENE:
				if(chrData.characterID == PlayerCharacter.CHR_Nene) {
					chrData.personalActionType = GameApp.player_deck[slot_num].equiped_action_no;
					cosCharcterDataList.Add(chrData);
				}
				break;
				
			case CharaType.CHR_TYPE_HIMAWARI:
				if(chrData.characterID == PlayerCharacter.CHR_Himawari) {
					chrData.personalActionType = GameApp.player_deck[slot_num].equiped_action_no;
					cosCharcterDataList.Add(chrData);
				}
				break;
				
			default:
				break;
			}
		}
		
		// For example, three matching SHIN characters give cosMax 3, which allows indices 0 to 2.
		cosMax = cosCharcterDataList.Count;		
		
	}
	
	void SelectedCosCharacter() {
		// Returns before indexing when no list has been loaded.
		if(cosCharcterDataList.Count < 1) { return; }
		
		CharacterData CharaData =cosCharcterDataList[selectedNum];
		// A placeholder with chr NONE stands for "not in the deck" when no deck entry matches the
		// shown character.
		PlayDeckData deckData = new PlayDeckData(PlayerCharacter.NONE);
		foreach( PlayDeckData deck in GameApp.player_deck )
		{
			if( deck.chr == CharaData.characterID )
			{
				deckData = deck;
				break;
			}
		}
		
		// Only SHIN maps each costume to its own portrait; the other types use one portrait and a
		// fixed pair of skill icons.
		switch(chrList.selectedChrType) {
			
		case CharaType.CHR_TYPE_SHIN:
			switch(CharaData.characterID){
			case PlayerCharacter.CHR_DEFAULT:
				selectedChrSprite.spriteName = "chara1big";
                parsonalSkillSprite1.spriteName = "icon_shinchan_ketudake 1";
				parsonalSkillSprite2.spriteName = "icon_shinchan_ketudake 1";
				break;
				
			case PlayerCharacter.CHR_Shin_Action:  
				selectedChrSprite.spriteName = "chara1big1";
                parsonalSkillSprite1.spriteName = "icon_shinchan_ketudake 1";
				parsonalSkillSprite2.spriteName = "icon_shinchan_ketudake 1";
				break;
				
			case PlayerCharacter.CHR_Shin_Musasabi:
				selectedChrSprite.spriteName = "chara1big2";
                parsonalSkillSprite1.spriteName = "icon_shinchan_ketudake 1";
				parsonalSkillSprite2.spriteName = "icon_shinchan_ketudake 1";
				break;
				
			default:
				break;
			}
			break;
			
		case CharaType.CHR_TYPE_MASAO:
			selectedChrSprite.spriteName = "chara2big";
			parsonalSkillSprite1.spriteName = "icon_6-6";
            parsonalSkillSprite2.spriteName = "icon_5-5";
			break;
			
		case CharaType.CHR_TYPE_BOOCHAN:
			selectedChrSprite.spriteName = "chara3big";
			parsonalSkillSprite1.spriteName = "icon_bo_hanamizu03";
            parsonalSkillSprite2.spriteName = "icon_7-7";
			break;
			
		case CharaType.CHR_TYPE_KAZAMA:
			selectedChrSprite.spriteName = "chara6big";
			parsonalSkillSprite1.spriteName = "icon_1-1";
            parsonalSkillSprite2.spriteName = "icon_2-2";
			break;
			
		case CharaType.CHR_TYPE_NENE:
			selectedChrSprite.spriteName = "chara5big";
			parsonalSkillSprite1.spriteName = "icon_4-4";
            parsonalSkillSprite2.spriteName = "icon_3-3";
			break;
			
		case CharaType.CHR_TYPE_HIMAWARI:
			selectedChrSprite.spriteName = "chara4big";
			parsonalSkillSprite1.spriteName = "icon_himawari_shirorolling";
            parsonalSkillSprite2.spriteName = "icon_himawari_shirorolling";
			break;
			
		default:
			break;
		}
		
		parsonalSkillSprite1.enabled = true;
		// The second skill and its toggle unlock at level 10; below that, both its icon and its
		// collider are turned off.
		if(CharaData.characterLevel >= 10) {
			action2.collider.enabled = true;
			parsonalSkillSprite2.enabled = true;
			
		} else {
			action2.collider.enabled = false;
			parsonalSkillSprite2.enabled = false;
		}
		
		if(update_action_icon)
		{
			// Falls back to the first action when the second is locked or the character has no
			// deck entry; otherwise it follows equiped_action_no, where 0 means action1 and any
			// other value means action2.
			if(!action2.collider.enabled || deckData.chr == PlayerCharacter.NONE)
			{
				action1.TryCheck();
			}
			else
			{
				if(deckData.equiped_action_no == 0)
					action1.TryCheck();
				else
				        action2.TryCheck();
			}
			update_action_icon = false;
		}
		
		levelLabel.text = CharaData.characterLevel.ToString();
		coinLabel.text = CharaData.coinPersent.ToString();
		scoreLabel.text = CharaData.scorePersent.ToString();
		

	}
	
	/// <summary>
	/// Steps back one entry and stops at 0.
	/// </summary>
	void CosSelectBefore() {
		if(selectedNum > 0){
			selectedNum --;
		}else {
			selectedNum = 0;
		}
		// Makes the next redraw load the stored action for the entry now on screen.
		update_action_icon = true;
	}
	
	void CosSelectNext() {
		// Stops at the last index: with cosMax 3, pressing next at index 2 leaves it at 2.
		if(selectedNum < cosMax - 1) {
			selectedNum ++;
		}else {
			selectedNum = cosMax - 1;
		}
		update_action_icon = true;
	}
	
	void CosSelectOk() {
		GlobalFunctions.Log("CosSelectOk()");

		// In add mode the selection skips the temp lists and goes straight to the confirmation
		// popup.
		if(chrList.addChrCheck != true){
			CharacterData selectedChar = cosCharcterDataList[selectedNum];
			
			chrList.tmpCharaArray.Add(selectedChar);
			
			chrList.deck_edit_list.Add(selectedChar.characterID);
			chrList.selectCheck = true;
	
			// On the last deck slot, the choice is confirmed through a popup. Otherwise the panel
			// stores the action in this slot and moves to the next slot.
			if(chrList.slot_no >= GameApp.player_deck.Count - 1)
			{
				// The toggle state is stored as 0 when action1 is checked and 1 otherwise.
				GameApp.player_deck[chrList.slot_no].equiped_action_no = action1.flag == true ? 0 : 1;
				MessagePopup.PopupMessage(TextResManager.instance.Get("CHARACTER_SELECTED"), true,
				                              new MessagePopup.OnPopupOk(OnPopupOk),new MessagePopup.OnPopupCancel(OnPopupCancel),CertainType.NORMAL,-490);
			}
			else
			{
				GameApp.player_deck[chrList.slot_no].equiped_action_no = action1.flag == true ? 0 : 1;
				// Advances chrList to the following slot, and the buttons are hidden until that
				// slot's list is shown.
				chrList.setSlot(chrList.slot_no+1);
				
				buttonHide();
				
			}
		}
		else {
			GameApp.player_deck[chrList.slot_no].equiped_action_no = action1.flag == true ? 0 : 1;
			MessagePopup.PopupMessage(TextResManager.instance.Get("CHARACTER_SELECTED"), true,
				                              new MessagePopup.OnPopupOk(OnPopupOk),new MessagePopup.OnPopupCancel(OnPopupCancel),CertainType.NORMAL,-490);
		}
		
		update_action_icon = true;

	}
	
	/// <summary>
	/// Indexes the list directly, so callers check that cosCharcterDataList is not empty first.
	/// </summary>
	public CharacterData getCharaData()
	{
		return cosCharcterDataList[selectedNum];
	}
	
	void SelectBuy() {
		
	}
	public void OnPopupOk() {
		// Add mode appends the selected character to chrList's selection and adds a new deck entry
		// for it; other modes apply the edited deck or swap characters, depending on
		// edit_deck_mode.
		if(chrList.addChrCheck)
		{
			CharacterData selectedChar = cosCharcterDataList[selectedNum];
			chrList.selectChrData.Add(selectedChar);
			GameApp.player_deck.Add( new PlayDeckData(selectedChar.characterID));
			chrList.HidePopup ();
		}
		else
		{
			if( chrList.edit_deck_mode )
			{
				chrList.ApplyToDeck();
				chrList.HidePopup ();
			}
			else
			{
				chrList.Swap ();
				chrList.HidePopup ();
			}
		}
	}
	/// <summary>
	/// Cancel and close both return chrList to its reset state and empty this panel, so the next
	/// selection starts from scratch.
	/// </summary>
	public void OnPopupCancel() {
		chrList.reset();
		buttonHide();
		Clear();
	}
	
	public void OnPopupClose() {
		chrList.reset();
		buttonHide();
		Clear();
	}
}
