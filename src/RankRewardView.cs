/*
 * Fills a rank reward card for the logged-in user with nickname, score, rank, reward item and
 * portrait, plus a medal for the top three. Child widgets are looked up by name on the first Set
 * call and cached; some are found under this object and some under its parent. The reward code has
 * the form type_id and selects the label text and the sprite; character rewards switch to another
 * atlas.
 */
using UnityEngine;

public class RankRewardView : MonoBehaviour
{
    //引用
    bool initialized;
    private UILabel textNick;
    private UILabel textScore;
    private UILabel textRank;
    private UILabel textRank2;
    private UILabel textItem;

    private HttpImageView imgPlayerPortait;
    private UISprite imgPlayerPortrait_default;
    private UISprite imgMedal;
    private UISprite imgRewardItem;
    /// <summary>
    /// Atlas the reward sprite had at init. It is restored on each Set, so the atlas left by an
    /// earlier character reward does not persist.
    /// </summary>
    private UIAtlas itemAtlas;
	
	public static RankRewardView instance = null;
	
	void Awake()
	{
		instance = this;
	}
	
	void OnDestroy()
	{
		instance = null;
	}

    void InitObjs()
    {
        textNick = this.transform.FindChild("Name").GetComponent<UILabel>();
        textScore = this.transform.FindChild("Score").GetComponent<UILabel>();
        textRank = this.transform.FindChild("Rank").GetComponent<UILabel>();
        textRank2 = this.transform.parent.FindChild("RankNum").GetComponent<UILabel>();
        textItem = this.transform.parent.FindChild("rewardLabel").GetComponent<UILabel>();

        imgPlayerPortait = this.transform.FindChild("Player_portrait").GetComponentInChildren<HttpImageView>();
        imgPlayerPortrait_default = this.transform.FindChild("Player_portrait_default").GetComponentInChildren<UISprite>();
        imgRewardItem = this.transform.parent.FindChild("rewardItem").GetComponent<UISprite>();
        itemAtlas = imgRewardItem.atlas;
        imgMedal = this.transform.FindChild("Medal").GetComponent<UISprite>();

        initialized = true;
    }
	
	void Update()
	{
        
	}

	/// <summary>
	/// Searches all loaded UIAtlas objects by name, inactive ones included, and returns the first
	/// match or null.
	/// </summary>
	private static UIAtlas FindAtlas(string atlasName)
	{
		foreach (Object obj in Resources.FindObjectsOfTypeAll(typeof(UIAtlas)))
		{
			if (obj.name == atlasName) return (UIAtlas)obj;
		}
		return null;
	}

