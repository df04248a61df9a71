/*
 * Sets up a costume button for one character, using a single sprite name for its background and
 * all three button states. A lock overlay marks characters that are not unlocked. Start finds the
 * child sprites by name and loads the character's data from UserData.
 */
using UnityEngine;

/// <summary>
/// cos chr button.
/// </summary>
public class CosCharacterButton : MonoBehaviour {
	
	public UISprite selectedCosSprite, lockSprite;
	
	public CharacterData chrData;
	
	public bool unLocked;
	public bool selected;
	
	public PlayerCharacter chr_code = PlayerCharacter.CHR_DEFAULT;

	// Use this for initialization
	void Start () {

		selected = false;
		unLocked = false;
		
		// The child objects must be named "SelectedChrSprite" and "LockedSprite".
		selectedCosSprite = transform.FindChild("SelectedChrSprite").GetComponent<UISprite>();
		lockSprite = transform.FindChild("LockedSprite").GetComponent<UISprite>();

		// The lookup uses chr_code as it stands when Start runs.
		chrData = UserData.Instance.FindCharacter(chr_code);

	}
	
	public void MakeSelectCosButton (CharacterData characterData, PlayerCharacter chrCode, string chrSpriteName, bool unLockedChr) {
				
		// This flag alone decides whether the lock overlay shows; characterData is stored but not
		// checked.
		unLocked = unLockedChr;
		
		chr_code = chrCode;
		chrData = characterData;
		
		UIImageButton uiImageButton = GetComponent<UIImageButton>();		
		uiImageButton.normalSprite = chrSpriteName;
		uiImageButton.hoverSprite = chrSpriteName;
		uiImageButton.pressedSprite = chrSpriteName;
		
		UISprite uiSprite = uiImageButton.transform.FindChild("Background").GetComponent<UISprite>();
		uiSprite.spriteName = chrSpriteName;
		uiSprite.enabled = true;
		
		if( !unLocked ) {
			
			lockSprite.enabled = true;
			
		} else {
			
			lockSprite.enabled = false;
			
		}
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

}
