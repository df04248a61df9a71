/*
 * Shows the character currently selected in the costume panel, or the character in deck slot 0
 * when that panel has no list. It uses either an animated model or a static sprite, chosen by
 * animation_model. Update compares against curr_chr, so the display is reloaded only when the
 * character changes.
 */
using UnityEngine;

public class SelectBuyChrViewer : MonoBehaviour {
	[SerializeField]
	public int slot_no = 0;
	
	[SerializeField]
	public bool animation_model = true;// true : アニメーションモデル 
	
	tk2dSpriteAnimator ani;
	
	PlayerCharacter curr_chr;
	
	UISprite shadowSprite;
	
	Vector3 init_pos;
	
	PanelChrCosList chrCosList;
	
	// Use this for initialization
	void Start () {
		ani = GetComponent<tk2dSpriteAnimator>();
		// Depends on scene objects named "PanelChrCosList" and "Sprite (shadow1)" existing when
		// Start runs.
		chrCosList = GameObject.Find("PanelChrCosList").GetComponent<PanelChrCosList>();
		shadowSprite = GameObject.Find ("Sprite (shadow1)").GetComponent<UISprite>();
		
		init_pos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
		// An empty costume list means no selection is in progress, so the first deck slot is
		// shown.
		if(chrCosList.cosCharcterDataList.Count != 0){
			if( chrCosList.getCharaData().characterID != curr_chr ){
				if(animation_model){
					UpdateSlot(chrCosList.getCharaData().characterID);
				} else {
					UpdateSlot2(chrCosList.getCharaData().characterID);
				}
			}
		}else{
			if( GameApp.player_deck[0].chr != curr_chr ){
				if(animation_model){
					UpdateSlot(GameApp.player_deck[0].chr);
				} else {
					UpdateSlot2(GameApp.player_deck[0].chr);
				}
			}
		}
	}
	
	
	
	
	/// <summary>
	/// Maps the character to the name of a scene object holding its animation library, then copies
	/// that library onto this animator and plays "Run". Unlisted characters keep the default name.
	/// </summary>
	public void UpdateSlot(PlayerCharacter chr)
	{
		curr_chr = chr;
		
		string id = "Chr_ShinChan";
		switch(chr)
		{
		case PlayerCharacter.CHR_DEFAULT:
			break;
			
		case PlayerCharacter.CHR_Kazama:
			id = "Chr_Kazama";
			break;
			
		case PlayerCharacter.CHR_Nene:
			id = "Chr_Nene";
			break;
			
		case PlayerCharacter.CHR_Himawari:
			id = "Chr_Himawari";
			break;
			
		case PlayerCharacter.CHR_Bochan:
			id = "Chr_Bochan";
			break;
			
		case PlayerCharacter.CHR_Shin_Action:
			id = "Chr_ActShin";
			break;
		
		case PlayerCharacter.CHR_Shin_Musasabi:
			id = "Chr_Musasabi";
			break;
			
		case PlayerCharacter.CHR_Masao:
			id = "Chr_Masao";
			break;
			
		default:
			break;
		}
		
		GlobalFunctions.Log( "Change Chr: " + id );
		
		tk2dSpriteAnimator newAni = GameObject.Find(id).GetComponent<tk2dSpriteAnimator>();
		
		if( ani != null ) {
			renderer.enabled = true;
			shadowSprite.enabled = true;
			ani.Library = newAni.Library;
			ani.Play("Run");
		}
		// Lifts the model so its sprite bounds sit on the start position; for example, a bounds
		// height of 100 and a center y of 10 give init_pos.y + 50 - 40, which is 10 above the
		// start.
		transform.localPosition = new Vector3(init_pos.x, init_pos.y + ani.Sprite.GetBounds().size.y/2 - ani.Sprite.GetBounds().center.y * 4, init_pos.z );
	}
	
	/// <summary>
	/// The static-sprite variant: it sets a sprite name and resizes it with MakePixelPerfect. Any
	/// character not listed keeps the default sprite name.
	/// </summary>
	public void UpdateSlot2(PlayerCharacter chr)
	{
		curr_chr = chr;
		
		string id = "chr_shinchan";
		switch(chr)
		{
		case PlayerCharacter.CHR_DEFAULT:
			break;
			
		case PlayerCharacter.CHR_Kazama:
			id = "chr_kazama";
			break;
			
		case PlayerCharacter.CHR_Nene:
			id = "chr_nene";
			break;
			
		case PlayerCharacter.CHR_Himawari:
			id = "chr_hima";
			break;
			
		case PlayerCharacter.CHR_Bochan:
			id = "chr_bochan";
			break;
			
		case PlayerCharacter.CHR_Shin_Action:
			id = "chr_actshin";
			break;
			
		default:
			break;
		}
		
		UISprite sprite = GetComponent<UISprite>();
		sprite.spriteName = id;
		sprite.MakePixelPerfect();
	}
}
