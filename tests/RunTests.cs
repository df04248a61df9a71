// J11 the run, J13 revive and relay, J14 missions and results, J15 run rewards, J16 score upload.
// The run scene ("Main") and its panels are built here with the scripts and widgets their code
// touches; the physics engine's part (the runner moving, landing and touching stage objects) is
// played between frames.
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

public class RunTests : GameTest
{
	StringWriter log = new StringWriter();
	TextWriter stdout = Console.Out;

	public RunTests()
	{
		Console.SetOut(log);
	}

	public override void Dispose()
	{
		Console.SetOut(stdout);
		File.AppendAllText("/tmp/jobs10/all.log", "=== TEST\n" + log.ToString());
		base.Dispose();
	}

	[Fact]
	public void EndlessRunStartsTheDeckRunnerStreamsTheMapAndSpendsAStartItem()
	{
		UserData ud = Launch();
		ud.AddItemCnt(503, 2);
		StartRun(GameMode.EndlessMode, 101, PlayerCharacter.CHR_DEFAULT);
		Play(10f);

		GameMainFSM main = GlobalObjects.GameMain;
		Assert.Equal("Shinchan", main.playChrObj.name);
		Assert.Equal(PlayerCharacter.CHR_DEFAULT, main.playChrObj.GetComponent<ChrInfo>().chr_code);
		Assert.Equal(PlayCharacterFSM.PlayState.Run, main.playFSM.state);
		Assert.True(GamePlay.stage_buff.buff_barrier);
		// The stage went on from the opening sections to the map's first group; its coins were picked up.
		Assert.Equal("group00-01", GlobalObjects.GameStage.mLevel);
		Assert.True(RunningRecorder.S.GetCoins() >= 8);
		Assert.True(RunningRecorder.S.GetBasicScore() >= 5 * RunningRecorder.S.GetCoins());
		// Each frame adds the run speed to the distance (48 units a metre).
		int dist = RunningRecorder.S.GetDisplayDist();
		Play(2f);
		Assert.InRange(RunningRecorder.S.GetDisplayDist() - dist, (int)GamePlay.run_speed * 120 / 48 - 1, (int)GamePlay.run_speed * 120 / 48 + 1);
		Assert.Equal(RunningRecorder.S.GetDisplayDist().ToString(), GameObject.Find("TEXT_Distance").GetComponent<UILabel>().text);

		ud = Relaunch();
		Assert.Equal(1, ud.playerItems[503].count);
	}

	[Fact]
	public void PickupsChangeScoreCoinsFeverAndBuffsThatEndOnTime()
	{
		Launch();
		StartRun(GameMode.EndlessMode, 101, PlayerCharacter.CHR_DEFAULT);
		Play(2f);
		int score = RunningRecorder.S.GetBasicScore();
		int coins = RunningRecorder.S.GetCoins();

		Pickup(StageObjectType.COIN5);
		Pickup(StageObjectType.SCORE10_1);
		Assert.Equal(coins + 1, RunningRecorder.S.GetCoins());
		Assert.Equal(score + 5 + 10, RunningRecorder.S.GetBasicScore());
		Assert.Equal(1, RunningRecorder.S.GetStrawberry(PlayerCharacter.PC_TOTAL));

		float magnet = GlobalObjects.GameMain.play_deck.GetFrontChracterData().magnetTime;
		Pickup(StageObjectType.ITEM_MAGNETIC);
		Assert.True(GamePlay.stage_buff.buff_mag);
		Play(magnet - 0.2f);
		Assert.True(GamePlay.stage_buff.buff_mag);
		Play(0.4f);
		Assert.False(GamePlay.stage_buff.buff_mag);

		// A trap takes the barrier instead of the runner.
		Pickup(StageObjectType.ITEM_BARRIER);
		Pickup(StageObjectType.TRAP1);
		Assert.False(GamePlay.stage_buff.buff_barrier);
		Assert.Equal(PlayCharacterFSM.PlayState.Run, GlobalObjects.GameMain.playFSM.state);

		// Every bonus letter starts the fever.
		List<StageObjectType> letters = new List<StageObjectType>(GlobalObjects.GameStage.bonus_letter_status.Keys);
		foreach (StageObjectType letter in letters)
		{
			Assert.False(GlobalObjects.GameMain.isFeverMode());
			Pickup(letter);
		}
		Assert.True(GlobalObjects.GameMain.isFeverMode());
		Assert.Equal(1, RunningRecorder.S.ferver_cnt);
		Assert.Equal(GamePlay.FEVER_GAUGE_MAX, GlobalObjects.GamePlayer.GetFeverPoint());
	}

