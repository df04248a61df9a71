/*
 * Plays stage sounds through a single AudioSource with clips loaded from Resources under
 * Sounds/Stage, so each new sound replaces the one playing. The string overload loads its clip by
 * name on every call. The object-type overload looks up the sound name in StageitemManager and
 * reloads only when that name differs from the last one, which StopSnd clears.
 */
using UnityEngine;

public class SoundManager : MonoBehaviour {
    [SerializeField]
    private AudioSource src;
    private string currMusicName = string.Empty;

    public static SoundManager S = null;

    void Awake() {
        S = this;
    }

    void Start () {
        if(src == null) {
            src = GetComponent<AudioSource>();   
        }
    }

    void OnDestroy() {
        S = null;
    }

    [ContextMenu("test snd")]
    void LoadSnd() {
        PlaySnd(StageObjectType.SCORE10_1);
    }

    public void PlaySnd(string snd, bool loop = false, float volumn = 1.0f, float pitch = 1) {
        if(GameApp.enable_sound) {
            AudioClip sound_eff = Resources.Load("Sounds/Stage/" + snd) as AudioClip;
            src.clip = sound_eff;
            src.volume = volumn;
            src.pitch = pitch;
            src.loop = loop;
            if(GameApp.enable_sound) {
                src.Play();
            }
        }
    }

    public void PlaySnd(StageObjectType objType, bool loop = false, float volumn = 1.0f, float pitch = 1) {
        // Object types with no dictionary entry play nothing.
        if(StageitemManager.S.dic.ContainsKey((int)objType)) {
            string snd = StageitemManager.S.dic[(int)objType].snd;
            // When the name matches the last one, the loaded clip is reused and the new volume and
            // pitch are not applied; only loop and Play take effect.
            if(string.IsNullOrEmpty(currMusicName) || !snd.Equals(currMusicName)) {
                currMusicName = snd;
                AudioClip sound_eff = Resources.Load("Sounds/Stage/" + snd) as AudioClip;
                src.clip = sound_eff;
                src.volume = volumn;
                src.pitch = pitch;
            }

            src.loop = loop;
            if(GameApp.enable_sound) {
                src.Play();
            }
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
