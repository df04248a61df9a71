/*
 * Holds the messages and notices built from server-style lists of dictionaries, in one component
 * shared through Instance. Instance returns a live component already in the scene, or creates one
 * on a new GameObject that survives scene loads. readMessageData empties only allMessagerArray,
 * then files each parsed entry by type: "1" goes there and every other type is appended to
 * otherMessageArray. otherMessageArray is never emptied here, so it grows across calls.
 * readNoticeData replaces allNoticeArray. Entries whose item reader reports failure are dropped.
 */
using UnityEngine;
using System.Collections.Generic;

public class MessageData : MonoBehaviour
{
	private static MessageData _instance = null;
	// 接受後、保存してある一時メッセージ
	public List<Message>   allMessagerArray = new List<Message>();
	// 接受後、保存してあるタスクお知らせ
	public List<Message>   otherMessageArray = new List<Message>();
	// お知らせ
	public List<Notice> allNoticeArray = new List<Notice>();
	
	public string sample = @"data"": [
        {
            ""_id"": ""10019_1409595182590"",
            ""userId"": 10019,
            ""type"": ""1"",
            ""message"": ""123"",
            ""valid"": 1,
            ""time"": 1409595182590
        }
    ]";

	public MessageData ()
	{
        init ();
	}
	
	public static MessageData Instance {
			get {
					// Unity's bool conversion is false for a destroyed component as well as null,
					// so a destroyed instance is replaced too.
					if (!_instance) {
							_instance = FindObjectOfType (typeof (MessageData)) as MessageData;
							if (!_instance) {
									GameObject obj = new GameObject ("MessageData");
									_instance = obj.AddComponent (typeof (MessageData)) as MessageData;
									DontDestroyOnLoad (_instance);
							}
					}
					return _instance;
			}
	}
	
	void init ()
	{
	}
	
	public void readMessageData(List<object> message_list){
		allMessagerArray.Clear ();
		
		// The foreach casts each element to a dictionary, so an element of any other type throws
		// InvalidCastException.
		foreach (Dictionary<string,object> message_dictionary in message_list) {
			//ユーザーデータオプジェクトを構築し、保存しておく
			Message message = new Message ();
			bool isReadSuccess = message.readMessageItemData (message_dictionary);
			if (isReadSuccess) {
				if (message.type == "1") {
					allMessagerArray.Add (message);
				} else {
					otherMessageArray.Add (message);
				}
			}
		}
	}
	
	public void readNoticeData(List<object> notice_list){
		allNoticeArray.Clear ();
		
		foreach (Dictionary<string,object> notice_dictionary in notice_list) {
			//ユーザーデータオプジェクトを構築し、保存しておく
			Notice notice = new Notice ();
			bool isReadSuccess = notice.readNoticeItemData (notice_dictionary);
			if (isReadSuccess) {
				allNoticeArray.Add(notice);
			}
		}
	}
	
}