	// The player has been through the tutorials and starts a run from the menu: the loading scene
	// loads "Main", whose objects the engine builds.
	static void StartRun(GameMode mode, int levelId, params PlayerCharacter[] deck)
	{
		UserData ud = UserData.Instance;
		ud.baseData.tutorialProgress = 1;
		ud.baseData.uiTutorialProgress = 1;
		GameApp.isBase = true;
		GameApp.gameMode = mode;
		GameApp.levelId = levelId;
		GameApp.player_deck.Clear();
		foreach (PlayerCharacter chr in deck)
		{
			GameApp.player_deck.Add(new PlayDeckData(chr));
		}
		GameServer.checkConnection();
		Engine.SceneLoader = name =>
		{
			if (name == "Loading")
			{
				Application.LoadLevel(Loading.next_load_scene);
			}
			else if (name == "Main")
			{
				BuildRun();
			}
		};
		GameApp.LoadScene_Main();
		Engine.Frame();
		Engine.Frame();
		if (mode == GameMode.LevelModel)
		{
			// The mission preview holds the run until it is tapped away.
			Engine.Frame();
			Tap(Widget<GameQuestUI>("backBg"));
		}
	}

	static GameObject Widget<T>(string field) where T : Component
	{
		return ((Component)Get(UnityEngine.Object.FindObjectOfType<T>(), field)).gameObject;
	}

	// A stage object of that type, taken as the stage takes one, touched by the runner.
	static StageObject Pickup(StageObjectType type, bool core = false)
	{
		PlayCharacterFSM runner = GlobalObjects.GameMain.playFSM;
		StageObject item = (GamePlay.isTrap(type) ? GameObjPool.S.GetTrapObj(type) : GameObjPool.S.GetStageObj()).GetComponent<StageObject>();
		item.objType = type;
		item.transform.position = runner.transform.position;
		item.collider.enabled = true;
		Engine.Frame();
		Call(item, "OnTriggerEnter", GamePlay.isTrap(type) ? runner.GetCoreCollider() : runner.collider);
		Engine.Frame();
		return item;
	}

	// The run scene ("Main") as the engine loads it: named objects, singletons, then the GameManager.
	static GameObject BuildRun()
	{
		foreach (KeyValuePair<int, CharacterModel> chr in CharacterManager.S.dic)
		{
			PlayerCharacter code = (PlayerCharacter)chr.Key;
			Engine.Prefabs["Items/CHR/" + chr.Value.original] = () => Character(code);
		}
		Panels();
		GameObject cam = new GameObject("Camera_Main");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<GameCamera>();
		new GameObject("StageBackground").AddComponent<StageMiddleBG>();
		new GameObject("CharacterShadow").AddComponent<Shadow>();
		foreach (string name in new string[] { "FadeObject", "FadeMiddleObject" })
		{
			GameObject fade = new GameObject(name);
			fade.AddComponent<MeshRenderer>();
			fade.AddComponent<FadeEffect>();
		}
		new GameObject("BGM").AddComponent<AudioSource>();
		new GameObject("BG_MIDDLE").AddComponent<StageMiddleBG>();
		new GameObject("BG_FAR").AddComponent<StageMiddleBG>();
		GameObject sound = new GameObject("Sound");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<ChrSoundManager>();
		sound.AddComponent<DamageSndManager>();
		sound.AddComponent<JumpSndManager>();
		sound.AddComponent<SoundManager>();
		GameObject hud = Inactive("HUD");
		PlayUIManager ui = hud.AddComponent<PlayUIManager>();
		UISlider slider = Child(hud, "prograss").AddComponent<UISlider>();
		slider.thumb = Child(slider.gameObject, "thumb").transform;
		Set(ui, "prograss_slider", slider);
		Set(ui, "top_score", Child(hud, "top_score"));
		Set(ui, "top_prograss", slider.gameObject);
		Set(ui, "speedSpr", Child(hud, "speed").AddComponent<UISprite>());
		Set(ui, "cdCntLabel", Child(hud, "cdCnt").AddComponent<UILabel>());
		Set(ui, "timerLabel", Child(Child(hud, "timer"), "label").AddComponent<UILabel>());
		SwitchGauge[] gauges = new SwitchGauge[2];
		for (int i = 0; i < 2; i++)
		{
			gauges[i] = Wire(Child(hud, "gauge" + i).AddComponent<SwitchGauge>(), "sp", "graySpr", "bang");
			Set(gauges[i], "gaugeType", (SwitchGauge.GaugeType)i);
		}
		Set(ui, "swithGauges", gauges);
		hud.SetActive(true);
		GameObject fever = Inactive("Fever");
		fever.AddComponent<FeverFireAnimation>().fireSprite = Child(fever, "fire").AddComponent<UISprite>();
		fever.SetActive(true);
		GameObject bonus = Inactive("Bonus");
		bonus.AddComponent<ShowBonus>();
		Child(bonus, "spr").AddComponent<UISprite>();
		Child(bonus, "score").AddComponent<UILabel>();
		bonus.SetActive(true);
		new GameObject("stage_land").AddComponent<tk2dSprite>();
		StageItem(new GameObject("STAGE_OBJECT"));
		foreach (string skin in new string[] { "machi", "space", "fantasy" })
		{
			Engine.Prefabs["Items/SCENE/Skin_" + skin + "_trap"] = () => StageItem(new GameObject("trap"));
		}
		GameObject fx = new GameObject("EFFECT_ANI");
		fx.AddComponent<tk2dSprite>();
		fx.AddComponent<tk2dSpriteAnimator>();
		fx.AddComponent<Effect>();
		new GameObject("UI_Fade").AddComponent<TweenAlpha>();
		new GameObject("TEXT_Distance").AddComponent<UILabel>();
		new GameObject("TEXT_SCORE").AddComponent<UILabel>();
		new GameObject("ActionG").AddComponent<Gravity>();
		new GameObject("PanelManager").AddComponent<PanelManager>();
		GameObject pool = new GameObject("GameObjPool");
		pool.AddComponent<GameObjPool>().groundMat = new PhysicMaterial();
		GameObject gm = Inactive("GameManager");
		gm.AddComponent<GamePlay>();
		gm.AddComponent<GameMainFSM>();
		gm.AddComponent<GamePlayer>();
		gm.AddComponent<Stage>();
		gm.AddComponent<Quest>();
		gm.AddComponent<RunningRecorder>();
		gm.AddComponent<GUI_Controller>();
		gm.SetActive(true);
		return gm;
	}

