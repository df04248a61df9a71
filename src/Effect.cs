/*
 * Plays short animations and sounds. Animated effects are clones of a scene template, objects
 * taken from GameObjPool, or prefabs loaded from Resources, and most of them remove themselves
 * when their tk2d clip completes. Sound sources and particle originals are found in the scene by
 * name once and then kept in static caches, which ClearCache empties. Static fields track the
 * single tornado, twinkle and destroy instances, so later calls can switch, stop or block them.
 */
using UnityEngine;
using System.Collections.Generic;

public class Effect : MonoBehaviour {

	/// <summary>
	/// Maps an id to the scene object found by that name. A failed search is stored too, as null,
	/// so that id is not searched again until ClearCache.
	/// </summary>
	private static Dictionary<string, GameObject> effect_cache = new Dictionary<string, GameObject>();
	private static Dictionary<string, GameObject> snd_cache = new Dictionary<string, GameObject>();

	static AudioSource empty_audio = new AudioSource();

    public bool static_effect;

	/// <summary>
	/// Template that MakeAni clones. It is found by name once and searched for again only when it
	/// reads as null, which includes after it has been destroyed.
	/// </summary>
	private static GameObject original_ani;
    /// <summary>
    /// Object the effect was played for; the Effect_* helpers and PlayEffect_Destroy2 set it before
    /// PlayEffect.
    /// </summary>
    private GameObject target;
    private tk2dSpriteAnimator ani;
    private Vector3 init_pos;
    private Vector3 effect_pos;
    private static System.Action<tk2dSpriteAnimator, tk2dSpriteAnimationClip> dw;

	public static GameObject FindOriginalAni(){
		if (original_ani == null) {
			original_ani = GameObject.Find("EFFECT_ANI");
		}
		return original_ani;
	}

	public static Effect MakeAni() {
		GameObject ani = FindOriginalAni ();
		// Each call makes an independent copy of the template, and that copy later destroys itself
		// through OnAniCompleted.
		GameObject new_ani = Instantiate(ani) as GameObject;
		Effect effect = new_ani.GetComponent<Effect> ();
        // Cleared on the copy whatever value the template has.
        effect.static_effect = false;
		return effect;
	}

	static GameObject MakeParticle(string effect_id){
		// A null id returns null with no lookup, because Dictionary throws on a null key.
		if(effect_id == null)
			return null;
		GameObject org = FindOrgFromCache (effect_id, effect_cache);
		GameObject cloned = Instantiate(org) as GameObject;
		return cloned;
	}

	/// <summary>
	/// Searches the scene by name only on the first request for an id and returns the cached result
	/// after that. A miss stays cached, so an object created later under that name is not found
	/// until ClearCache runs.
	/// </summary>
	static GameObject FindOrgFromCache(string effect_id, Dictionary<string, GameObject> cache){
		GameObject ret = null;
		if (!cache.ContainsKey (effect_id)) {
			ret = GameObject.Find(effect_id);
			cache.Add(effect_id,ret);
		}else{
			ret = cache[effect_id];
		}
		return ret;
	}

