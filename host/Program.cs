// The start: plays the engine's part for the game's scripts. It registers the prefabs (Layouts),
// builds the script objects of each scene the game loads (no art), runs frames and prints the log.
using System;
using UnityEngine;
using static Layouts;

public static class Program
{
	static bool stop;
	static int menuFrames = -1;
	static int runFrames = -1;

	public static int Main(string[] args)
	{
		float limit = args.Length > 0 ? float.Parse(args[0]) : 180f;
		Layouts.Register();
		Engine.SceneLoader = BuildScene;
		Application.LoadLevel("Title");
		int frames = 0;
		while (!stop && frames < limit * 60)
		{
			Engine.Frame();
			frames++;
			// The menu tutorial, due to a player who has not done it, opens with the menu; the host waits for it.
			if (Application.loadedLevelName == "MainMenu" && ++menuFrames >= 120 && (UserData.Instance.baseData.uiTutorialProgress >= 1 || TutorialUI.S != null))
			{
				Console.WriteLine("[Host] the main menu is up" + (TutorialUI.S != null ? ", with the menu tutorial's step " + TutorialUI.tStep + " shown" : ""));
				stop = true;
			}
			// The stand-in simulates no physics: the run is not played here.
			if (Application.loadedLevelName.StartsWith("Main") && Application.loadedLevelName != "MainMenu" && ++runFrames >= 120)
			{
				Console.WriteLine("[Host] the run scene " + Application.loadedLevelName + " is up; the stand-in engine simulates no physics, so the host ends here");
				stop = true;
			}
		}
		if (!stop)
		{
			Console.WriteLine("[Host] time limit reached in scene " + Application.loadedLevelName);
		}
		Engine.Quit();
		return 0;
	}

	// The script objects of a scene, with the inspector values that are not art (the tests build
	// scenes with it too).
	public static void BuildScene(string name)
	{
		Console.WriteLine("[Host] scene " + name);
		switch (name)
		{
			case "Title":
				GameObject title = Inactive("TitleBG");
				TitleBGScript script = title.AddComponent<TitleBGScript>();
				Set(script, "sp_shin", Child(title, "sp_shin").AddComponent<UISprite>());
				Set(script, "sp_rotate", Child(title, "sp_rotate").AddComponent<UISprite>());
				Set(script, "lab_state", Child(title, "lab_state").AddComponent<UILabel>());
				GameObject logo = Child(title, "ShowLogo");
				logo.AddComponent<SpriteRenderer>();
				Set(logo.AddComponent<ShowLogo>(), "tc", logo.AddComponent<TweenColor>());
				title.SetActive(true);
				break;
			case "Loading":
				GameObject root = new GameObject("LoadingUI_ROOT");
				GameObject label = Child(root, "Label");
				label.AddComponent<UILabel>();
				label.AddComponent<Loading>();
				break;
			case "Opening":
				GameObject opening = Inactive("Opening");
				opening.AddComponent<ShowOpening>().scene_script = Resources.Load("Text/opening") as TextAsset;
				Child(opening, "SceneBG").AddComponent<SpriteRenderer>();
				GameObject music = Child(opening, "MusicPlayer");
				music.AddComponent<AudioSource>();
				Music(music);
				opening.SetActive(true);
				break;
			case "MainMenu":
				BuildMainMenu();
				break;
			default:
				Layouts.BuildRun(name);
				break;
		}
	}

