/*
 * Character-selection panel that refreshes its sibling cards and, on close, hands the chosen
 * character or characters to the screen that needs them. In level mode that is the level-ready
 * panel; in any other mode it is the main menu.
 */
using UnityEngine;

public class ChrSelUI : MonoBehaviour {

	[SerializeField]
	private GameObject closeObj;
	[HideInInspector]
	public PlayerCharacter playChr_co;
	[HideInInspector]
	public PlayerCharacter playChr = PlayerCharacter.CHR_DEFAULT;
	
	void Start(){
		// OnSelChr reads the picks saved in exData2 and runs before the panel is removed.
		UIEventListener.Get (closeObj.gameObject).onClick += (GameObject go) => {
			OnSelChr();
			PanelManager.S.Remove(PanelID.PANEL_LEVEL_CHAR);
		};
	}

	public void Refresh(){
		ChrCardStyle[] chrCardStyles = transform.parent.GetComponentsInChildren<ChrCardStyle> ();
		foreach (ChrCardStyle card in chrCardStyles) {
			card.Refresh();
		}
	}

	public void RefreshCards(){
		// Passing true includes inactive cards, unlike Refresh, which only reaches active ones.
		ChrCard[] chrCards = transform.parent.GetComponentsInChildren<ChrCard>(true);
		foreach (ChrCard card in chrCards) {
			card.Refresh();
		}
	}

	/// <summary>
	/// General levels pass one pick plus NONE for the second slot, while other levels pass both
	/// saved picks. If no receiver is found, this only logs a warning.
	/// </summary>
	private void OnSelChr(){
		if (GameApp.gameMode == GameMode.LevelModel) {
			if( GameApp.levelMode == LevelMode.General ){
				LevelReadyUI readyUi = FindObjectOfType<LevelReadyUI>();
				if( readyUi != null ){
					readyUi.SelPlayer( (PlayerCharacter)UserData.Instance.exData2.selChr_Level_General, PlayerCharacter.NONE );
				}else{
					Debug.LogWarning("level ready panel is null");
				}
			}else{
				LevelReadyUI readyUi = FindObjectOfType<LevelReadyUI>();
				if( readyUi != null ){
					readyUi.SelPlayer( (PlayerCharacter)UserData.Instance.exData2.selChr_Level_Diff, (PlayerCharacter)UserData.Instance.exData2.selChr_Level_Diff2 );
				}else{
					Debug.LogWarning("level ready panel is null");
				}
			}
		}else{
			MainMenu menu = FindObjectOfType<MainMenu>();
			if( menu != null ){
				menu.RefreshChrs();
			}else{
				Debug.LogWarning("mainmenu is null!");
			}
		}
	}

}
