/*
 * A single row in the message list. It shows a text label and a profile image, holds either a
 * friend ID or a reward ID, and owns an optional get button. A reward claim sends that one ID to
 * the game server. When the returned user data is read successfully, the get button is removed.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;


public class PanelMessageOrFriendButton : MonoBehaviour {
	
	PanelMessageList messageList;
	public MESSAGE_TYPE messageType;
	public UILabel messageLabel;
	string user_or_reward_id;		//!< フレンドのユーザIDか報酬のIDを文字列で保持
	UIImageButton btnGet;			//!< 受け取りボタン（プレゼントの場合には削除される)
	
	// Use this for initialization
	void Start () {
		
	}
	
	/// <summary>
	/// Finds its children by name each time it is called, so the prefab must contain message_Label,
	/// Background and ImgProfile. The id is kept for a later reward request.
	/// </summary>
	public void SetMessageLabel( string messageString, string img_url = "",string id = null ) {
		messageLabel = transform.FindChild ("message_Label").GetComponent<UILabel>();
        messageLabel.text = messageString;
		messageLabel.enabled = true;
		UIImageButton button = GetComponent<UIImageButton>();
		button.enabled = true;
		UISprite back = button.transform.FindChild("Background").GetComponent<UISprite>();
		back.enabled = true;		
		HttpImageView profile = button.transform.FindChild("ImgProfile").GetComponent<HttpImageView>();
		profile.url = img_url;
		user_or_reward_id = id;
	}
	
	public void SetButton( string backImageString ) {
		btnGet = transform.FindChild ("getButton").GetComponent<UIImageButton>();
		UISprite back = btnGet.transform.FindChild("Background").GetComponent<UISprite>();
		// A null or empty sprite name removes the get button entirely instead of styling it.
		if( backImageString != null && backImageString.Length > 0 )
		{
			btnGet.normalSprite = backImageString;
			btnGet.hoverSprite = backImageString;
			btnGet.pressedSprite = backImageString;
			btnGet.disabledSprite = backImageString;
			btnGet.enabled = true;
			back.spriteName = backImageString;
			back.enabled = true;
		}
		else
			Destroy(btnGet.gameObject);
	}
	
	void RequestGetReward( string reward_id )
	{
		List<string> ids = new List<string>();
		ids.Add( reward_id );
		// The server call takes a list, so the single ID is wrapped in a one-element list.
		GameServer.Instance.GetRewards(ids, new GameServer.OnResponse(OnRewardResponse));
	}
	
	void OnRewardResponse(WWW www)
	{
		if( www.error == null )
		{
			var N = Json.Deserialize(www.text) as Dictionary<string, object>;
			
			if (GameServer.ParseResult(N).isValid()) 
			{
				if( N.ContainsKey("userData"))
				{
					// The get button is removed only when readUserData returns true; in both cases
					// the method returns here without logging.
					if( UserData.Instance.baseData.readUserData(N["userData"] as Dictionary<string,object>) )	
					{
						Destroy(btnGet.gameObject);
					}
					return;
				}
				
			} 
			else 
			{
				GlobalFunctions.Log("[ERROR] Not Vlaid Data");
			}
		}

		// Reached on a network error and also when the response is invalid or lacks userData, so
		// those cases log this line as well.
		GlobalFunctions.Log("[ERROR] Network Error");
	}
}
