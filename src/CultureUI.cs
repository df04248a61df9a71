/*
 * Character-upgrade panel: it shows one character's level bonuses, skill stars and upgrade prices,
 * and sells level-ups, skill-ups and a one-step max level. Refresh(chr) is the entry point and
 * reloads the whole panel after each purchase. Coin purchases are applied on the spot. Diamond and
 * max purchases go through payment calls whose callbacks apply the change only when para is 0,
 * then call Refresh again.
 */
using UnityEngine;

public class CultureUI : MonoBehaviour {

	[SerializeField]
	private GameObject closeObj;
	[SerializeField]
	private GameObject	maxLvObj;
	[SerializeField]
	private UILabel maxIosLabel;
	[SerializeField]
	private UISprite maxPointSpr;
	[SerializeField]
	private UILabel attTitleLabel;
	[SerializeField]
	private UILabel[] attLabel;
	[SerializeField]
	private UISlider[] attSlider;
	[SerializeField]
	private GameObject attLvUpBtn;
	[SerializeField]
	private UILabel goldLabel1;
	[SerializeField]
	private UILabel scoreLabel;
	[SerializeField]
	private UILabel goldLabel2;
	[SerializeField]
	private UILabel scoreLabel2;
	[SerializeField]
	private UILabel changeLabel;
	[SerializeField]
	private UISprite moneySpr;
	[SerializeField]
	private UISprite lvupPointSpr;
	[SerializeField]
	private UILabel moneyLabel;
	[SerializeField]
	private UISpriteAnimation lvupEff;
	[SerializeField]
	private UISprite titleSpr;
	[SerializeField]
	private UILabel skillTimeLabel;
	[SerializeField]
	private UISprite[] skillStars;
	[SerializeField]
	private UILabel skillName;
	[SerializeField]
	private UISprite skillIcon;
	[SerializeField]
	private GameObject skillLvUpObj;
	[SerializeField]
	private UISprite skillLvUpSpr;
	[SerializeField]
	private UILabel skillLvUpLabel;
	[SerializeField]
	private Body body;
	[SerializeField]
	private UISprite skillPointSpr;
	
	private PlayerCharacter chr = PlayerCharacter.CHR_DEFAULT;
	/// <summary>
	/// Cost in the form prefix_amount: prefix C is paid in coins and anything else in diamonds.
	/// RefreshAtt replaces it with the current level's consume value.
	/// </summary>
	private string attCost = "C_100";

	/// <summary>
	/// Current skill level, loaded by RefreshSkill and used as the key into AddskillManager when
	/// buying the next skill step.
	/// </summary>
	private int skillLv = 1;