	// Frames with the physics engine's part the run needs: the runner moves by its velocity, lands
	// on the ground under it and triggers the stage objects it touches.
	static void Play(float seconds)
	{
		HashSet<(StageObject, Collider)> touching = new HashSet<(StageObject, Collider)>();
		for (int i = 0; i < (int)(seconds * 60); i++)
		{
			Engine.Frame();
			PlayCharacterFSM runner = GlobalObjects.GameMain.playFSM;
			if (runner == null)
			{
				continue;
			}
			if (!runner.rigidbody.isKinematic)
			{
				runner.transform.position += new Vector3(runner.rigidbody.velocity.x * Time.deltaTime, 0, 0);
			}
			if (!runner.isLanding)
			{
				// Lands on the ground block under the runner.
				foreach (GameObject block in GameObject.FindGameObjectsWithTag("Block"))
				{
					Bounds b = block.collider.bounds;
					if (block.collider.enabled && b.min.x <= runner.transform.position.x && b.max.x >= runner.transform.position.x && b.max.y <= runner.transform.position.y)
					{
						Call(runner, "OnCollisionEnter", new Collision(block.collider));
						break;
					}
				}
			}
			foreach (StageObject item in GameObject.FindObjectsOfType<StageObject>())
			{
				foreach (Collider body in new Collider[] { runner.collider, runner.GetCoreCollider() })
				{
					bool touch = body != null && item.collider.enabled && item.collider.bounds.Intersects(body.bounds);
					if (touch && touching.Add((item, body)))
					{
						Call(item, "OnTriggerEnter", body);
					}
					else if (!touch)
					{
						touching.Remove((item, body));
					}
				}
			}
		}
	}

