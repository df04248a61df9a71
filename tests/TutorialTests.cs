// The opening story, the in-run tutorials, the menu tutorial.
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TutorialTests : GameTest
{
	/// <summary>
	/// Collects the scene names handed to Engine.SceneLoader instead of loading them, so each test
	/// can assert which scenes were requested and in what order.
	/// </summary>
	readonly List<string> loaded = new List<string>();

	public TutorialTests()
	{
		// Scene loads are routed into the list; a test that must really build a scene swaps the
		// loader again.
		Engine.SceneLoader = loaded.Add;
	}

	/// <summary>
	/// Simulated input is static, so a held button or a moved mouse would carry into the next test
	/// unless cleared before the base cleanup runs.
	/// </summary>
	public override void Dispose()
	{
		Input.buttonsDown.Clear();
		Input.mousePosition = Vector3.zero;
		base.Dispose();
	}

	[Fact]
	public void TheOpeningPlaysItsStepsThenLoadsTheTutorialRun()
	{
		Launch();
		ShowOpening opening = Opening(Text("Text/opening"));
		Engine.Frame();
		Transform bg = opening.transform.FindChild("SceneBG");
		Assert.Equal("op1", bg.GetComponent<SpriteRenderer>().sprite.name);

		Engine.Run(1.1f);
		SpriteRenderer pop = Popups(opening)[0];
		Assert.Equal("op2", pop.sprite.name);

		Engine.Run(1.1f);
		Assert.Empty(Popups(opening));
		// The finished opening turns music off and asks for the Loading scene, with Main as the
		// scene Loading goes on to.
		Assert.False(MusicPlayer.enable_play);
		Assert.Equal(new[] { "Loading" }, loaded);
		Assert.Equal("Main", Loading.next_load_scene);
	}

	[Fact]
	public void AStepWithoutDelayWaitsForATapAndAFinishedTutorialGoesToTheMenu()
	{
		// With the first tutorial already done, the end step sends the player to MainMenu instead
		// of Main as in the previous test.
		Launch().baseData.tutorialProgress = 1;
		ShowOpening opening = Opening(new TextAsset("[{\"img\":\"a\",\"delay\":-1},{\"type\":\"pop\",\"img\":\"b\",\"delay\":-1},{\"type\":\"end\"}]"));
		// A delay of -1 makes a step wait for a tap, so five seconds pass without the popup
		// appearing.
		Engine.Run(5);
		Assert.Equal("a", opening.transform.FindChild("SceneBG").GetComponent<SpriteRenderer>().sprite.name);
		Assert.Empty(Popups(opening));

		TapScreen();
		Assert.Equal("b", Popups(opening)[0].sprite.name);
		Engine.Run(5);
		// The popup step waits too: no time-out moves on to the end step.
		Assert.Empty(loaded);

		TapScreen();
		// The extra frame after the tap lets the end step request the load.
		Engine.Frame();
		Assert.Equal(new[] { "Loading" }, loaded);
		Assert.Equal("MainMenu", Loading.next_load_scene);
	}

	[Fact]
	public void TheOpeningEffectsScrollBlinkAndSwing()
	{
		Launch();
		ShowOpening opening = Opening(new TextAsset("[{\"img\":\"a\",\"scroll_up\":5,\"limit_y\":20,\"delay\":-1},"
			+ "{\"type\":\"pop\",\"img\":\"b\",\"x\":10,\"scroll\":1,\"limit_x\":100,\"blink\":0.1,\"rotation\":1,\"delay\":-1}]"));
		// After one frame, scroll_up 5 has moved the backdrop from 0 to 5.
		Engine.Frame();
		Transform bg = opening.transform.FindChild("SceneBG");
		Assert.Equal(5f, bg.localPosition.y, 3);
		Engine.Run(0.2f);
		// The backdrop stops at limit_y and the step then ends by itself.
		Assert.Equal(20f, bg.localPosition.y, 3);
		SpriteRenderer pop = Popups(opening)[0];

		bool shown = pop.enabled, blinked = false;
		float minZ = 0, maxZ = 0;
		// Samples 150 frames, noting whether the popup's enabled flag ever changed (blink) and the
		// range of its z rotation (swing).
		for (int i = 0; i < 150; i++)
		{
			Engine.Frame();
			blinked |= pop.enabled != shown;
			float z = pop.transform.localEulerAngles.z;
			// localEulerAngles reports 0 to 360, so 350 becomes -10 and a swing either side of
			// zero shows up as minZ below 0 and maxZ above 0.
			z = z > 180 ? z - 360 : z;
			minZ = System.Math.Min(minZ, z);
			maxZ = System.Math.Max(maxZ, z);
		}
		// The popup starts at x 10 and scrolls by 1 until it stops at limit_x 100.
		Assert.Equal(new Vector3(100, 0, 0), pop.transform.localPosition);
		Assert.True(blinked);
		Assert.True(maxZ > 9 && minZ < -9);
		Assert.Empty(loaded);
	}

	[Fact]
	public void AnEmptyScriptStopsTheOpeningWithAnError()
	{
		Launch();
		// The exception appears in console output and does not fail the test. Console.Out is
		// redirected to a buffer and restored in finally, so later tests still write to the real
		// console.
		System.IO.StringWriter log = new System.IO.StringWriter();
		System.IO.TextWriter console = System.Console.Out;
		System.Console.SetOut(log);
		try
		{
			Opening(new TextAsset("[]"));
			Engine.Run(3);
			TapScreen();
		}
		finally
		{
			System.Console.SetOut(console);
		}
		Assert.Contains("ArgumentOutOfRangeException", log.ToString());
		Assert.Empty(loaded);
	}

	[Fact]
	public void TheFirstRunTeachesJumpAndSwitchThenSavesAndGoesToTheMenu()
	{
		Launch();
		TutorialTexts tutor = TutorialRun();
		GameObject action = ActionButton();
		// Points at x 100, 200 and 300: the first two carry the jump and switch steps, and the
		// third ends the run.
		Points(100, 200, 300);
		Engine.Frame();
		UIPanel panel = tutor.GetComponent<UIPanel>();
		// Before the runner reaches the first point the overlay is hidden.
		Assert.False(panel.enabled);

		RunTo(150);
		Assert.True(panel.enabled);
		Assert.Equal("Tap to jump", tutor.GetComponentInChildren<UILabel>().text);
		// A time scale of 0 holds the run still while the step waits for its answer.
		Assert.Equal(0f, Time.timeScale);
		// The jump step ignores the action button and closes only on a screen tap; the switch step
		// is the reverse.
		Tap(action);
		Assert.True(panel.enabled);
		TapScreen();
		Assert.False(panel.enabled);
		Assert.Equal(1f, Time.timeScale);

		RunTo(250);
		Assert.Equal("Tap the button to switch", tutor.GetComponentInChildren<UILabel>().text);
		TapScreen();
		Assert.True(panel.enabled);
		Tap(action);
		Assert.False(panel.enabled);
		Assert.Empty(loaded);

		RunTo(350);
		Assert.Equal(new[] { "Loading" }, loaded);
		Assert.Equal("MainMenu", Loading.next_load_scene);
		// Relaunch reloads the saved data, showing the progress was written and not only held in
		// memory.
		Assert.Equal(1, Relaunch().baseData.tutorialProgress);
	}

	// The space-boss tutorial and the first visits of levels 102 and 105 have their own scripts; the
	// space one ends the run (back to the map), the first visits go on running. Otherwise no overlay.
	[Theory]
	[InlineData(true, 101, "Tap to fly in space")]
	[InlineData(false, 102, "Your friend runs with you")]
	[InlineData(false, 105, "Jump on the boss")]
	[InlineData(false, 101, null)]
	public void EachTutorialRunPlaysItsOwnScript(bool spaceTutorial, int level, string first)
	{
		UserData ud = Launch();
		ud.baseData.tutorialProgress = 1;
		GameApp.comeSpaceTutor = spaceTutorial;
		GameApp.levelId = level;
		TutorialTexts tutor = TutorialRun();
		GameObject action = ActionButton();
		Points(100, 200);
		RunTo(150);
		if (first == null)
		{
			// Unity's == treats a destroyed object as null, so this holds when the scene keeps no
			// TutorialTexts for this level.
			Assert.True(tutor == null);
			return;
		}
		Assert.Equal(first, tutor.GetComponentInChildren<UILabel>().text);
		TapScreen();
		Tap(action);
		Assert.False(tutor.GetComponent<UIPanel>().enabled);

		RunTo(250);
		// Only the space tutorial ends the run; the first visits keep running unpaused at normal
		// speed.
		Assert.Equal(spaceTutorial, GamePlay.isGameOver());
		Assert.Equal(spaceTutorial ? new[] { "Loading" } : new string[0], loaded);
		Assert.False(GameApp.isPaused());
		Assert.Equal(1f, Time.timeScale);
		if (spaceTutorial)
		{
			Assert.Equal(MainMenuState.MAP, GameState.S.mainmuenuState);
			Assert.Equal(1, Relaunch().baseData.bossTutorialProgress);
		}
	}

	// The first run and the first visit of level 102 over the map's tutorial points, on the run
	// scene: the player answers each step with the button it names, to the script's last step.
	[Theory]
	[InlineData(0, "Tap to jump", "Tap the button to switch")]
	[InlineData(102, "Your friend runs with you")]
	public void ATutorialRunOverTheMapReachesEveryStepInOrder(int level, params string[] steps)
	{
		// Level 0 selects the first run: progress 0 on level 101. Any other level is played with
		// progress 1 and with isBase set.
		Launch().baseData.tutorialProgress = level == 0 ? 0 : 1;
		GameApp.isBase = level != 0;
		GameApp.levelId = level == 0 ? 101 : level;
		GameApp.player_deck.Add(new PlayDeckData(PlayerCharacter.CHR_DEFAULT));
		GameApp.player_deck.Add(new PlayDeckData(PlayerCharacter.CHR_Nene));
		TutorialTexts tutor = null;
		// Loading Main now builds the real scene and picks up its TutorialTexts, so the whole run
		// plays and not the trimmed one from TutorialRun.
		Engine.SceneLoader = name =>
		{
			loaded.Add(name);
			if (name == "Main")
			{
				Program.BuildScene(name);
				tutor = Object.FindObjectOfType<TutorialTexts>();
			}
		};
		Application.LoadLevel("Main");
		Engine.Frame();
		List<string> shown = new List<string>();
		// At most 600 steps of 0.1 s, about 60 seconds of play, stopping as soon as the tutorial
		// disables itself.
		for (int i = 0; i < 600 && tutor.enabled; i++)
		{
			GameQuestUI quest = Object.FindObjectOfType<GameQuestUI>();
			if (quest != null)
			{
				// A quest popup is closed through its backBg so it cannot block the run.
				Tap(((Component)Get(quest, "backBg")).gameObject);
			}
			RunTests.Play(0.1f);
			foreach (TutorialPoint point in Object.FindObjectsOfType<TutorialPoint>())
			{
				// Each point must stay more than 80 units ahead of the runner; one left behind
				// means its step never showed.
				Assert.True(point.transform.position.x > GlobalObjects.GameMain.playFSM.transform.position.x - 80, "a point passed by");
			}
			// A step is answered only while it waits and is visible, with the button it names:
			// gauge0 for btnAction, a screen tap otherwise.
			if (tutor.wait_enter && tutor.GetComponent<UIPanel>().enabled)
			{
				shown.Add(tutor.GetComponentInChildren<UILabel>().text);
				if (tutor.next.button == TutorialButtonType.btnAction)
				{
					Tap(GameObject.Find("HUD/gauge0"));
				}
				else
				{
					TapScreen();
				}
			}
		}
		Assert.Equal(steps, shown);
		Assert.False(tutor.enabled);
	}

	[Fact]
	public void AStepRowGivesFaceTextHandAndButtonAndAQuotedTextMaySpanLines()
	{
		Launch();
		// The header names the columns and the quoted ch field spans two lines. Row a has x 10, y
		// -20, dir 1, which gives the hand (270+10, -60-20) = (280, -80) turned 180 degrees. Row b
		// with zeros gives (270, -60) at 0.
		TutorialTexts tutor = TutorialRun("key,button,face,ko,ja,ch,x,y,dir\n"
			+ "a,action,face2,ko,ja,\"two\nlines\",10,-20,1\nb,jump,face1,ko,ja,ch,0,0,0\nend,jump,face1,ko,ja,ch,0,0,0");
		GameObject action = ActionButton();
		Points(100, 200);
		RunTo(150);
		Transform hand = tutor.transform.FindChild("Sprite_Root");
		Assert.Equal("face2", tutor.transform.FindChild("Sprite_Face").GetComponent<UISprite>().spriteName);
		Assert.Equal("two\nlines", tutor.GetComponentInChildren<UILabel>().text);
		Assert.Equal(new Vector3(280, -80, -2), hand.localPosition);
		Assert.Equal(180f, hand.localEulerAngles.z, 3);
		// Step a names the action button, so a screen tap leaves it open.
		TapScreen();
		Assert.True(tutor.GetComponent<UIPanel>().enabled);
		Tap(action);

		RunTo(250);
		Assert.Equal("face1", tutor.transform.FindChild("Sprite_Face").GetComponent<UISprite>().spriteName);
		Assert.Equal(new Vector3(270, -60, -2), hand.localPosition);
		Assert.Equal(0f, hand.localEulerAngles.z, 3);
		// Step b names jump, so the action button leaves it open and only the screen tap closes
		// it.
		Tap(action);
		Assert.True(tutor.GetComponent<UIPanel>().enabled);
		TapScreen();
		Assert.False(tutor.GetComponent<UIPanel>().enabled);
	}

	[Fact]
	public void TheMenuTutorialChatsPointsAtAdventureAndPassesTheTapOn()
	{
		UserData ud = Launch();
		int adventure = 0;
		// Counts clicks that reach the Adventure button, to check which taps the overlay passes
		// on.
		UIEventListener.Get(Menu()).onClick += go => adventure++;
		Engine.Frame();
		TutorialUI tutor = TutorialUI.S;
		UILabel chat = ((TutorChatUI)Get(tutor, "chatRoot")).GetComponentInChildren<UILabel>();
		GameObject backBg = ((UISprite)Get(tutor, "backBg")).gameObject;
		Assert.Equal("Welcome! Let us start an adventure.", chat.text);

		Tap(backBg);
		Engine.Frame();
		Assert.Equal("Tap Adventure to choose a level.", chat.text);
		Tap(backBg);
		Assert.True(((GameObject)Get(tutor, "pointObj")).activeSelf);
		Assert.Equal(new Vector3(-200, -100, 0), ((GameObject)Get(tutor, "pointRoot")).transform.localPosition);

		// A tap at (900, 170) is swallowed; the one at (368, 170) over the button reaches its
		// onClick.
		Input.mousePosition = new Vector3(900, 170, 0);
		Tap(backBg);
		Assert.Equal(0, adventure);
		Input.mousePosition = new Vector3(368, 170, 0);
		Tap(backBg);
		Assert.Equal(1, adventure);
		Engine.Run(1.1f);
		Assert.Equal("Pick the first level to play.", chat.text);
		// While the tutorial runs, AddMemoryTaskCnt does not raise taskDoneCnt; after it ends, it
		// does.
		ud.exData.AddMemoryTaskCnt();
		Assert.Equal(0, ud.exData.taskDoneCnt);

		Tap(backBg);
		Engine.Frame();
		Assert.True(TutorialUI.S == null);
		ud.exData.AddMemoryTaskCnt();
		Assert.Equal(1, ud.exData.taskDoneCnt);
		Assert.Equal(1, Relaunch().baseData.uiTutorialProgress);
	}

	// With other table values: the pointer step closes the overlay (interrupt 1) and the last step
	// only moves on (skip 1), so the table runs out.
	[Fact]
	public void AClosedOverlayResumesOnTheNextMenuVisitAndRunningOutOfStepsEndsIt()
	{
		UserData ud = Launch();
		UitutorManager.S.dic[2].interrupt = 1;
		UitutorManager.S.dic[3].skip = 1;
		int adventure = 0;
		UIEventListener.Get(Menu()).onClick += go => adventure++;
		Engine.Frame();
		GameObject backBg = ((UISprite)Get(TutorialUI.S, "backBg")).gameObject;
		Tap(backBg);
		Engine.Frame();
		Tap(backBg);
		Input.mousePosition = new Vector3(368, 170, 0);
		Tap(backBg);
		Engine.Frame();
		Assert.Equal(1, adventure);
		Assert.True(TutorialUI.S == null);
		// Closing the overlay by interrupt saves no progress, so the tutorial comes back.
		Assert.Equal(0, ud.baseData.uiTutorialProgress);

		// Reloading MainMenu rebuilds the menu, and the two frames let the tutorial reopen at the
		// step after the pointer.
		Engine.SceneLoader = name => Menu();
		Application.LoadLevel("MainMenu");
		Engine.Frame();
		Engine.Frame();
		TutorialUI tutor = TutorialUI.S;
		Assert.Equal("Pick the first level to play.", ((TutorChatUI)Get(tutor, "chatRoot")).GetComponentInChildren<UILabel>().text);
		Tap(((UISprite)Get(tutor, "backBg")).gameObject);
		Engine.Frame();
		Assert.True(TutorialUI.S == null);
		Assert.Equal(1, Relaunch().baseData.uiTutorialProgress);
	}

	// ---- helpers

	// The main menu as the host builds it (the Adventure button under the UI camera).
	GameObject Menu()
	{
		Program.BuildScene("MainMenu");
		// The Adventure button sits under the UI camera at this path.
		return GameObject.Find("Camera/Base/BtnLevel");
	}

	// The run scene ("Main", or the space tutorial's "MainSip") as the host builds it, with the run
	// itself kept off: GamePlay links the scene and GameMainFSM's Awake sets the tutorial flags, but
	// no other script of the scene starts (the HUD's switch button, which needs the running deck,
	// still takes a tap). The runner is the character's prefab, its body off; the test moves its core.
	TutorialTexts TutorialRun(string source = null)
	{
		Program.BuildScene(GameApp.comeSpaceTutor ? "MainSip" : "Main");
		foreach (MonoBehaviour script in Object.FindObjectsOfType<MonoBehaviour>())
		{
			script.enabled = script is GamePlay || script is TutorialTexts;
		}
		// The default character's prefab is found by the original name in CharacterManager's
		// table.
		GameObject runner = (GameObject)Object.Instantiate(Resources.Load("Items/CHR/" + CharacterManager.S.dic[(int)PlayerCharacter.CHR_DEFAULT].original));
		// Kept inactive so the prefab's own scripts and body do no work; only its collider moves.
		runner.SetActive(false);
		PlayCharacterFSM chr = runner.AddComponent<PlayCharacterFSM>();
		// RunTo moves this collider, which stands as the runner's position for the tutorial
		// points.
		chr.chrCore = runner.GetComponent<BoxCollider>();
		GlobalObjects.GameMain.playFSM = chr;
		TutorialTexts tutor = Object.FindObjectOfType<TutorialTexts>();
		if (source != null)
		{
			// A custom source replaces the scene's step table before any frame runs.
			tutor.source = new TextAsset(source);
		}
		return tutor;
	}

	static GameObject ActionButton()
	{
		// The SwitchGauge object serves as the action button the steps name.
		return Object.FindObjectOfType<SwitchGauge>().gameObject;
	}

	// Tutorial points on the track, as the stage places them from the map's 9xx cells.
	static void Points(params float[] xs)
	{
		foreach (float x in xs)
		{
			GameObject go = new GameObject("Tutorial");
			go.transform.position = new Vector3(x, 0, 0);
			go.AddComponent<TutorialPoint>();
		}
	}

	static void RunTo(float x)
	{
		// The core is placed directly, with no simulated movement. Two frames then pass before the
		// caller checks the overlay.
		GlobalObjects.GameMain.playFSM.chrCore.transform.position = new Vector3(x, 0, 0);
		Engine.Frame();
		Engine.Frame();
	}

	static void TapScreen()
	{
		// Mouse button 0 counts as down for exactly one frame; clearing it afterwards stops the
		// next frame from seeing a second tap.
		Input.buttonsDown.Add(0);
		Engine.Frame();
		Input.buttonsDown.Clear();
	}

	// The opening scene as the host builds it, with this script.
	ShowOpening Opening(TextAsset script)
	{
		Program.BuildScene("Opening");
		ShowOpening opening = GameObject.Find("Opening").GetComponent<ShowOpening>();
		// Set before any frame runs, so the opening plays this script instead of the scene's own.
		opening.scene_script = script;
		return opening;
	}

	static List<SpriteRenderer> Popups(ShowOpening opening)
	{
		List<SpriteRenderer> list = new List<SpriteRenderer>();
		// Any child with a SpriteRenderer other than the backdrop counts as a popup; with none,
		// the list is empty.
		foreach (Transform child in opening.transform)
		{
			if (child.name != "SceneBG" && child.GetComponent<SpriteRenderer>() != null)
			{
				list.Add(child.GetComponent<SpriteRenderer>());
			}
		}
		return list;
	}
}
