/*
 * Holds one player's account and social profile fields, and formats four of them (userId, weiboId,
 * userName and isRegister) as text or as a list.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;

public class UserInfo : MonoBehaviour {

	public string userId;
	public string userName;
	public bool isRegister;

	public string weiboId;
	public string weiboName;
	public string weiboProfileUrl;
	public int	weiboFriendsCnt;
    public List<string> weiboFriendsIds;
	public string weiboFriendsIdsStr;
    public int gameTotalUser;
	public bool	userRankUpdateFlag;

	public override string ToString ()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendFormat("userId = {0}", userId);
		sb.AppendFormat("weiboId={0}",weiboId);
		sb.AppendFormat("&userName={0}", userName);
		sb.AppendFormat("&isRegister={0}",isRegister.ToString());
		return sb.ToString ();
	}

	/// <summary>
	///   userInfoList[0] userId
	///	  userInfoList[1]	weiboId                                               
	///	  userInfoList[2]	userName                                              
	///	  userInfoList[3]	isRegister
	/// </summary>                                                                    
	public List<string> ToList ()
	{
		var userInfoList = new List<string>();
		userInfoList.Add(userId);
		userInfoList.Add(weiboId);
		userInfoList.Add(userName);
		// isRegister goes in as bool.ToString text, True or False, the same as in ToString, at
		// index 3 as the summary lists.
		userInfoList.Add(isRegister.ToString());
		return userInfoList;
	}
}
