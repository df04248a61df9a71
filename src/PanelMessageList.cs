/*
 * Builds a vertical list of message buttons under this panel by cloning the scene object named
 * "message". resetMessage destroys the previous buttons before MakeButton adds new ones. Only the
 * MESSAGES type produces buttons, one for each reward that has not been received.
 */
using UnityEngine;
using System.Collections.Generic;

public class PanelMessageList : MonoBehaviour {
	
	const int MAX_COUNT = 50;
	public MESSAGE_TYPE messageType;
	
	Vector3 org_pos;

	public List<PanelMessageOrFriendButton> messageButtonArray;
	// Use this for initialization
	void Start () {
		messageButtonArray = new List<PanelMessageOrFriendButton>();
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	
	public void resetMessage()
	{
		foreach( PanelMessageOrFriendButton btn in messageButtonArray)
		{
			Destroy(btn.transform.gameObject);
		}
		messageButtonArray.Clear();
	}
	
	// MESSAGE_TYPEに応じてプロトタイプをコピーして設定
	public void MakeButton( MESSAGE_TYPE messageType )
	{
		// The scene object named "message" serves as the prototype for every clone.
		GameObject btnInstantiate = GameObject.Find("message");
		switch( messageType )
		{
		case( MESSAGE_TYPE.MESSAGES ):
			{
				foreach( RewardData rewardData in RewardList.Instance.rewards )
				{
					// Rewards that were already received get no button.
					if( rewardData.received == true ) continue;
					
					PanelMessageOrFriendButton messageButton = ((GameObject)GameObject.Instantiate(btnInstantiate)).GetComponent<PanelMessageOrFriendButton>();
					messageButton.messageType = MESSAGE_TYPE.MESSAGES;
					messageButton.SetMessageLabel( rewardData.title, null, rewardData.rewardID );
					messageButton.SetButton( "bt_uketoru" );
					messageButtonArray.Add( messageButton );
					
				}	
			}
			break;
		
		// The FRIEND type creates no buttons, so the list stays empty.
		case( MESSAGE_TYPE.FRIEND ):
			break;
		}
		
		int i = 0;
		foreach( PanelMessageOrFriendButton btn in messageButtonArray)
		{
			btn.transform.parent = this.transform;
			btn.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
			// Rows are 100 units apart from y = 100 downward; for example, the third button (i =
			// 2) sits at y = -100.
			btn.transform.localPosition = new Vector3(-60.0f, 100.0f + -100.0f * i, -0.5f);
			i++;
		}

	}
}