	void Start(){
		OnStart ();
		// After the panel closes, every active ChrCard in the scene refreshes so card lists show
		// the new levels.
		UIEventListener.Get (closeObj).onClick += (GameObject go) => {
			PanelManager.S.Remove(PanelID.PANEL_LEVEL_CULTURE);
			ChrCard[] cards = FindObjectsOfType<ChrCard>();
			foreach( ChrCard card in cards ){
				card.Refresh();
			}
		};
		UIEventListener.Get (maxLvObj).onClick += (GameObject go) => {
			OnMaxClick();
		};
		UIEventListener.Get (attLvUpBtn).onClick += (GameObject go) => {
			// Refreshes the affordability markers first, using the cost left by the last Refresh.
			// A failed parse below leaves num at 0.
			RefreshPoint();
			UserData userData = UserData.Instance;
			string[] ss = attCost.Split('_');
			int num = 0;
			int.TryParse( ss[1],out num );
			if( userData.FindCharacter( chr ).characterLevel >= CharacterManager.S.dic[(int)chr].max_level ){
				GameAlert.Show("已经是最大等级");
				return;
			}
			if( ss[0] == "C" ){
				if( userData.baseData.coinNum < num ){
					GameAlert.Show("金币不足");
					PanelManager.S.Load( PanelID.POPUP_STORE_COIN , StoreType.INSUFF_COIN );
					return;
				}
				userData.baseData.coinNum-=num;
				userData.RefreshBase();
				if( userData.FindCharacter( chr ) != null ){
					CharacterData data = userData.FindCharacter(chr);
					// The += raises characterLevel itself and then passes the new value to SetLv.
					data.SetLv( data.characterLevel += 1 );
					userData.baseData.AddActivePara( ActivePara.LVUP );
					SoundManager.S.PlaySnd("upgrade");
					PlayLvupEff();
					userData.RefreshChrInfo(chr);
					// coinNum + num rebuilds the balance from before the deduction for the log
					// entry.
					PLog.Write(LogType.OTHER, PLog.LvUpChar(userData.baseData.coinNum + num, num, chr, true));
					//-------Task [Task20]--------
					if(TaskMgr.S.taskModel.type == TaskType.CHR_LVUP && TaskMgr.S.IsTaskDone()){
						// Opened only when the current task is a character level-up and this
						// purchase completed it.
						GameObject rewGO = PanelManager.S.Load(PanelID.PANEL_TASK_RWD, PopDepth.POPUP) as GameObject;
						TaskRwdUI rewUI = rewGO.GetComponent<TaskRwdUI>();
						rewUI.Refresh();
					}
				}
				Refresh( chr );
			}else{
				// Diamond costs go through PayDiamond, and the level change waits for OnLvPayCall.
				GlobalFunctions.PayDiamond(num, OnLvPayCall, null );
			}
		};
	}

	/// <summary>
	/// Also used as the confirm handler for the skill prompt when the character is below the level
	/// that a skill step needs.
	/// </summary>
	private void OnMaxClick(){
		UserData userData = UserData.Instance;
		if( userData.FindCharacter( chr ).characterLevel >= CharacterManager.S.dic[(int)chr].max_level ){
			GameAlert.Show("已经是最大等级");
			return;
		}
		int curMax = CharacterManager.S.dic [(int)chr].max_level;
		int reqPrice = 0;
		int code = 0;
		string itemname = string.Empty;
		// Price and product code come from the character's max level: 60 costs 10, 80 costs 20,
		// and 100 or 120 cost 30. Any other max level leaves both at 0 and the item name empty.
		if (curMax == 60) {
			reqPrice = 10;
			code = 3346;
			itemname = "一键满级（60级）";
		} else if (curMax == 80) {
			reqPrice = 20;
			code = 3347;
			itemname = "一键满级（80级）";
		} else if( curMax == 100 || curMax == 120 ){
			reqPrice = 30;
			code = 3348;
			itemname = "一键满级（100级）";
		}
		GlobalFunctions.DKPay (reqPrice,code, itemname, 0);
	}

	/// <summary>
	/// Payment callback for the max-level purchase, where para 0 means paid. Both the level and the
	/// skill level jump to the character's max_level.
	/// </summary>
	public void OnMaxPayCall(int para,object pa){
		if (para == 0) {
			UserData userData = UserData.Instance;
			if( userData.FindCharacter( chr ) != null ){
				CharacterData data = userData.FindCharacter(chr);
				int max = CharacterManager.S.dic[(int)chr].max_level;
				data.SetLv( max );
				data.skillLevel = max;
				userData.RefreshChrInfo(chr);
				userData.baseData.AddActivePara( ActivePara.LVUP );
				PlayLvupEff();
				//-------Task [Task21]--------
				if(TaskMgr.S.taskModel.type == TaskType.CHR_LVUP && TaskMgr.S.IsTaskDone()){
					GameObject rewGO = PanelManager.S.Load(PanelID.PANEL_TASK_RWD, PopDepth.POPUP) as GameObject;
					TaskRwdUI rewUI = rewGO.GetComponent<TaskRwdUI>();
					rewUI.Refresh();
				}
			}
			Refresh( chr );
		}
	}

