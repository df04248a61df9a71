/*
 * Shows a newly unlocked character and walks through queued ones. OK marks the character as seen
 * and closes the panel; if NativeCallBack.charList still holds characters, it reopens the same
 * panel for the first one and removes it from the queue. Share also marks the character as seen,
 * then shares text with the player's percentage rank.
 */
using UnityEngine;

public class MapRwdUI : MonoBehaviour {
	[SerializeField]
	private GameObject btn_ok;
	[SerializeField]
	private GameObject btn_share;
	[SerializeField]
	private UISprite label;
	[SerializeField]
	private Body body;
	// Use this for initialization
	void Start () {
		UIEventListener.Get(btn_ok).onClick += (go) =>{
			UserData.Instance.FindCharacter(body.chr).unlockCheck = true;		//设置解锁过了
			UserData.Instance.RefreshChrInfo(body.chr);
			PanelManager.S.Remove(PanelID.PANEL_LEVEL_RWD);
			//判断是否还有解锁的角色，如果还有，接着弹出
			if(NativeCallBack.charList != null && NativeCallBack.charList.Count > 0){
				// The same id reuses the panel instance just hidden, and Refresh overwrites its
				// contents.
				GameObject rwdObj = PanelManager.S.Load(PanelID.PANEL_LEVEL_RWD, 20, true);
				rwdObj.GetComponent<MapRwdUI>().Refresh(NativeCallBack.charList[0]);
				NativeCallBack.charList.RemoveAt(0);
			}
		};
		
		UIEventListener.Get(btn_share).onClick += (go) =>{
			//调起分享接口
			PanelManager.S.Remove(PanelID.PANEL_LEVEL_RWD);
			UserData.Instance.FindCharacter(body.chr).unlockCheck = true;		//设置解锁过了
			UserData.Instance.RefreshChrInfo(body.chr);
			int allTotal = LoginUtils.Instance.CurrentUserInfo.gameTotalUser;												//公司统计用户数
			int baseRank = UserData.Instance.baseData.lastWorldRank;
			// The share of players ranked below, e.g. 1000 users and rank 250 give 75.
			int rank = (int)(100f * (allTotal - baseRank) / allTotal);
			string txt = string.Format("竟然击败全国{0}%的玩家，我果然是最萌的，快来和我一起玩吧！", rank);
			SdkUtils.Instance.WeixinWebPageShare(txt);
		};
	}
	
	public void Refresh(PlayerCharacter chr){
		CharacterModel chrm = CharacterManager.S.dic[(int)chr];
		// A null model only logs an error and leaves the panel as it was.
		if(chrm != null){
			label.spriteName = chrm.label_name;
			body.Refresh(chr);
			ChrSoundManager.S.Play(chr, ChrSndType.SND_INTRO);
		}
		else{
			Debug.LogError("CHR IS NULL " + chr);
		}
	}
}
