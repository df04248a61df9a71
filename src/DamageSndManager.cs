/*
 * Single shared damage-sound player. Awake publishes the instance in S and OnDestroy clears it.
 * PlaySnd loads a clip by name from Resources under "Sounds/" and plays it with the given loop,
 * volume and pitch, logging an error when no clip is found.
 */
using UnityEngine;

public class DamageSndManager : MonoBehaviour {
	public static DamageSndManager S=null;

	[SerializeField] private AudioSource src;
	private string currMusicName = string.Empty;

	void Awake () {
		S = this;
	}

	// Use this for initialization
	void Start () {
		// Falls back to the AudioSource on the same object when none was assigned in the
		// inspector.
		if(src==null){
			src = GetComponent<AudioSource>();
		}
	}

	void OnDestroy () {
		S = null;
	}
	
	public void PlaySnd(string snd, bool loop=false, float volumn=1.0f, float pitch=1){
		AudioClip clip = Resources.Load("Sounds/"+snd) as AudioClip;
		if(clip != null){
			src.clip = clip;
			src.audio.volume = volumn;
			src.audio.pitch = pitch;
			src.loop = loop;
			src.audio.Play();
		}else{
			Debug.LogError("snd " + snd +" is null");
		}
	}

	public void StopSnd(){
		currMusicName = string.Empty;
		src.Stop();
	}
	public void PauseSnd(){
		src.Pause();
	}
}
