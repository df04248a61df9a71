/*
 * Keeps two effects on this object matched to the stage's magnet and barrier buff flags, checking
 * them every frame unless the game is paused. Each effect is created once when its flag turns on
 * and destroyed when it turns off, so a non-null field means that effect is showing.
 */
using UnityEngine;

public class BuffEffectManager : MonoBehaviour {

	private Effect buff_mag_effect;
	private Effect buff_barrier_effect;

	void Start () {

	}

	// Update is called once per frame
	void Update () {
		if (GameApp.isPaused ()) {
			return;
		}
		if (GamePlay.stage_buff.buff_mag) {
			if (buff_mag_effect == null) {
				buff_mag_effect = CreateEffect("absorb");
			}
		} else {
			if (buff_mag_effect != null) {
				Destroy(buff_mag_effect.gameObject);
				buff_mag_effect = null;
			}
		}

		if (GamePlay.stage_buff.buff_barrier) {
			if (buff_barrier_effect == null) {
				buff_barrier_effect = CreateEffect("barrier");
			}
		} else {
			if (buff_barrier_effect != null) {
				Destroy(buff_barrier_effect.gameObject);
				buff_barrier_effect = null;
			}
		}
	}

	/// <summary>
	/// Clones the shared animated effect, plays the given clip just in front of this object, and
	/// parents it here so it follows this object's movement.
	/// </summary>
	Effect CreateEffect(string effect_id) {
		Effect ani_eff = Effect.MakeAni ();
		Vector3 pos = transform.position;
		// One unit lower on z than this object, so the effect is placed in front of it on that
		// axis.
		pos.z--;
		ani_eff.PlayEffect (pos, effect_id);
		ani_eff.transform.parent = transform;
		return ani_eff;
	}
}
