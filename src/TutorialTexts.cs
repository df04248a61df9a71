/*
 * Runs a scripted tutorial. TutorialStep is one step: key, button kind, face sprite, per-language
 * texts, a hand position and a direction. GetText chooses the text by TextResManager.main_lang. At
 * Start the component destroys itself unless one of four tutorial conditions holds. Otherwise it
 * finds its UI parts and parses the matching CSV asset into tutorial_list, using the same
 * quoted-field rules as the text table. GoNextStep takes the front step and shows it. When the
 * steps run out, it records tutorial progress and either continues play or ends the run. Continue
 * hides the panel and resumes play.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class TutorialStep
{
	public string key;
	public TutorialButtonType button;
	public string face;
	public string text_ko;
	public string text_ja;
	public string text_ch;
	public string text_en;
	public int x;
	public int y;
	public int dir;
	
	public string GetText(){
		switch (TextResManager.main_lang){
		case Language.KO :
			return text_ko;
		case Language.JA :
			return text_ja;
		case Language.CH :
			return text_ch;
		// No parser column writes text_en, so English returns null.
		case Language.EN :
			return text_en;
		}
		return null;
	}
}

public class TutorialTexts : MonoBehaviour 
{
	public TextAsset source;
	public TextAsset source2;
    public TextAsset source3;
    public TextAsset source4;

	public TutorialStep next;

	public static TutorialTexts Instance;

	UILabel text_view;
	UISprite face_img;
	Transform hand_img;
	UIPanel panel;
	
	[HideInInspector]
	public List<TutorialStep> tutorial_list = new List<TutorialStep>();
	
	public bool wait_enter = false;
	
	public int skip_line = 1;
	
	private int step = 0;

	void Start(){

        if (!GlobalObjects.GameMain.tutorial_mode && !GlobalObjects.GameMain.boss_tutorial_mode
            && !GlobalFunctions.FirstToSndLevel() && !GlobalFunctions.FirstToBossLevel())
        {
            Destroy(gameObject);
            return;
        }

		Instance = this;


        panel = GetComponent<UIPanel>();
        // panel must be fetched before Hide, which disables it.
        Hide();
		text_view = GetComponentInChildren<UILabel>();
		face_img = transform.FindChild("Sprite_Face").GetComponent<UISprite>();
		hand_img = transform.FindChild("Sprite_Root");

		Load();
	}


	void Update(){
		// Only jump steps advance on a mouse press; other steps advance only when Continue is
		// called.
		if (next != null && wait_enter && next.button == TutorialButtonType.btnJump && Input.GetMouseButtonDown(0)){
			Continue();
		}
	}

	void Destroy(){
		Instance = null;
	}
	
	private void Load(){
		tutorial_list.Clear();
		string source = this.source.text;
		// The checks run in order, so source4 wins over source3, source3 over source2, and source2
		// over source.
		if (GlobalObjects.GameMain.boss_tutorial_mode){
			source = this.source2.text;
		}
        if (GlobalFunctions.FirstToSndLevel())
        {
            source = this.source3.text;
        }
        if (GlobalFunctions.FirstToBossLevel())
        {
            source = this.source4.text;
        }
		
		string[] lines = source.Split('\n'); 
		string str = string.Empty;
		
		bool multiline_flg = false;
		int text_idx = 0;
		
		int lines_count = 0;
		foreach (string line in lines)
		{
			// The first skip_line lines are headers.
			if (lines_count++ < skip_line) continue;
			
			string[] tokens = line.Split(','); 
			
			// The column index resets per line unless a quoted field is still open.
			if (!multiline_flg) text_idx = 0;
			
			bool line_start = true;
			foreach (string token in tokens)
			{
				string sep = line_start ? "\n" : ",";
				line_start = false;
				if (token.Contains('\"'.ToString())){
					if (multiline_flg) {
						multiline_flg = false;
						str = str + sep + token;
						AddTextRes(str.Substring(1, str.Length - 2), text_idx);
					}
					else if (token.Length > 1 && token.StartsWith("\"") && token.EndsWith("\"")) {
						AddTextRes(token.Substring(1, token.Length - 2), text_idx);
					}
					else {
						str = token;
						multiline_flg = true;
						continue;
					}
				} else {
					
					if (multiline_flg){
						str = str + sep + token;
						continue;
					}
					
					
					AddTextRes(token, text_idx);
				}
				text_idx += 1;
			}
		}
	}

	private void AddTextRes(string text, int col_idx){
		GlobalFunctions.Log("load text " + col_idx + ": " + text);
		TutorialStep st;
		// Column 0 starts a new step. Other columns write into the last step, so a row that starts
		// with any other column before any step exists throws on index -1.
		if (col_idx == 0){
			st = new TutorialStep();
			tutorial_list.Add (st);
		}
		st = tutorial_list[tutorial_list.Count - 1];
		switch (col_idx)
		{
		case 0 :
			st.key = text;
			break;
		case 1 :
			// Any text other than "jump" or "action" leaves the enum at its default.
			if (text.Equals("jump")){
				st.button = TutorialButtonType.btnJump;
			}else if (text.Equals("action")){
				st.button = TutorialButtonType.btnAction;
			}
			break;
		case 2 :
			st.face = text;
			break;
		case 3 :
			st.text_ko = text;
			break;
		case 4 :
			st.text_ja = text;
			break;
		case 5 :
			st.text_ch = text;
			break;
		case 6 :
			// Columns 6 to 8 go through int.Parse and throw on non-numeric text.
			st.x = int.Parse(text);
			break;
		case 7 :
			st.y = int.Parse(text);
			break;
		case 8 :
			st.dir = int.Parse(text);
			break;
		}
	}

	TutorialStep GetNext (){
		// An empty list yields null, which GoNextStep treats as the end.
		if (tutorial_list.Count <= 0 ){
			tutorial_list.Clear();
			return null;
		}
		TutorialStep n = tutorial_list[0];
		tutorial_list.RemoveAt(0);
		
		// step numbers the steps taken, starting at 0.
		PLog.GetTutorInfo(1, step++);
		
		return n;
	}
	
	public void GoNextStep(){
		next = GetNext();
		
		// The end is also reached when the step just taken was the last one, so it is not shown:
		// with three steps, the third call takes step three, leaves the list empty and finishes.
		if (next == null || tutorial_list.Count <= 0){
			
			// Marks the tutorial done and refreshes base data.
			UserData.Instance.baseData.tutorialProgress = 1;
			UserData.Instance.RefreshBase();			
			
			if (GlobalObjects.GameMain.boss_tutorial_mode){
				GameState.S.mainmuenuState = MainMenuState.MAP;
			}

            // After the first-time level transitions play goes on in the same scene (the run is
            // not over); other cases end the run and return to the main menu.
            if (!GlobalFunctions.FirstToBossLevel() && !GlobalFunctions.FirstToSndLevel())
            {
                GamePlay.GameOver();
                GlobalObjects.GameMain.GotoMainMenu();
            }
            else
            {
                GamePlay.Play();
            }
			
			// Disabling the component stops Update from reacting to clicks.
			enabled = false;
			
			
			return ;
		}
		
		ShowMessage ();
	}
	
	private void ShowMessage(){
		
		panel.enabled = true;
		
		
		face_img.spriteName = next.face;
		
		text_view.text = next.GetText();
		
		// The hand is offset from the step's point, e.g. x=100, y=50 gives (370, -10, -2).
		hand_img.transform.localPosition = new Vector3(next.x + 270, next.y - 60, -2);
		// A dir of 0 leaves the hand unrotated; any other value turns it -180 degrees about z.
		hand_img.transform.localEulerAngles = next.dir == 0 ? Vector3.zero : new Vector3(0, 0, -180);
		
		wait_enter = true;
	}

	private void Hide(){
		panel.enabled = false;
	}

	public void Continue(){
		Hide();
		
		// Clearing wait_enter stops Update from calling Continue again until the next step is
		// shown.
		wait_enter = false;
		
		GamePlay.Play();
		
	}
}