	static GameObject Inactive(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	// The template of the stage objects (items, coins, letters; traps) that the stage clones.
	static GameObject StageItem(GameObject go)
	{
		go.AddComponent<MeshRenderer>();
		go.AddComponent<tk2dSprite>();
		tk2dSpriteAnimation clips = new tk2dSpriteAnimation();
		List<string> names = new List<string>(Enum.GetNames(typeof(StageObjectType)));
		names.AddRange(new string[] { "coin_5", "coin_30" });
		foreach (string clip in names)
		{
			clips.clips.Add(new tk2dSpriteAnimationClip { name = clip.ToLower(), wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop, frames = new tk2dSpriteAnimationFrame[1] });
		}
		go.AddComponent<tk2dSpriteAnimator>().Library = clips;
		go.AddComponent<BoxCollider>().isTrigger = true;
		go.AddComponent<StageObject>().objType = StageObjectType.NOTDESTROY;
		return go;
	}

	// The panels the run opens (Resources/Prefabs/<name>), with the widgets their fields hold.
	static void Panels()
	{
		Panel<GameQuestUI>("Game_Quest", "backBg", "questLabels", "starSprs", "rwdSpr", "rwdLbl", "signSpr");
		Panel<GameRecoveryUI>("Game_Recovery", "okBtn", "descLabel", "starSpr", "slider", "diaLabel", "distLabel");
		Panel<GameChrRecoveryUI>("Game_CHR_Recovery", "buyObj", "closeObj", "diaLabel");
		Panel<GameSprintUI>("Game_SPRINT", "selBox1", "selBox2", "slider1", "slider2", "itemSpr1");
		Panel<GameActionUI>("Game_Action");
		Panel<GameAlert>("Popup_Notice", "label", "spr");
		Panel<GameRwdUI>("Game_Lottery", "blackBg", "items");
		Panel<GameLevelRwd>("Panel_GetRwd", "btn_OK", "label", "titleLabel", "iconSpr");
		Panel<GameRankUI>("Game_Rank", "worldObj", "friendObj", "rotateSpr");
		Panel<GamePetRwd>("Game_PetRwd", "tempItem", "shareObj", "certainObj", "group");
		Panel<GameQuasetEndUI>("Game_QuestEnd", "questLabels", "questStateLabels", "questBgs2", "starSprs", "scoreLabel",
			"backObj", "shareObj", "goldLabel", "highLabel", "rightBody", "levelDescLabel", "titleImg", "titleImgBg", "leftBg", "blackBg",
			"rankIcon", "rotateEffSpr", "snd_success", "snd_fail");
	}

	// Registers the prefab of a panel: its script with the widgets of the listed fields.
	static void Panel<T>(string name, params string[] fields) where T : MonoBehaviour
	{
		Engine.Prefabs["Prefabs/" + name] = () =>
		{
			GameObject panel = new GameObject(name);
			panel.AddComponent<UIPanel>();
			return Wire(panel.AddComponent<T>(), fields).gameObject;
		};
	}

	// Sets serialized fields as the inspector holds them: a child object with the widget each needs
	// (three for an array), the widgets' own fields wired too.
	static T Wire<T>(T script, params string[] fields) where T : Component
	{
		foreach (string name in fields)
		{
			FieldInfo f = null;
			for (Type t = script.GetType(); f == null; t = t.BaseType)
			{
				f = t.GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			}
			if (f.FieldType.IsArray)
			{
				Array list = Array.CreateInstance(f.FieldType.GetElementType(), 3);
				for (int i = 0; i < 3; i++)
				{
					list.SetValue(Widget(script.gameObject, name + i, f.FieldType.GetElementType()), i);
				}
				f.SetValue(script, list);
			}
			else
			{
				f.SetValue(script, Widget(script.gameObject, name, f.FieldType));
			}
		}
		return script;
	}

	static readonly Dictionary<Type, string[]> parts = new Dictionary<Type, string[]>
	{
		{ typeof(GameRwdItem), new string[] { "iconSpr", "signSpr", "anim", "countLabel" } },
		{ typeof(GameWorldRank), new string[] { "nameLabel", "scoreLabel", "upCntLabel", "card", "weiboBtn", "backBtn", "descLabel" } },
		{ typeof(GameFriendRank), new string[] { "rankUpLabel", "nameLabel", "scoreLabel", "rankDownLabel", "nameLabel2", "scoreLabel2", "weiboBtn", "backBtn" } },
		{ typeof(PetRwdItem), new string[] { "name", "pic", "sign", "rot" } },
		{ typeof(GameShareBtn), new string[] { "fontSpr", "pointSpr" } },
		{ typeof(Body), new string[] { "anima", "roleSpr" } },
	};

	static object Widget(GameObject parent, string name, Type type)
	{
		GameObject go = Child(parent, name);
		if (type == typeof(GameObject) || type == typeof(Transform))
		{
			return type == typeof(GameObject) ? (object)go : go.transform;
		}
		if (type == typeof(UISpriteAnimation))
		{
			go.AddComponent<UISprite>();
		}
		Component widget = go.AddComponent(type);
		if (name.EndsWith("Bg"))
		{
			go.AddComponent<BoxCollider>();
		}
		string[] inner;
		return parts.TryGetValue(type, out inner) ? Wire(widget, inner) : widget;
	}

	static GameObject Character(PlayerCharacter chr)
	{
		GameObject go = new GameObject("chr");
		go.AddComponent<MeshRenderer>();
		go.AddComponent<tk2dSprite>();
		go.AddComponent<tk2dSpriteAnimator>();
		go.AddComponent<ChrInfo>().chr_code = chr;
		go.AddComponent<Action_ShinChan>();
		go.AddComponent<BuffEffectManager>();
		go.AddComponent<BlinkSprite>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = new Vector3(60, 100, 30);
		return go;
	}
}
