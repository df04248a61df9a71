// J11, J13-J16: the run, revive and relay, missions and results, run rewards, score upload.
using System;
using System.Collections.Generic;
using System.IO;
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
		File.WriteAllText("/tmp/jobs10/last.log", log.ToString());
		base.Dispose();
	}

	[Fact]
	public void Probe()
	{
		AppDomain.CurrentDomain.FirstChanceException += (o, e) => { if (!(e.Exception is System.Net.Http.HttpRequestException) && !(e.Exception is System.Net.Sockets.SocketException)) File.AppendAllText("/tmp/jobs10/fc.log", e.Exception.GetType().Name + ": " + e.Exception.Message + "\n" + string.Join("\n", Array.FindAll(Environment.StackTrace.Split('\n'), l => l.Contains("/work/main/src/"))) + "\n\n"); };
		UserData ud = Launch();
		ud.baseData.tutorialProgress = 1;
		ud.baseData.uiTutorialProgress = 1;
		GameApp.isBase = true;
		GameApp.gameMode = GameMode.EndlessMode;
		GameApp.player_deck.Clear();
		GameApp.player_deck.Add(new PlayDeckData(PlayerCharacter.CHR_DEFAULT));
		BuildRun();
		Play(12f);
		GameMainFSM fsm = GlobalObjects.GameMain;
		Console.Out.Flush();
		File.WriteAllText("/tmp/jobs10/state.txt", "speed " + GamePlay.run_speed + " dist " + RunningRecorder.S.GetDisplayDist() + " score " + RunningRecorder.S.GetTotalScore() + " state " + fsm.playFSM.state + " landing " + fsm.playFSM.isLanding + " pos " + fsm.playChrObj.transform.position + " cam " + GameCamera.S.left + " parts " + GameObject.FindGameObjectsWithTag("Block").Length + " stageparts " + GameObject.FindObjectsOfType<StagePart>().Length + " items " + GameObject.FindGameObjectsWithTag("Item").Length + " so " + GameObject.FindObjectsOfType<StageObject>().Length + " coins " + RunningRecorder.S.GetCoins() + " level " + GlobalObjects.GameStage.mLevel + " pool " + GameObjPool.S.GetObjCnt());
	}

	// The run scene ("Main") as the engine loads it: named objects, singletons, then the GameManager.
	GameObject BuildRun()
	{
		Engine.Prefabs["Items/CHR/CHR_Shinchan"] = () => Character(PlayerCharacter.CHR_DEFAULT);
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
		Set(ui, "swithGauges", new SwitchGauge[0]);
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
						File.AppendAllText("/tmp/jobs10/hit.txt", i + " " + item.objType + " " + body.name + " " + runner.state + " " + body.tag + "\n");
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
		foreach (string clip in Enum.GetNames(typeof(StageObjectType)))
		{
			clips.clips.Add(new tk2dSpriteAnimationClip { name = clip.ToLower(), wrapMode = tk2dSpriteAnimationClip.WrapMode.Loop, frames = new tk2dSpriteAnimationFrame[1] });
		}
		go.AddComponent<tk2dSpriteAnimator>().Library = clips;
		go.AddComponent<BoxCollider>().isTrigger = true;
		go.AddComponent<StageObject>().objType = StageObjectType.NOTDESTROY;
		return go;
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
		go.AddComponent<Rigidbody>();
		go.AddComponent<BoxCollider>().size = new Vector3(60, 100, 30);
		return go;
	}
}
