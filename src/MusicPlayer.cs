/*
 * Background music source that destroys itself in Start when its type does not suit the current
 * level, then each frame sets its volume and starts or stops playback. Playback needs the static
 * enable_play flag, the game's music setting and CheckStageIDs, which matches fever mode against
 * play_in_fever_mode and the current skin id against stage_ids.
 */
using UnityEngine;
using System;

public class MusicPlayer : MonoBehaviour {

	public static bool mute = false;

	AudioSource src;

	public enum MusicType { NORMAL , SPACE , FERVER };

	public static bool enable_play = true;

	[SerializeField] public bool play_in_fever_mode = false;
	[SerializeField] MusicType type = MusicType.NORMAL;
    [SerializeField] public int[] stage_ids = { 0, 1, 2, 5 };

	void Start() {
		enable_play = true;
		src = GetComponent<AudioSource>();

		if( GameApp.gameMode == 0 ) {
            if (LevelManager.S.dic[GameApp.levelId].isbonustime != 1 && type == MusicType.FERVER)
            {
				Destroy(this.gameObject);
			}

			// Levels 200 to 299 drop NORMAL sources; all other levels drop SPACE ones.
			if( GameApp.levelId / 100 != 2 ) {
				if( type == MusicType.SPACE ) {
					Destroy(this.gameObject);
				}
			} else {
				if( type == MusicType.NORMAL ) {
					Destroy(this.gameObject);		
				}
			}
		}
	}
	
	void OnDestroy()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	void Update () {
		if( mute || GameApp.isPaused() ) {
			src.volume = 0.1f;
		} else {
			src.volume = 1;
		}
		if( enable_play && GameApp.enable_bgm && CheckStageIDs() ) {
			if( !src.isPlaying ) src.Play();
		} else {
		 	if( src.isPlaying ) src.Stop();
		}
	}

	bool CheckStageIDs() {
		bool isFeverMode = GlobalObjects.GameMain != null && GlobalObjects.GameMain.isFeverMode();

		if( ( !play_in_fever_mode && isFeverMode ) || ( play_in_fever_mode && !isFeverMode ) ) return false;

		// An empty stage_ids list allows any skin.
		if( stage_ids.Length < 1 ) return true;

		int stageid = GamePlay.skin.id;

		foreach( int id in stage_ids ) {
			if( stageid == id ) return true;
		}

		return false;
	}

	public void Play() { src.Play();  enable_play = true; }
	/// <summary>
	/// enable_play is static, so every MusicPlayer stops in its next Update.
	/// </summary>
	public void Stop() { src.Stop(); enable_play = false; }
}