	/// <summary>
	/// Diamond level-up callback: it raises characterLevel directly and logs sumDiamondNum plus the
	/// parsed cost.
	/// </summary>
	private void OnLvPayCall(int para, object pa){
		if (para == 0) {
			UserData userData = UserData.Instance;
			string[] ss = attCost.Split('_');
			int num = 0;
			int.TryParse( ss[1],out num );
			userData.FindCharacter( chr ).characterLevel++;
			userData.baseData.AddActivePara( ActivePara.LVUP );
			SoundManager.S.PlaySnd("upgrade");
			userData.RefreshChrInfo(chr);
			Refresh( chr );
			PlayLvupEff();
			PLog.Write(LogType.OTHER, PLog.LvUpChar(userData.baseData.sumDiamondNum + num, num, chr, false));
			//-------Task [Task22]--------
			if(TaskMgr.S.taskModel.type == TaskType.CHR_LVUP && TaskMgr.S.IsTaskDone()){
				GameObject rewGO = PanelManager.S.Load(PanelID.PANEL_TASK_RWD, PopDepth.POPUP) as GameObject;
				TaskRwdUI rewUI = rewGO.GetComponent<TaskRwdUI>();
				rewUI.Refresh();
			}
		}
	}

	/// <summary>
	/// lvupPointSpr shows when the level cost is affordable in its currency and the character is
	/// below max. maxPointSpr compares diamonds with the character's max_diamond, not with the
	/// tiered price used in OnMaxClick.
	/// </summary>
	public void RefreshPoint(){
		UserData userData = UserData.Instance;
		bool max = (userData.FindCharacter( chr ).characterLevel >= CharacterManager.S.dic[(int)chr].max_level );
		//check for lv
		string[] ss = attCost.Split('_');
		int num = 0;
		int.TryParse( ss[1],out num );
		if( ss[0] == "C" ){
			lvupPointSpr.enabled = userData.baseData.coinNum >= num && !max;
		}else{
			lvupPointSpr.enabled = userData.baseData.sumDiamondNum >= num && !max;
		}
		//check for max
		int reqPrice = CharacterManager.S.dic [(int)chr].max_diamond;
		maxPointSpr.enabled = userData.baseData.sumDiamondNum >= reqPrice;
	}

	/// <summary>
	/// The sprite is visible only while the one-shot animation plays. Assigning playComeEnd
	/// replaces any earlier end callback.
	/// </summary>
	private void PlayLvupEff(){
		UISprite spr = lvupEff.GetComponent<UISprite> ();
		spr.enabled = true;
		lvupEff.PlaySingle ();
		lvupEff.playComeEnd = () => {
			spr.enabled = false;
		};
	}

	public void Refresh( PlayerCharacter _chr ){
		// chr is stored first because every helper below reads the field rather than a parameter.
		chr = _chr;
		CharacterModel model = GlobalFunctions.GetCharInfo (chr);
		titleSpr.spriteName = model.label_name;
		titleSpr.MakePixelPerfect ();
		body.Refresh (chr);
		ChrSoundManager.S.Play (chr, ChrSndType.SND_INTRO);
		//refresh att
		int lv = 1;
		CharacterData data = UserData.Instance.FindCharacter (_chr);
		if (data != null) {
			lv = data.characterLevel;
		}
		// RefreshAtt must run before RefreshPoint, which reads the attCost it sets. RefreshSkill
		// then loads skillLv for the skill-up button.
		RefreshAtt (lv, data.skillLevel);
		//point
		RefreshPoint ();
		//skill data
		RefreshSkill ();
	}
	
