/*
 * Plays one-shot sounds on a single AudioSource. The sound is chosen per character and jump number
 * from CharacterManager's models, with a fixed sound in space mode. Each call loads the clip from
 * Resources by name and replaces whatever the source was playing. Nothing plays while
 * GamePlay.interupt_jump is set.
 */
using UnityEngine;

public class JumpSndManager : MonoBehaviour {
	public static JumpSndManager S = null;
	
	[SerializeField]
	private AudioSource src;
	
	private string currMusicName = string.Empty;
	
	void Awake() {
		S = this;	
	}
	
	// Use this for initialization
	void Start () {
		if(null == src) {
			src = GetComponent<AudioSource>();
		}
	}
	
	void OnDestroy() {
		S = null;	
	}
	
	public void PlaySpaceSnd() {
		if(GamePlay.interupt_jump) 
			return;
		
		if(GamePlay.space_mode) {
			PlaySnd("jump2");
		}
	}
	
	public void Play(PlayerCharacter chr, int jump) {
		if(GamePlay.interupt_jump) 
			return;
		
		if(GamePlay.space_mode) {
			PlaySnd("jump2");
			return;
		}
		
		// Characters missing from the dictionary are skipped silently; only a null model entry is
		// logged. Jump 2 picks snd_jump2, and every other value falls back to snd_jump1.
		if(CharacterManager.S.dic.ContainsKey((int)chr)) {
			CharacterModel mo = CharacterManager.S.dic[(int) chr];
			if(mo != null) {
				switch(jump) {
				case 1: 
					PlaySnd(mo.snd_jump1);
					break;
				case 2:
					PlaySnd(mo.snd_jump2);
					break;
				default:
					PlaySnd(mo.snd_jump1);
					break;
				}
			} else {
				Debug.LogError("sound chr is null");
			}
		}
	}
	
	public void PlaySnd(string snd, bool loop = false, float volumn = 1f, float pitch = 1) {
		// The clip is loaded from Resources under Sounds on every call. Clip, volume, pitch and
		// loop are applied even when sound is disabled; only Play is gated by
		// GameApp.enable_sound.
		AudioClip clip = Resources.Load("Sounds/" + snd) as AudioClip;
		
		if(clip != null) {
			src.clip = clip;
			src.audio.volume = volumn;
			src.audio.pitch = pitch;
			src.loop = loop;
			
			if(GameApp.enable_sound) {
				src.audio.Play();
			}
		} else {
			Debug.LogError("snd " + snd + " is null");
		}
	}
	
	public void StopSnd() {
		currMusicName = string.Empty;
		src.Stop();
	}
	
	public void PauseSnd() {
		src.Pause();
	}
}
