/*
 * Sets up one character tile in a selection list from CharacterData and the given sprite names,
 * showing either the character or lock sprites. When pressed, it assigns its character to the slot
 * PanelCharacterList currently has selected, unless that character is already in the deck being
 * edited. Every press then clears the selected highlight on its sibling buttons.
 */
using UnityEngine;

public class ChrSelectButton : MonoBehaviour {

	public PanelCharacterList charaList;

	public int chrNumber;

	public UISprite chrSprite, lockChrSprite, selectedSprite, lockSprite, numberSprite;

	public bool unLocked;
	public int chrLevel;
	public float chrCoin;
	public float chrScore;

	public bool selected;

	public PlayerCharacter chr_code = PlayerCharacter.CHR_DEFAULT;
	
	public CharaType chrType = CharaType.CHR_TYPE_SHIN;
	
	public CharacterData chrData = new CharacterData();

	// Use this for initialization
	void Start () {

		chrNumber = 0;
	
	}

	public void MakeSelectButton (	CharacterData characterData, 
	                                PlayerCharacter chrCode, 
	                              	CharaType chr_type, 
	                              	string chrSpriteName, 
	                              	string selectSpriteName, 
	                              	string wakuString, 
	                              	string lockSpriteName) {

		chrNumber = 0;
		chr_code = chrCode;
		chrType = chr_type;
		chrData = characterData;
		// The lock visuals below follow unlockCheck.
		unLocked = chrData.unlockCheck;	
		chrLevel = chrData.characterLevel;
		chrCoin = chrData.coinPersent;
		chrScore = chrData.scorePersent;

		UIImageButton uiImageButton = GetComponent<UIImageButton>();		
		// All three button states use the same frame sprite, so hovering or pressing does not
		// change its look.
		uiImageButton.normalSprite = wakuString;
		uiImageButton.hoverSprite = wakuString;
		uiImageButton.pressedSprite = wakuString;
		
		UISprite uiSprite = uiImageButton.transform.FindChild("Background").GetComponent<UISprite>();
		uiSprite.spriteName = wakuString;
		uiSprite.enabled = true;
		
		chrSprite.spriteName = chrSpriteName;
		selectedSprite.spriteName = selectSpriteName; 
		lockChrSprite.spriteName = lockSpriteName;

		selectedSprite.enabled = false;
		numberSprite.enabled = false;
		
		// The collider is enabled whether or not the character is locked, so a locked tile still
		// receives presses.
		collider.enabled = true;

		if( !chrData.unlockCheck ) {
			
			chrSprite.enabled = false;
			lockChrSprite.enabled = true;
			lockSprite.enabled = true;
		
		} else {
			
			chrSprite.enabled = true;
			lockChrSprite.enabled = false;
			lockSprite.enabled = false;
			
		}

	}

	public void ChangeListButton () {

		// slot_no is read at press time, so the slot chosen in the list decides where this
		// character goes.
		chrNumber = charaList.slot_no;

		// A character already in deck_edit_list is not added a second time.
		if( !(charaList.deck_edit_list.Contains(chr_code)) ) {

			// Slots 0, 1 and 2 use "num1" to "num3"; any other slot leaves the sprite name
			// unchanged.
			switch( chrNumber ) {

			case 0 :
				numberSprite.spriteName = "num1";
				break;

			case 1 :
				numberSprite.spriteName = "num2";
				break;

			case 2 :
				numberSprite.spriteName = "num3";
				break;		

			}

			charaList.ChangeChr(chr_code,numberSprite,chrLevel,chrCoin,chrScore,chrData);
			
			selected = true;
			

			numberSprite.enabled = false;

		}

		// This runs even when the character was already in the deck.
		OnChangeChr(this);

	}

	private void OnChangeChr (ChrSelectButton te) {
		
		// Only buttons under the same parent are reset; this button is skipped.
		ChrSelectButton[] call = transform.parent.GetComponentsInChildren<ChrSelectButton>();
		
		for( int i=0; i<call.Length; i++ ) {
			if(call[i]!=te) {
				call[i].selectedReset();
			}
			
		}
		
	}

	public void selectedReset () {
		
		selectedSprite.enabled = false;
		// This shows the character sprite even when the tile is locked.
		chrSprite.enabled = true;
		
	}

	public void numberReset () {
		
		numberSprite.enabled = false;
		selected = false;
		
	}

}
