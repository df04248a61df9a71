/*
 * Plays character sounds using file names from the CharacterManager model. Damage sounds go to
 * DamageSndManager, and every other type plays through this object's single AudioSource, so each
 * new sound replaces the one already playing. S points to the live instance from Awake until
 * OnDestroy.
 */
using UnityEngine;
/// <summary>
/// 全局音乐音效播放管理器
/// </summary>
public enum ChrSndType
{
	SND_INTRO,    // 角色介绍
	SND_ATTACK,   // 角色攻击音效
	SND_DAMAGE,   // 角色受伤
	SND_START,     //角色上场
}

public class ChrSoundManager : IgnoreTimeScale
{
	public static ChrSoundManager S = null;
	
	[SerializeField] AudioSource src;


	// 背景音乐
	string currMusicName = string.Empty;

	
	void Awake()
	{
		S = this;

	}
	
	void Start()
	{

		if (src == null) 
		{
			// If no source is set in the inspector, the one on this object is used.
			src = GetComponent<AudioSource>();
		}
	}
	
	void OnDestroy()
	{
		S=null;
	}
	
	
	
	public void Play(PlayerCharacter chr,ChrSndType type){
		// A character with no model is ignored without logging.
		if (CharacterManager.S.dic.ContainsKey((int)chr)) 
		{
			CharacterModel m = CharacterManager.S.dic[(int)chr];
			if(m!=null)
			{
				switch(type)
				{
				case ChrSndType.SND_INTRO:PlaySnd(m.snd_intro);break;
				case ChrSndType.SND_ATTACK:PlaySnd(m.snd_action);break;
				case ChrSndType.SND_DAMAGE:DamageSndManager.S.PlaySnd(m.snd_damage);break;
				case ChrSndType.SND_START:PlaySnd(m.snd_start);break;
				}
			}else Debug.LogError("sound chr is null");
		}
	}
	public void PlaySnd(string snd,bool loop=false, float volumn = 1f,float pitch = 1)
	{
		// While sound is disabled, nothing is loaded or played.
		if(!GameApp.enable_sound) return;

		// Clips are loaded from Resources by name; "hit" loads "Sounds/hit".
		AudioClip clip = Resources.Load("Sounds/"+snd) as AudioClip;
		
		if (clip!=null) {
			src.clip = clip;
			src.audio.volume = volumn;
			src.audio.pitch = pitch;
			// Volume and pitch default to 1, and clips do not loop unless asked.
			src.loop = loop;
			src.audio.Play();
			
		}
		else 
		{
			Debug.LogError("snd "+snd+" is null");
		}
	}
	
	public void StopSnd()
	{
		currMusicName = string.Empty;
		src.Stop();
	}
	
	public void PauseSnd()
	{
		src.Pause();
	}
}