	private void RefreshAtt( int lv, int skillLv ){
		// Reaching max level hides both the level-up button and the max button.
		bool max = (lv == CharacterManager.S.dic[(int)chr].max_level);
		attLvUpBtn.SetActive(!max);
		maxLvObj.SetActive(!max);
		attTitleLabel.text = "LV" + lv;
		// The bonus rows read four levels: level 1 (model1), the current level (model2), the next
		// level capped at max (model3) and the max level (model4). At max level, model3 is the
		// same entry as model2.
		AddcharacterModel model1 = (AddcharacterManager.S.dic[1]) as AddcharacterModel;
		AddcharacterModel model2 = (AddcharacterManager.S.dic[lv]) as AddcharacterModel;
		int upLv = Mathf.Min (lv + 1, CharacterManager.S.dic[(int)chr].max_level);
		AddcharacterModel model3 = (AddcharacterManager.S.dic [upLv]) as AddcharacterModel;
		AddcharacterModel model4 = (AddcharacterManager.S.dic [CharacterManager.S.dic [(int)chr].max_level]) as AddcharacterModel;
		if (model2 == null || model3 == null) {
			Debug.LogError("char add character manager is null lv: "+lv);
		}
		// coin and score are divided by 10, so a coin value of 25 shows as +2.5%.
		goldLabel1.text =  "金币  +"+model2.coin / 10f  + "%" ;
		goldLabel2.text =  "金币  +"+model3.coin / 10f + "%" ;
		scoreLabel.text =  "得分  +"+model2.score / 10f  + "%" ;
		scoreLabel2.text = "得分  +"+model3.score / 10f  + "%" ;
		attLabel [0].text = "超人时间    " + model2.superman + "s";
		// Each slider places the current value between its level-1 and max-level values: superman
		// 5 at level 1, 15 at max and 10 now gives 0.5.
		attSlider [0].sliderValue = (model2.superman - model1.superman) / (float)(model4.superman - model1.superman);
		attLabel [1].text = "浮梯时间    " + model2.mallet + "s";
		// Mallet uses the reverse difference, so its bar fills as the value falls from the level-1
		// amount toward the max amount: 8 at level 1, 4 at max and 6 now gives 0.5.
		attSlider [1].sliderValue = (model1.mallet - model2.mallet) / (float)(model1.mallet - model4.mallet);
		// The raw cdtime, robot and magnet values are scaled by fixed factors before display.
		attLabel [2].text = "切换时间    " + (model2.cdtime * 0.072f).ToString(".#") + "s";
		attSlider [2].sliderValue = (model2.cdtime - model1.cdtime) / (float)(model4.cdtime - model1.cdtime);
		attLabel [3].text = "机器人时间   " + (model2.robot * 0.33f).ToString(".#") + "s";
		attSlider [3].sliderValue = (model2.robot - model1.robot) / (float)(model4.robot - model1.robot);
		attLabel [4].text = "磁铁时间    " + (model2.magnet * 0.5f).ToString(".#") + "s";
		attSlider [4].sliderValue = (model2.magnet - model1.magnet) / (float)(model4.magnet - model1.magnet);
		// The current level's consume string becomes the price of the next level-up.
		attCost = model2.consume;
		moneySpr.spriteName = attCost.Split ('_') [0] == "C" ? "gold" : "dia";
		moneyLabel.text = attCost.Split ('_') [1];
		moneySpr.MakePixelPerfect ();

		string desc = CharacterManager.S.dic [(int)chr].skill_desc;
		string suffix = "秒";
		// Skill 2 takes a different unit suffix from the default.
		if( CharacterManager.S.dic[(int)chr].skillID == 2 ){
			suffix = "屏";
		}
		float skillMax = CharacterManager.S.dic [(int)chr].skillmax;
		skillTimeLabel.text = desc  + "  " + (GlobalFunctions.GetChrAddSkill(chr, skillLv) * skillMax).ToString("0.0") + suffix;
		// The hint names the first of superman, mallet, robot and magnet that grows at the next
		// level. If none grows, which includes the max-level case, the fallback text is shown.
		if (model3.superman > model2.superman) {
			changeLabel.text = "超人时间 加强";
		} else if (model3.mallet > model2.mallet) {
			changeLabel.text = "浮梯时间 加强";
		} else if (model3.robot > model2.robot) {
			changeLabel.text = "机器人时间 加强";
		} else if (model3.magnet > model2.magnet) {
			changeLabel.text = "磁铁时间 加强";
		}else{
			changeLabel.text = "超人时间 不变";
		}
	}
	

