/*
 * Shows and hides a message popup by moving it: it is brought to the origin to show and returned
 * to its starting position to hide. Each show call rebuilds the list for one message type.
 */
using UnityEngine;

public class PanelMessagesPopUp : MonoBehaviour {
	
	public MESSAGE_TYPE messageType;
	
	PanelMessageList msgList;
	
	Vector3 org_pos;

	// Use this for initialization
	void Start () {
		// The start position is cached so that Hide can return the panel and the shows can keep
		// its depth.
		org_pos = transform.position;
		
		msgList = GameObject.Find("Panel_Message_List").GetComponent<PanelMessageList>();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	public void ShowMessage()
	{
		msgList.resetMessage();
		// Sets the type on both this popup and the list before rebuilding.
		messageType = msgList.messageType = MESSAGE_TYPE.MESSAGES;
		msgList.MakeButton(msgList.messageType);

		transform.position = new Vector3(0.0f, 0.0f, org_pos.z);
	}
	
	public void ShowFriend()
	{
		msgList.resetMessage();
		messageType = msgList.messageType = MESSAGE_TYPE.FRIEND;
		msgList.MakeButton(msgList.messageType);
		
		transform.position = new Vector3(0.0f, 0.0f, org_pos.z);
	}
	
	public void Hide()
	{
		transform.position = org_pos;
	}
}
