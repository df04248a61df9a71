// The run: its scenes ("Main", the space-boss tutorial's "MainSip") as the engine loads them (named
// objects, singletons, the HUD, the pause and tutorial overlays, then the GameManager) and the
// prefabs the run loads (characters, effects, stage objects, the street boss, its panels), plus
// the menu tutorial's panel.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Layouts
{
	static partial void RegisterRun()
	{
		Parts.Add(typeof(GameRwdItem));
		Parts.Add(typeof(GameWorldRank));
		Parts.Add(typeof(GameFriendRank));
		Parts.Add(typeof(GameShareBtn));
		// The characters, named by Config/character's "original" column (three header lines).
		string[] rows = (Resources.Load("Config/character") as TextAsset).text.Split('\n');
		for (int i = 3; i < rows.Length; i++)
		{
			string[] cols = rows[i].Split(',');
			if (cols.Length > 5)
			{
				PlayerCharacter code = (PlayerCharacter)int.Parse(cols[0]);
				Prefab("Items/CHR/" + cols[5], () => Character(code));
			}
		}
		foreach (string eff in new string[] { "HEART_ANI", "TORNADO_ANI", "FEVER_ANI", "DESTROY_ANI", "Twinkle_ANI" })
		{
			string name = eff;
			Prefab("Items/EFF/" + name, () => Animated(new GameObject(name)));
		}
		foreach (string skin in new string[] { "machi", "space", "fantasy" })
		{
			Prefab("Items/SCENE/Skin_" + skin + "_trap", () => StageItem(new GameObject("trap")));
		}
		Prefab("Items/BOSS/STREET/Boss", () =>
		{
			GameObject boss = Animated(new GameObject("Boss"));
			boss.AddComponent<MeshRenderer>();
			boss.AddComponent<BlinkSprite>();
			boss.AddComponent<StreetBossAI>();
			return boss;
		});
		Prefab("Items/BOSS/STREET/Bird", () =>
		{
			GameObject bird = Animated(new GameObject("Bird"));
			bird.AddComponent<Rigidbody>();
			bird.AddComponent<BoxCollider>().size = new Vector3(60, 60, 30);
			Fill(bird.AddComponent<StreetBirdAI>()).ani = bird.GetComponent<tk2dSpriteAnimator>();
			return bird;
		});
		Prefab("Items/UI/Body", () =>
		{
			GameObject body = new GameObject("Body");
			Fill(body.AddComponent<Body>());
			return body;
		});
		Panel<GameQuestUI>(PanelID.GAME_QUEST);
		Panel<GameRecoveryUI>(PanelID.GAME_RECOVERY);
		Panel<GameChrRecoveryUI>(PanelID.GAME_CHRRECOVERY);
		Panel<GameTeamRecoveryUI>(PanelID.GAME_TEAMRECOVERY);
		Panel<GameSprintUI>(PanelID.GAME_SPRINT);
		Panel<GameRwdUI>(PanelID.GAME_REWARD);
		Panel<GameQuasetEndUI>(PanelID.GAME_QUESTEND);
		Panel<GameRankUI>(PanelID.GAME_RANK);
		Panel<GameLevelRwd>(PanelID.PANEL_GETRWD);
		// The menu tutorial: the pointer under its root, the chat bubble with its faces and text.
		Panel<TutorialUI>(PanelID.PANEL_TUTOR, t =>
		{
			GameObject pointRoot = Child(t.gameObject, "pointRoot");
			Set(t, "pointRoot", pointRoot);
			Set(t, "pointObj", Child(pointRoot, "point"));
			Set(t, "chatRoot", Fill(Child(t.gameObject, "chat").AddComponent<TutorChatUI>()));
		});
	}

	static partial void RunScene(string name)
	{
		if (name != "Main" && name != "MainSip")
		{
			return;
		}
		GameObject cam = new GameObject("Camera_Main");
		cam.tag = "MainCamera";
		cam.AddComponent<Camera>();
		cam.AddComponent<GameCamera>();
		new GameObject("StageBackground").AddComponent<StageMiddleBG>();
		new GameObject("CharacterShadow").AddComponent<Shadow>();
		foreach (string fade in new string[] { "FadeObject", "FadeMiddleObject" })
		{
			GameObject go = new GameObject(fade);
			go.AddComponent<MeshRenderer>();
			go.AddComponent<FadeEffect>();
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
		// The looped sound of the dash (Effect.PlaySound/StopSound find it by name).
		new GameObject("SND_ACTION_MASK").AddComponent<AudioSource>();
		GameObject hud = Inactive("HUD");
		PlayUIManager ui = hud.AddComponent<PlayUIManager>();
		UISlider slider = (UISlider)Widget(hud, "prograss", typeof(UISlider));
		Set(ui, "prograss_slider", slider);
		Set(ui, "top_score", Child(hud, "top_score"));
		Set(ui, "top_prograss", slider.gameObject);
		Set(ui, "speedSpr", Widget<UISprite>(hud, "speed"));
		Set(ui, "cdCntLabel", Widget<UILabel>(hud, "cdCnt"));
		Set(ui, "timerLabel", Widget<UILabel>(Child(hud, "timer"), "label"));
		SwitchGauge[] gauges = new SwitchGauge[2];
		for (int i = 0; i < gauges.Length; i++)
		{
			gauges[i] = Fill(Set(Widget<SwitchGauge>(hud, "gauge" + i), "gaugeType", (SwitchGauge.GaugeType)i));
		}
		Set(ui, "swithGauges", gauges);
		GameObject fever = Inactive("Fever");
		fever.AddComponent<FeverFireAnimation>().fireSprite = Widget<UISprite>(fever, "fire");
		fever.SetActive(true);
		GameObject bonus = Inactive("Bonus");
		bonus.AddComponent<ShowBonus>();
		Widget<UISprite>(bonus, "spr");
		Widget<UILabel>(bonus, "score");
		bonus.SetActive(true);
		new GameObject("stage_land").AddComponent<tk2dSprite>();
		StageItem(new GameObject("STAGE_OBJECT"));
		Animated(new GameObject("EFFECT_ANI")).AddComponent<Effect>();
		new GameObject("UI_Fade").AddComponent<TweenAlpha>();
		new GameObject("TEXT_Distance").AddComponent<UILabel>();
		new GameObject("TEXT_SCORE").AddComponent<UILabel>();
		// The dash's pull centre stands above the ground (top at 440), below the runner's ceiling.
		GameObject actionG = new GameObject("ActionG");
		actionG.transform.position = new Vector3(0, 650, 0);
		actionG.AddComponent<Gravity>();
		Animated(new GameObject("BuriBuriSan"));
		new GameObject("PanelManager").AddComponent<PanelManager>();
		new GameObject("BossManager").AddComponent<BossManager>();
		GameObject blood = Inactive("BloodUI");
		Fill(blood.AddComponent<BloodUI>());
		blood.SetActive(true);
		// The pause overlay (its buttons, the level's mission rows, the resume countdown).
		GameObject pause = Inactive("PauseMenu");
		Fill(pause.AddComponent<PauseMenu>());
		pause.SetActive(true);
		// The tutorial overlay with its four scripts (it removes itself on other runs).
		GameObject tutor = Inactive("TutorialTexts");
		tutor.AddComponent<UIPanel>();
		TutorialTexts texts = tutor.AddComponent<TutorialTexts>();
		texts.source = Resources.Load("Text/tutorial1") as TextAsset;
		texts.source2 = Resources.Load("Text/tutorial2") as TextAsset;
		texts.source3 = Resources.Load("Text/tutorial3") as TextAsset;
		texts.source4 = Resources.Load("Text/tutorial4") as TextAsset;
		Widget<UILabel>(tutor, "Label");
		Widget<UISprite>(tutor, "Sprite_Face");
		Child(tutor, "Sprite_Root");
		tutor.SetActive(true);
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
		// The HUD starts after the run has built its deck (script execution order).
		hud.SetActive(true);
	}

	static GameObject Animated(GameObject go)
	{
		go.AddComponent<tk2dSprite>();
		go.AddComponent<tk2dSpriteAnimator>();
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

	static readonly Dictionary<PlayerCharacter, Type> skills = new Dictionary<PlayerCharacter, Type>
	{
		{ PlayerCharacter.CHR_DEFAULT, typeof(Action_ShinChan) }, { PlayerCharacter.CHR_Nene, typeof(Action_Nene) },
		{ PlayerCharacter.CHR_Kazama, typeof(Action_Kazama) }, { PlayerCharacter.CHR_Himawari, typeof(Action_Himawari) },
		{ PlayerCharacter.CHR_Bochan, typeof(Action_Bochan) }, { PlayerCharacter.CHR_Masao, typeof(Action_Masao) },
		{ PlayerCharacter.CHR_Shin_Astronaut, typeof(Action_ShinChan_Astronaut) },
	};

	// A character prefab (Items/CHR/<original>): the components CreatePlayerCharacter and the
	// runner's states read, with the character's own skill script.
	static GameObject Character(PlayerCharacter chr)
	{
		GameObject go = new GameObject("chr");
		go.AddComponent<MeshRenderer>();
		go.AddComponent<tk2dSprite>();
		go.AddComponent<tk2dSpriteAnimator>();
		go.AddComponent<ChrInfo>().chr_code = chr;
		go.AddComponent(skills[chr]);
		go.AddComponent<BuffEffectManager>();
		go.AddComponent<BlinkSprite>();
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = new Vector3(60, 58, 30);
		return go;
	}
}