	/// <summary>
	/// Editor context-menu action that logs the character's level and the cached skill level.
	/// </summary>
	[ContextMenu("test Lv")]
	private void TestSkill(){
		UserData userData = UserData.Instance;
		CharacterModel model = CharacterManager.S.dic [(int)chr];
		Debug.LogError ("chr: " + userData.FindCharacter (chr).characterLevel + " skill:" + skillLv);
	}

	private void OnStart(){
		UIEventListener.Get (skillLvUpObj).onClick += (GameObject go) => {
			UserData userData = UserData.Instance;
			CharacterModel model = CharacterManager.S.dic [(int)chr];
			// Each AddskillManager entry holds the character level needed for the next skill step,
			// and that value also becomes the new skill level. For example, skillLv 10 with nextLv
			// 20 needs character level 20 and sets the skill level to 20.
			int nextNeedChrLv = AddskillManager.S.dic [skillLv].nextLv;
			if( userData.FindCharacter(chr).characterLevel >= nextNeedChrLv ){
				string price = AddskillManager.S.dic [skillLv].price;
				string[] ss = price.Split ('_');
				int num = 0;
				int.TryParse (ss [1], out num);
				// Skill prices test for a lowercase c, while level costs test for an uppercase C.
				if (ss [0] == "c") {
					if (userData.baseData.coinNum < num) {
						GameAlert.Show ("金币不足");
						PanelManager.S.Load( PanelID.POPUP_STORE_COIN , StoreType.INSUFF_COIN );
						return;
					}
					userData.baseData.coinNum -= num;
					userData.RefreshBase ();
					if (userData.FindCharacter (chr) != null) {
						CharacterData data = userData.FindCharacter (chr);
						data.skillLevel = AddskillManager.S.dic [skillLv].nextLv;
						userData.RefreshChrInfo (chr);
						Refresh( chr );
					}
				} else {
					GlobalFunctions.PayDiamond(num,OnPaySkillUp,null);
				}
			}else{
				// If the character's level is too low, the player is offered the one-step max
				// purchase instead.
				MessagePopup.PopupMessage("需要将人物提升到"+AddskillManager.S.dic [skillLv].nextLv
				                          + "级！！是否一键将技能和属性满级？",true,OnMaxClick,null);
			}
		};
	}
	
	private void OnPaySkillUp(int para,object pa){
		UserData userData = UserData.Instance;
		// Only para 0 means paid, as in the other pay handlers.
		if (para == 0 && userData.FindCharacter (chr) != null) {
			CharacterData data = userData.FindCharacter (chr);
			data.skillLevel = AddskillManager.S.dic [skillLv].nextLv;
			userData.RefreshChrInfo (chr);
			Refresh( chr );
		}
	}

	/// <summary>
	/// Loads skillLv, the star count and the skill price. The skill-up button hides once skillLv
	/// reaches the model's max_level.
	/// </summary>
	public void RefreshSkill( ){
		CharacterModel model = CharacterManager.S.dic [(int)chr];
		if (model == null) {
			Debug.LogError ("chr is null " + chr);
		}
		skillIcon.spriteName = model.skill_icon;
		skillIcon.MakePixelPerfect ();
		skillName.text = model.skill_name;
		skillLv = UserData.Instance.FindCharacter (chr).skillLevel;
		int star = AddskillManager.S.dic [skillLv].star;
		for (int i = 0; i < skillStars.Length; i++) {
			// Star i lights when i < star, so a star count of 3 lights indices 0 to 2.
			skillStars[i].enabled = (i < star);
		}
		skillLvUpObj.SetActive( skillLv < model.max_level );
		string price = AddskillManager.S.dic [skillLv].price;
		string[] ss = price.Split ('_');
		int num = 0;
		int.TryParse (ss [1], out num);
		skillLvUpSpr.spriteName = ss [0] == "c" ? "gold" : "dia";
		skillLvUpLabel.text = num.ToString ();
		UserData userData = UserData.Instance;
		if (ss [0] == "c") {
			skillPointSpr.enabled = userData.baseData.coinNum >= num;
		} else {
			skillPointSpr.enabled = userData.baseData.sumDiamondNum >= num;
		}
	}

}