	/// <summary>
	/// GetComponentsInChildren also returns an Effect on the parent itself, so the parent can be
	/// destroyed too. Inactive children are skipped.
	/// </summary>
	public static void ClearEffectsInChildren(GameObject parent){
		Effect[] effects = parent.GetComponentsInChildren<Effect> ();
		foreach (Effect e in effects) {
			Destroy(e.gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		init_pos = transform.position;
	}

	/// <summary>
	/// Forgets every name lookup, including cached misses, so the next request searches the scene
	/// again.
	/// </summary>
	public static void ClearCache(){
		effect_cache.Clear ();
		snd_cache.Clear ();
	}

	public void Effect_Jump(GameObject shadow = null) {
		// With no shadow the effect is placed relative to its parent, so it must already have one;
		// otherwise transform.parent is null here.
		target = shadow == null? transform.parent.gameObject : shadow;
		Vector3 pos = target.transform.position;
		// The jump effect plays 10 units below the target.
		pos.y -= 10;
		PlayEffect(pos, "Jump");
	}

	public void Effect_Run(GameObject shadow = null, float scroll_speed = 0) {

		target = shadow == null? transform.parent.gameObject : shadow;
		Vector3 pos = target.transform.position;
		// The run effect is offset from the target by 50 left, 20 up and 20 lower on z.
		pos.x -= 50;
		pos.y += 20;
		pos.z -= 20;
		PlayEffect (pos, "Run");
	}
    public void Effect_Kemuri(GameObject tar){
        target = tar;
        PlayEffect(tar.transform.position, "Kemuri");
    }

	/// <summary>
	/// Looks the object up by name on every call without the cache, and sets the volume (default
	/// 0.1) and pitch before playing.
	/// </summary>
	public static void PlayStaticSound(string snd_obj_id,float volumn = 0.1f,float pitch = 1){
		if (!GameApp.enable_sound) {
			return;
		}
		AudioSource snd = (GameObject.Find (snd_obj_id).gameObject.GetComponent<AudioSource> ());
		snd.audio.volume = volumn;
		snd.audio.pitch = pitch;
		snd.audio.Play ();
    }
    public static void StopSound(string snd_obj_id) {
        // Does nothing when sound is off or the id is null or empty.
        if (!GameApp.enable_sound || snd_obj_id == null || snd_obj_id.Length < 1) {
            return;        
        }
        AudioSource snd = FindOrgFromCache(snd_obj_id, snd_cache).GetComponent<AudioSource>();
        if (snd.audio.isPlaying) {
            snd.audio.Stop();        
        }
    }

	/// <summary>
	/// Returns the AudioSource it started, so callers can stop it or change it later. When sound is
	/// off, the id is empty, or the object or its AudioSource cannot be found, it returns the
	/// shared empty_audio instead of null.
	/// </summary>
	public static AudioSource PlaySound(string snd_obj_id,float volumn = 1, float pitch = 1, bool loop = false) {
		if (!GameApp.enable_sound || snd_obj_id == null || snd_obj_id.Length < 1) {
			return empty_audio;
		}
		GameObject src_obj = FindOrgFromCache (snd_obj_id,snd_cache);
		if (src_obj == null) {
			return empty_audio;
		}
		AudioSource snd = src_obj.GetComponent<AudioSource> ();
		if (snd == null) {
			return empty_audio;
		}
		snd.audio.volume = volumn;
		snd.audio.pitch = pitch;
		// loop defaults to false, so the clip plays once unless the caller asks for a loop.
		snd.audio.loop = loop;
		snd.audio.Play ();
		return snd;
	}

	/// <summary>
	/// GameObjPool supplies a reused or new effect object; isNew reports which, and it is passed on
	/// to PlayPoolEff.
	/// </summary>
	public static void PlayParticle_GetItem(Vector3 pos){
		bool isNew;
		Effect eff = GameObjPool.S.GetEffObj (out isNew);
		eff.PlayPoolEff (pos, "coinget",isNew);
	}
	
	public static void PlayParticle_GetItem2(Vector3 pos){
		bool isNew;
		Effect eff = GameObjPool.S.GetEffObj (out isNew);
		eff.PlayPoolEff (pos, "star_get",isNew);
	}

	/// <summary>
	/// Places the copy at the target's x and y with z fixed at -20 and plays "destroy2";
	/// OnAniCompleted removes it when the clip ends.
	/// </summary>
	public static void PlayEffect_Destroy2(GameObject target){
		Effect ani_eff = Effect.MakeAni ();
		ani_eff.target = target;
		Vector3 pos = target.transform.position;
		pos.x = pos.x;
		pos.z = -20;
		ani_eff.PlayEffect (pos, "destroy2",true);
    }

	public static void ShowBubbleEffect(Transform chr){
		HideBubbleEffect (chr);
	}
    /// <summary>
    /// Goes through the single-instance destroy animation, shifted 110 down. PlayEffect_Destroy
    /// then adds 200, so it appears 90 above the character.
    /// </summary>
    public static void ShowAbsorbEffect(Transform chr) {
        PlayEffect_Destroy(chr.gameObject, new Vector2(0, -110));
    }

	/// <summary>
	/// Removes a direct child named "bubble" if there is one; otherwise does nothing.
	/// </summary>
	public static void HideBubbleEffect(Transform chr){
		Transform bbl = chr.FindChild("bubble");
		if(bbl != null)
			Destroy(bbl.gameObject);
	}
	
	/// <summary>
	/// Completion handler attached by PlayEffect; destroys the whole effect object when its clip
	/// finishes.
	/// </summary>
	public void OnAniCompleted(tk2dSpriteAnimator sprite, tk2dSpriteAnimationClip clip) {
		Destroy(gameObject);
	}
    public  void Show(Vector3 pos) {
        transform.position = pos;
        renderer.enabled = true;
    }
    public  void Hide() {
        renderer.enabled = false;
    }
	/// <summary>
	/// Shows the object at pos, attaches OnAniCompleted and starts the clip. Each call adds one
	/// more completion handler, and the first completion destroys the object.
	/// </summary>
	public void PlayEffect(Vector3 pos, string effect_id, bool is_scroll = false) {
        Show(pos);
        if (target != null) {
            effect_pos = new Vector3(pos.x - target.transform.position.x, pos.y - target.transform.position.y, pos.z);
        }
        effect_pos = pos;
	    ani = GetComponent<tk2dSpriteAnimator>();
		ani.AnimationCompleted += OnAniCompleted;
		ani.Play(effect_id);
	}

	/// <summary>
	/// Pooled version of PlayEffect. When the clip completes, the handler clears all of the
	/// animator's completion handlers, itself included, and then returns the object to GameObjPool.
	/// This keeps a reused object from collecting handlers from earlier plays.
	/// </summary>
	public void PlayPoolEff(Vector3 pos, string eff_id, bool isInstantiate) {
		Show(pos);
		if (target != null) { 
			effect_pos = new Vector3(pos.x - target.transform.position.x, pos.y - target.transform.position.y, pos.z);
		}
		effect_pos = pos;
		ani = GetComponent<tk2dSpriteAnimator>();
		ani.AnimationCompleted += (sprite,clip)=>{
			ani.AnimationCompleted = null;
			GameObjPool.S.DestroyEffObj(gameObject);

		};
		ani.Play(eff_id);
	}

    /// <summary>
    /// Each call loads the prefab and makes a new instance under chr at local (120, 20, 0) with
    /// unit scale and no rotation, then plays "heart" once. If the prefab is missing, it returns
    /// without doing anything.
    /// </summary>
    public static void PlayEffect_Heart(GameObject chr) {
        var effPre = Resources.Load("Items/EFF/HEART_ANI");
        if (effPre == null) {
            return;
        }
        GameObject go = Instantiate(effPre) as GameObject;
        if (go == null)
            Debug.LogError("heart is null");

        go.name = "hearteff";
        go.transform.parent = chr.transform;
        go.transform.localPosition = new Vector3(120, 20, 0);
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;

        var animator = go.GetComponent<tk2dSpriteAnimator>();
        if (animator != null) {
            animator.Play("heart");
            // Assigned with = instead of +=, so this handler replaces any others on the new
            // instance and destroys it when the clip ends.
            animator.AnimationCompleted = (sprite, clip) => { 
                Destroy(go);
                effPre = null;
            };
        } else {
            Debug.LogError("eff heart is null");
        }
    }

    /// <summary>
    /// The current tornado instance, kept so ShowTornadoReturnEffect can switch it to its return
    /// clip.
    /// </summary>
    private static GameObject tornadoObj;
    public static void ShowTornadoEffect(Transform chr) {
        var effPre = Resources.Load("Items/EFF/TORNADO_ANI");
        if (effPre == null) {
            return;
        }
        tornadoObj = Instantiate(effPre) as GameObject;
        if (tornadoObj == null)
            Debug.LogError("tornado is null");

        tornadoObj.name = "tornadoEFF";
        tornadoObj.transform.parent = chr.transform;
        tornadoObj.transform.localPosition = new Vector3(-4, 0, -20);
        tornadoObj.transform.localScale = Vector3.one;
        tornadoObj.transform.localRotation = Quaternion.identity;

        var animator = tornadoObj.GetComponent<tk2dSpriteAnimator>();
        if (animator != null) {
            // "tornado" gets no completion handler, so it stays until ShowTornadoReturnEffect
            // replaces it.
            animator.Play("tornado");
        }
    }

    /// <summary>
    /// Needs an earlier ShowTornadoEffect so that tornadoObj is set. Moves it to local (-10, 8, 0),
    /// plays "tornado_return", and destroys it and clears the field when that clip ends.
    /// </summary>
    public static void ShowTornadoReturnEffect(Transform chr) {
        tornadoObj.transform.localPosition = new Vector3(-10, 8, 0);
        var animator = tornadoObj.GetComponent<tk2dSpriteAnimator>();
        if (animator != null) {
            animator.Play("tornado_return");
            animator.AnimationCompleted = (sprite, clip) => { 
                Destroy(tornadoObj);tornadoObj = null;};
        }
    }

    /// <summary>
    /// Same pattern as the heart effect: a new instance under chr at local (0, -10, 0) that
    /// destroys itself after "fever_light".
    /// </summary>
    public static void PlayEffect_FeverLight(GameObject chr) {
        var effPre = Resources.Load("Items/EFF/FEVER_ANI");
        if (effPre == null) {
            return;
        }
        GameObject go = Instantiate(effPre) as GameObject;
        if (go == null)
            Debug.LogError("fever_light is null");

        go.name = "fever_light";
        go.transform.parent = chr.transform;
        go.transform.localPosition = new Vector3(0, -10, 0);
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;

        var animator = go.GetComponent<tk2dSpriteAnimator>();
        if (animator != null) {
            animator.Play("fever_light");
            animator.AnimationCompleted = (sprite, clip) => { 
                Destroy(go);
                effPre = null;
            };
        } else {
            Debug.LogError("eff FERVER is null");
        }
    }

    /// <summary>
    /// Lets only one destroy animation run at a time; further requests are dropped until the
    /// current one completes or its object is gone.
    /// </summary>
    private static bool isPlayDestroy;
    /// <summary>
    /// The destroy instance most recently created; when it reads null, a new request is allowed
    /// even if isPlayDestroy is still set.
    /// </summary>
    private static GameObject destroyObj;
    public static void PlayEffect_Destroy(GameObject target) {
        PlayEffect_Destroy(target, Vector2.zero);
    }
    /// <summary>
    /// A first call sets the flag and spawns the effect, and a second call returns while that
    /// instance is still alive. When the clip completes, the flag resets. The effect is not
    /// parented, so it stays where it spawned. For example, a target at (0, 0) with delta (0, -110)
    /// spawns it at (0, 90).
    /// </summary>
    public static void PlayEffect_Destroy(GameObject target, Vector2 delta) {
        if (!isPlayDestroy || destroyObj == null) {
            isPlayDestroy = true;
        } else {
            return;        
        }
        var effPre = Resources.Load("Items/EFF/DESTROY_ANI");
        if (effPre == null) {
            Debug.LogError("destroy eff is null");
            return;
        }
        GameObject go = Instantiate(effPre) as GameObject;
        destroyObj = go;
        if (go == null)
            Debug.LogError("destroy is null");

        go.name = "destroyeff";

        Vector3 pos = target.transform.position;
        pos.x += delta.x;
        pos.y += delta.y + 200;
        go.transform.position = pos;
        go.transform.localScale = Vector3.one;
        go.transform.localRotation = Quaternion.identity;

        var animator = go.GetComponent<tk2dSpriteAnimator>();
        if (animator != null) {
            animator.Play("destroy");
            animator.AnimationCompleted = (sprite, clip) => {
                isPlayDestroy = false;
                Destroy(go);
                effPre = null;
            };
        } else {
            Debug.LogError("destroy magnet is null");
            isPlayDestroy = false;
        }
    }

    /// <summary>
    /// The current twinkle instance. ShowTwinkleEffect plays "twinkle" with no completion handler,
    /// so it lasts until HideTwinkleEffect.
    /// </summary>
    private static GameObject twinkleObj;
    public static void ShowTwinkleEffect(Transform chr) {
        var effPre = Resources.Load("Items/EFF/Twinkle_ANI");
        if (effPre == null) {
            return;
        }
        twinkleObj = Instantiate(effPre) as GameObject;
        if (twinkleObj == null)
            Debug.LogError("twinkle is null");

        twinkleObj.name = "twinkleeff";
        twinkleObj.transform.parent = chr.transform;
        twinkleObj.transform.localPosition = new Vector3(-50, 0, 0);
        twinkleObj.transform.localScale = Vector3.one;
        twinkleObj.transform.localRotation = Quaternion.identity;

        effPre = null;
        var animator = twinkleObj.GetComponent<tk2dSpriteAnimator>();
        if (animator != null) {
            animator.Play("twinkle");
        } else {
            Debug.LogError("eff is null!");
        }
    }

    /// <summary>
    /// chr is not used; this destroys whichever twinkle instance is stored and clears the field.
    /// </summary>
    public static void HideTwinkleEffect(Transform chr) {
        if (twinkleObj != null) {
            Destroy(twinkleObj); twinkleObj = null;
        }
    }
}
