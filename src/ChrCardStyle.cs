/*
 * Styles one character card on a selection panel as chosen or not chosen. Refresh works out the
 * state from shared game data: in endless mode from the card's slot in GameApp.player_deck,
 * otherwise from the level-mode picks saved in exData2. SetActive and SetLevelSelChr restyle every
 * sibling card under the same parent at once, so only the chosen card or cards end up highlighted.
 * SetColor and ShowSel do the sprite and colour work for a single card.
 */
using UnityEngine;

public class ChrCardStyle : MonoBehaviour {

	[SerializeField]
	private UISprite backCard;
	[SerializeField]
	private UISprite triggerCard;
	[SerializeField]
	private UISprite backCard_s;
	[SerializeField]
	private UISprite trrigerCard_s;
	[SerializeField]
	private UISprite titleSpr;
	[SerializeField]
	private UISprite selSpr;

	private bool isActive = false;

	void Start(){
		Refresh ();
	}

	public void SetDisActive(){
		SetColor (false);
	}

	public void Refresh(){
		if (GameApp.gameMode == GameMode.EndlessMode) {
			bool sel = false;
			PlayerCharacter chr = GetComponent<ChrCard> ().playercharacter;
			// The deck index doubles as the slot number: index 0 gives sprite chr_sel1 and chrPos
			// 0. A card whose character is not in the deck gets chrPos -1 and the inactive style.
			for( int i = 0; i < GameApp.player_deck.Count; i++){
				if( GameApp.player_deck[i].chr == chr){
					sel = true;
					selSpr.spriteName = "chr_sel"+(i+1);
					UserData.Instance.FindCharacter(chr).chrPos = i;
					UserData.Instance.RefreshChrInfo( chr );
					break;
				}
			}
			selSpr.gameObject.SetActive(sel);
			if( sel ){
				SetActive();
			}else{
				UserData.Instance.FindCharacter(chr).chrPos = -1;
				UserData.Instance.RefreshChrInfo( chr );
				SetDisActive();
			}
		}else{
			ExterData2 exData = UserData.Instance.exData2;
			// General levels keep one saved pick and other levels keep two (selChr_Level_Diff and
			// selChr_Level_Diff2). The matching card shows its body, the active colours and the
			// marker.
			if( GameApp.levelMode == LevelMode.General ){
				ChrCard chrCard = GetComponent<ChrCard>();
				if( chrCard.playercharacter == (PlayerCharacter)exData.selChr_Level_General ){
					chrCard.body.SetActive(true);
					SetColor (true);
					ShowSel (true);
				}else{
					chrCard.body.SetActive(false);
					SetColor (false);
					ShowSel (false);
				}
			}else{
				ChrCard chrCard = GetComponent<ChrCard>();
				if(chrCard.playercharacter == (PlayerCharacter)exData.selChr_Level_Diff
				   || chrCard.playercharacter == (PlayerCharacter)exData.selChr_Level_Diff2){
					chrCard.body.SetActive(true);
					SetColor (true);
					ShowSel (true);
				}else{
					chrCard.body.SetActive(false);
					SetColor (false);
					ShowSel (false);
				}
			}
		}
	}

	/// <summary>
	/// GetComponentsInChildren on the parent also returns this card, so the loop turns this one on
	/// and every other active sibling card off.
	/// </summary>
	public void SetActive(){
		//1. find brother character cards
		ChrCardStyle[] chrCards = transform.parent.GetComponentsInChildren<ChrCardStyle>();
		//2. set this as actived , hide the other chrCards 
		foreach( ChrCardStyle chr in chrCards ){
			chr.GetComponent<ChrCard>().body.SetActive( chr == this );
			chr.SetColor( chr == this );
			chr.ShowSel( chr == this );
		}
	}

	/// <summary>
	/// Applies the level-mode rule from Refresh to all sibling cards at once, so it should be
	/// called after the saved pick in exData2 changes.
	/// </summary>
	public void SetLevelSelChr(){
		ExterData2 exData = UserData.Instance.exData2;
		if( GameApp.levelMode == LevelMode.General ){
			ChrCardStyle[] chrCards = transform.parent.GetComponentsInChildren<ChrCardStyle>();
			foreach( ChrCardStyle chr in chrCards ){
				ChrCard chrCard = chr.gameObject.GetComponent<ChrCard>();
				if( chrCard.playercharacter == (PlayerCharacter)exData.selChr_Level_General ){
					chrCard.body.SetActive( true );
					chr.SetColor(true);
					chr.ShowSel(true);
				}else{
					chrCard.body.SetActive(false);
					chr.SetColor(false);
					chr.ShowSel(false);
				}
			}
		}else{
			ChrCardStyle[] chrCards = transform.parent.GetComponentsInChildren<ChrCardStyle>();
			foreach( ChrCardStyle chr in chrCards ){
				ChrCard chrCard = chr.transform.GetComponent<ChrCard>();
				if(chrCard.playercharacter == (PlayerCharacter)exData.selChr_Level_Diff
				   || chrCard.playercharacter == (PlayerCharacter)exData.selChr_Level_Diff2){
					chrCard.body.SetActive(true);
					chr.SetColor(true);
					chr.ShowSel(true);
				}else{
					chrCard.body.SetActive(false);
					chr.SetColor(false);
					chr.ShowSel(false);
				}
			}
		}
	}

	/// <summary>
	/// The marker is changed only in level mode, and there it always uses chr_sel4. In endless mode
	/// the numbered sprite set by Refresh stays as it is.
	/// </summary>
	private void ShowSel( bool show ){
		if (GameApp.gameMode == GameMode.LevelModel) {
			selSpr.gameObject.SetActive (show);
			selSpr.spriteName = "chr_sel4";
			selSpr.MakePixelPerfect();
		}
	}

	private void SetColor( bool act ){
		if (act) {
			backCard.spriteName = "chrB2";
			triggerCard.color = new Color (0.03f, 0.45f, 0.7f);
			backCard_s.spriteName = "chrB";
			trrigerCard_s.color = new Color (0.4f, 0.8f, 0.95f);
			titleSpr.spriteName = "level_culbtn";
			// this converts to true through UnityEngine.Object's implicit bool operator, so the
			// active style also shows the level-mode marker.
			ShowSel(this);
		} else {
			backCard.spriteName = "chrBg2";
			triggerCard.color = new Color (0.51f, 0.78f, 0.46f);
			backCard_s.spriteName = "chrBg1";
			trrigerCard_s.color = new Color (0.85f, 0.93f, 0.9f);
			titleSpr.spriteName = "level_culbtn2";
		}
	}

}
