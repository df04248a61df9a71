using UnityEngine;

public class PlayerTopViewClick : MonoBehaviour {

	public BtnType btnType = BtnType.Btn_None;
	
	public enum BtnType{
		Btn_AllTap = 0,
		Btn_FriendTap = 1,
		Btn_Email = 2,
		Btn_AddFriend = 3,
		Btn_Gift = 4,
		Btn_Setting = 5,
		Btn_WeiboLogin = 6,
		Btn_None = 7,
	}
	
	/// <summary>
	/// The tab cases hide one panel before showing the other. Both views must be live through their
	/// static instances.
	/// </summary>
	void OnClick()
	{
		switch(btnType)
		{
		case BtnType.Btn_AllTap:
			PlayerFriendRankView.instance.HideFriendRankView();	//hide tha friend rank view panel
		PlayerRankView.instance.ShowWorldRankView();		//show the world rank view panel
			
			break;
		
		case BtnType.Btn_FriendTap:
			PlayerRankView.instance.HideWorldRankView();		//hide the world rank view panel
		PlayerFriendRankView.instance.ShowFriendRankView();	//show the friend rank view panel
			
			break;
		
		case BtnType.Btn_AddFriend:
			//send app messge
			string wxShareMsg = "休息时间那么宝贵，不陪小新玩多可惜呀，快来和我一起玩吧！";
			SdkUtils.Instance.WeixinShareWebPageToFriend(wxShareMsg);
			
			break;
		
		
		case BtnType.Btn_WeiboLogin:
			
			SdkUtils.Instance.SinaWeiboOnAuth();
			
			break;
		}
	}
}
