// The social jobs' prefabs: liveness, tasks, mail and notices, the older message
// panel, the rank prize and player info, exchange codes; and the rank side of the
// endless setup screen (the world and friend lists, their row templates and tabs).
using UnityEngine;

public static partial class Layouts
{
	static partial void RegisterSocial()
	{
		Parts.Add(typeof(UIMailDragItem));
		Parts.Add(typeof(ActiveItem));
		Panel<ActiveUI>(PanelID.PANEL_ACTIVE);
		Panel<TaskUI>(PanelID.PANEL_TASK);
		Panel<TaskRwdUI>(PanelID.PANEL_TASK_RWD);
		// The mail list is a clipped panel; the tab badges show their count in a label.
		Panel<UIMailUI>(PanelID.PANEL_MAIL, u =>
		{
			Set(u, "grid", Widget<UIPanel>(u.gameObject, "grid").gameObject);
			Set(u, "tabs", Tabs(u.gameObject, 3));
			Set(u, "friendCntObj", Widget<UILabel>(Child(u.gameObject, "friendCntObj"), "Label").transform.parent.gameObject);
			Set(u, "sysCntObj", Widget<UILabel>(Child(u.gameObject, "sysCntObj"), "Label").transform.parent.gameObject);
		});
		Panel<NoticeUI>(PanelID.PANEL_NOTICEUI);
		Panel<BaseRwdUI>(PanelID.PANEL_BASIC_RWD);
		Panel<ExchangeCodeUI>(PanelID.PANEL_EXCHANGE_CODE);
		// The older message panel: its row template and the grid found by name, the tabs, close.
		Panel(PanelID.PANEL_MESSAGE, p =>
		{
			GameObject item = Child(p, "Item_Template");
			item.AddComponent<MessageItem>();
			Labels(item, "Label_Nick", "Label_Score", "Label_Rank");
			Widget<HttpImageView>(item, "pic");
			Widget<UISprite>(item, "medal");
			Widget<UIGrid>(p, "Grid").gameObject.AddComponent<MessageView>();
			foreach (UITabClick.TabType type in new UITabClick.TabType[] { UITabClick.TabType.Tab_xin, UITabClick.TabType.Tab_message, UITabClick.TabType.Tab_notice })
			{
				Widget<UITabClick>(p, type.ToString()).tabType = type;
			}
			Button(p, UIBtnClick.BtnType.Btn_Message_Close);
		});
		// The rank prize: the view's parts by name, the prize beside it, close.
		Panel(PanelID.PANEL_WORLDRANK_REWARD, p =>
		{
			GameObject view = Child(p, "view");
			view.AddComponent<RankRewardView>();
			Labels(view, "Name", "Score", "Rank");
			Widget<HttpImageView>(view, "Player_portrait");
			Widget<UISprite>(view, "Player_portrait_default");
			Widget<UISprite>(view, "Medal");
			Labels(p, "RankNum", "rewardLabel");
			Widget<UISprite>(p, "rewardItem");
			Button(p, UIBtnClick.BtnType.Btn_WorldReward_Close);
		});
		// A leaderboard row's player: last run, medal counts, portrait and three characters.
		Panel(PanelID.POPUP_PLAYER_INFO, p =>
		{
			p.AddComponent<PlayerInfoView>();
			Labels(p, "Player_Name", "Player_Score", "Player_Distance", "Player_Coin");
			Labels(Child(p, "Node_world"), "gold_amount", "silv_amount", "bron_amount");
			Labels(Child(p, "Node_friend"), "gold_amount", "silv_amount", "bron_amount");
			Widget<HttpImageView>(p, "Player_Portrait");
			Widget<UISprite>(p, "Player_Portrait_default");
			GameObject chars = Child(p, "Node_character");
			for (int i = 1; i <= 3; i++)
			{
				Fill(Widget<Body>(Child(chars, "Char" + i), "Body"));
			}
			Button(p, UIBtnClick.BtnType.Btn_Player_Info_Close);
		});
	}

	/// <summary>The rank side of the endless setup screen (MainMenu.ranksObj): the tabs, the world
	/// list (Panel_RankList) and the friend list, each a row template beside its grid.</summary>
	public static Transform RankSide(GameObject parent)
	{
		GameObject side = Child(parent, "ranksObj");
		Widget<UISprite>(side, "clickedBg");
		Tab(side, "AllTab", PlayerTopViewClick.BtnType.Btn_AllTap);
		Tab(side, "FriendTab", PlayerTopViewClick.BtnType.Btn_FriendTap);
		GameObject world = Widget<UIPanel>(side, "Panel_RankList").gameObject;
		RankRow(world).AddComponent<PlayerRankItem>();
		Widget<UIGrid>(world, "Grid").gameObject.AddComponent<PlayerRankView>();
		GameObject friends = Widget<UIPanel>(side, "Panel_RankList_Friend").gameObject;
		GameObject row = RankRow(friends);
		Labels(row, "TimerLabel");
		Widget<UISprite>(row, "TimerBg");
		Set(row.AddComponent<PlayerFriendRankItem>(), "sendPowerBtn", ImageButton(row, "AddPowerBtn"));
		Tab(Child(friends, "SinaWeibo"), "Btn_WeiboLogin", PlayerTopViewClick.BtnType.Btn_WeiboLogin);
		Tab(friends, "Btn_AddFriend", PlayerTopViewClick.BtnType.Btn_AddFriend);
		Widget<UIGrid>(friends, "Grid").gameObject.AddComponent<PlayerFriendRankView>();
		return side.transform;
	}

	// A leaderboard row template: the parts the row finds by name (the portrait fetches nothing
	// without a texture widget).
	static GameObject RankRow(GameObject list)
	{
		GameObject t = Child(list, "item_template");
		t.AddComponent<BoxCollider>();
		Labels(t, "Name", "Score", "Rank", "char_level");
		Widget<HttpImageView>(t, "Player_portrait");
		foreach (string name in new string[] { "Player_portrait_default", "Character_Portrait", "Medal", "item_bg", "item_bg2", "Bg" })
		{
			Widget<UISprite>(t, name);
		}
		return t;
	}

	// An image button: its collider and background sprite.
	static GameObject ImageButton(GameObject parent, string name)
	{
		GameObject b = Widget<UIImageButton>(parent, name).gameObject;
		b.AddComponent<BoxCollider>();
		Widget<UISprite>(b, "Background");
		return b;
	}

	// An image button that PlayerTopViewClick answers.
	static void Tab(GameObject parent, string name, PlayerTopViewClick.BtnType type)
	{
		ImageButton(parent, name).AddComponent<PlayerTopViewClick>().btnType = type;
	}

	static void Labels(GameObject parent, params string[] names)
	{
		foreach (string name in names)
		{
			Widget<UILabel>(parent, name);
		}
	}
}
