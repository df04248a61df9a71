/*
 * Each frame shows the pause image while the game is paused and the run image otherwise. It writes
 * the sprite name and logs only when the name differs from the wanted one.
 */
using UnityEngine;

public class PauseBtn : IgnoreTimeScale
{
    UISprite sp;
    public string on_run_img = "run";
    public string on_pause_img = "pause";

	// Use this for initialization
	void Start () {
        sp = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
        if (GameApp.isPaused() && !sp.spriteName.Equals(on_pause_img))
        {
            sp.spriteName = on_pause_img;
            GlobalFunctions.Log("change pause.spriteName: " + sp.spriteName);
        }
        else if (!GameApp.isPaused() && !sp.spriteName.Equals(on_run_img))
        {
            sp.spriteName = on_run_img;
            GlobalFunctions.Log("change pause.spriteName: " + sp.spriteName);
        }

	}
}