	static void BuildMainMenu()
	{
		GameObject ui = Inactive("UI Root");
		ui.AddComponent<UIRoot>();
		ui.AddComponent<PanelManager>();
		TextResManager text = ui.AddComponent<TextResManager>();
		text.csvFile = Resources.Load("Text/textres") as TextAsset;
		Child(ui, "Sound").AddComponent<AudioSource>();
		ui.transform.FindChild("Sound").gameObject.AddComponent<SoundManager>();
		GameObject chrSound = Child(ui, "ChrSound");
		chrSound.AddComponent<AudioSource>();
		chrSound.AddComponent<ChrSoundManager>();
		// The UI camera holds the menu's panels, as in an NGUI scene.
		GameObject cam = Child(ui, "Camera");
		cam.AddComponent<Camera>();
		cam.AddComponent<UICamera>();
		Child(ui, "Sound_Start").AddComponent<AudioSource>();
		GameObject bgm = Child(ui, "MusicPlayer");
		bgm.AddComponent<AudioSource>();
		Music(bgm);

		GameObject top = Child(cam, "Top");
		MainMenuCommon common = top.AddComponent<MainMenuCommon>();
		foreach (string field in new string[] { "timeLabel", "crayonLabel", "diamondLabel", "entranceLabel" })
		{
			Set(common, field, Child(top, field).AddComponent<UILabel>());
		}
		Set(common, "goldLabel", Child(Child(Child(top, "gold"), "bg"), "goldLabel").AddComponent<UILabel>());
		foreach (string field in new string[] { "closeBtn", "BASE", "LEFT_BOTTOM", "RIGHT_BOTTOM", "mailCntObj", "taskTip" })
		{
			Set(common, field, Child(top, field));
		}
		Child((GameObject)Get(common, "mailCntObj"), "Label").AddComponent<UILabel>();

		GameObject home = Child(cam, "Base");
		GameBaseUI gameBase = home.AddComponent<GameBaseUI>();
		Set(gameBase, "BtnLevel", Child(home, "BtnLevel"));
		Set(gameBase, "BtnEndless", Child(home, "BtnEndless"));
		Set(gameBase, "ani", Child(home, "ani").AddComponent<tk2dSpriteAnimator>());
		Set(gameBase, "base_ani", Child(home, "base_ani").AddComponent<tk2dSpriteAnimator>());
		Set(gameBase, "lockObj", Child(home, "lockObj"));
		GameObject lockEff = Child(home, "lockEff");
		lockEff.SetActive(false);
		Set(gameBase, "lockAni", Child(lockEff, "lockAni").AddComponent<UISpriteAnimation>());
		// The stage characters the home screen copies its animation from, found by their org name.
		foreach (CharacterModel chr in CharacterManager.S.dic.Values)
		{
			if (ui.transform.FindChild(chr.org) == null)
			{
				Child(ui, chr.org).AddComponent<tk2dSpriteAnimator>();
			}
		}
		Child(ui, "UITutor").AddComponent<UITutor>();
		// The buttons of the top bar and the home screen, named after what they open.
		foreach (UIBtnClick.BtnType type in new UIBtnClick.BtnType[] { UIBtnClick.BtnType.Btn_Coin, UIBtnClick.BtnType.Btn_Crayon, UIBtnClick.BtnType.Btn_Entrance, UIBtnClick.BtnType.Btn_Diamond, UIBtnClick.BtnType.Btn_Setting })
		{
			Button(top, type);
		}
		foreach (UIBtnClick.BtnType type in new UIBtnClick.BtnType[] { UIBtnClick.BtnType.Btn_Mail, UIBtnClick.BtnType.Btn_Task, UIBtnClick.BtnType.Btn_Active, UIBtnClick.BtnType.Btn_Message, UIBtnClick.BtnType.Btn_SuperGift, UIBtnClick.BtnType.Btn_NewGift, UIBtnClick.BtnType.Btn_vip, UIBtnClick.BtnType.Btn_discount, UIBtnClick.BtnType.Btn_pet })
		{
			Button(home, type);
		}
		foreach (PetFSM.PetType type in new PetFSM.PetType[] { PetFSM.PetType.RUN, PetFSM.PetType.FLY })
		{
			GameObject pet = Child(home, "PetItem_" + type);
			Child(pet, "pet").AddComponent<UISprite>().gameObject.AddComponent<TweenPosition>();
			pet.AddComponent<BoxCollider>();
			pet.AddComponent<PetItem>().pettype = type;
		}
		Child(home, "TestAddDia").AddComponent<TestAddDia>();
		GameObject limit = Child(home, "LimitTimePay_android");
		Fill(limit.AddComponent<LimitTimePayUI>());
		((GameObject)Get(limit.GetComponent<LimitTimePayUI>(), "timeLabel")).AddComponent<UILabel>();
		GameObject banner = Child(home, "Banner");
		banner.AddComponent<BoxCollider>();
		Fill(banner.AddComponent<BannerItemUI>());
		ui.SetActive(true);
	}

	// Outside the run the scene's music plays for every skin (an empty stage list).
	static void Music(GameObject go)
	{
		go.AddComponent<MusicPlayer>().stage_ids = new int[0];
	}
}