    public void Set(RankRewardInfo rewardInfo) 
    {
        if (!initialized) InitObjs();

        // The weibo name is used whenever it is non-null, even if it is empty; otherwise the user
        // name is shown.
        if (LoginUtils.Instance.CurrentUserInfo.weiboName == null)
        {
            textNick.text = LoginUtils.Instance.CurrentUserInfo.userName;
        }
        else
        {
            textNick.text = LoginUtils.Instance.CurrentUserInfo.weiboName;
        }
        textScore.text = rewardInfo.userScore.ToString();
        textRank.text = rewardInfo.userRank.ToString();
        textRank2.text = string.Format("第{0}名！", rewardInfo.userRank.ToString());

        // The reward code is type_id; for example, "I_12" selects item 12. int.Parse throws unless
        // the second part is a number, so every code needs a numeric id, even coin or diamond
        // codes that don't use it.
        string[] itemList = rewardInfo.rewardItemCode.Split('_');
        int itemID = int.Parse(itemList[1]);
        // The atlas is reset before the branches, so the CH case is the only one that changes it.
        imgRewardItem.atlas = itemAtlas;
		// Unknown types leave the label and sprite from the previous Set.
		if(itemList[0] == "C")
		{
			textItem.text = string.Format( "{0} x{1}", "金币",  rewardInfo.rewardAmount.ToString());
			imgRewardItem.spriteName = "item_coin";
		}
		else if(itemList[0] == "D")
		{
			textItem.text = string.Format( "{0} x{1}", "钻石", rewardInfo.rewardAmount.ToString());
			imgRewardItem.spriteName = "item_dia";
		}
		else if(itemList[0] == "E")
		{
			textItem.text = string.Format( "{0} x{1}", "饼干", rewardInfo.rewardAmount.ToString());
			imgRewardItem.spriteName = "item_energy";
		}
		else if(itemList[0] == "I")
		{
			ItemModel info = ItemManager.S.Get(itemID);
			textItem.text = string.Format( "{0} x{1}", info.name, rewardInfo.rewardAmount.ToString());
			imgRewardItem.spriteName = info.icon;
		}
		else if(itemList[0] == "CH")
		{
			CharacterModel  info = GlobalFunctions.GetCharInfo((PlayerCharacter)itemID);
			textItem.text = string.Format( "{0} x{1}", info.player_name, rewardInfo.rewardAmount.ToString());
			// Switches the sprite's atlas before the sprite name so the character icon
			// resolves there.
			UIAtlas charAtlas = FindAtlas("UI_CHRS");
			if (charAtlas != null) imgRewardItem.atlas = charAtlas;
			imgRewardItem.spriteName = info.ui_name;
		}

        Vector3 rankPos = textRank.transform.localPosition;
        // The rank text shrinks as its digit count grows: 1–2 digits use scale 70, 3 digits 60, 4
        // digits 45×50, up to 6 digits at 30×40. Seven or more digits keep the current scale and
        // position, and x never changes.
        switch (textRank.text.Length)
        {
            case 1:
            case 2:
                textRank.transform.localScale = new Vector3(70f, 70f, 1.0f);
                textRank.transform.localPosition = new Vector3(rankPos.x, -26.0f, rankPos.z);
                break;
            case 3:
                textRank.transform.localScale = new Vector3(60f, 60f, 1.0f);
                textRank.transform.localPosition = new Vector3(rankPos.x, -24.0f, rankPos.z);
                break;
            case 4:
                textRank.transform.localScale = new Vector3(45f, 50f, 1.0f);
                textRank.transform.localPosition = new Vector3(rankPos.x, -24.0f, rankPos.z);
                break;
            case 5:
                textRank.transform.localScale = new Vector3(35f, 40f, 1.0f);
                textRank.transform.localPosition = new Vector3(rankPos.x, -19.0f, rankPos.z);
                break;
            case 6:
                textRank.transform.localScale = new Vector3(30f, 40f, 1.0f);
                textRank.transform.localPosition = new Vector3(rankPos.x, -17.0f, rankPos.z);
                break;
            default:
                break;
        }  
		
		//获得头像
		string headURL = LoginUtils.Instance.CurrentUserInfo.weiboProfileUrl;
		// With no profile URL, the HTTP view is disabled and the default sprite is shown;
		// otherwise the URL is assigned and the default is hidden. Neither branch re-enables the
		// widget the other one disabled.
		if(headURL == null  || headURL.Length == 0)
		{
			imgPlayerPortait.enabled = false;
			imgPlayerPortrait_default.spriteName = "portait_default";
		}
		else
		{
			imgPlayerPortait.url = LoginUtils.Instance.CurrentUserInfo.weiboProfileUrl;
			imgPlayerPortrait_default.enabled = false;
		}

        //设置第1、 2、 3奖励标记
        imgMedal.enabled = rewardInfo.userRank < 4;
        switch (rewardInfo.userRank)
        {
            case 1:
                imgMedal.spriteName = "gold_medal";
                break;
            case 2:
                imgMedal.spriteName = "silver_medal";
                break;
            case 3:
                imgMedal.spriteName = "bron_medal";
                break;
            default:
                break;
        }
    }
}
