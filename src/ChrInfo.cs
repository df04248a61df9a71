/*
 * Holds per-character jump settings and state. Ground, air and attack jump speeds are each scaled
 * by the shared static g_effect. The class also keeps a shadow reference and a trigger for the
 * character's personal action through its ChrAction component.
 */
using UnityEngine;

public class ChrInfo : MonoBehaviour {
	public PlayerCharacter chr_code = PlayerCharacter.CHR_DEFAULT;
	/// <summary>
	/// Looks up ChrAction on every read, so reading this throws when that component is absent.
	/// </summary>
	public bool play_action {
		get {
			return GetComponent<ChrAction> ().play_action;
		}
	}
	
	public static bool unlimited_jump=false;

	private bool check_to_center = false;
	
	[SerializeField] public bool enable_fly = false;
	
	//高さ
	private float jump_start_speed_attack=700;
	private float jump_start_speed_lv1=900;		//上がる速度 (NORMAL)
	private float jump_start_speed_air=720;		//上がる速度 AIR
	private float jump_start_speed_jet=70;

	[SerializeField] public float offset_y_on_land = 0f;
	public bool control_lock=false;

	public static float g_effect=1.0f;

	public float GetJumpSpeed_Ground() {
		return jump_start_speed_lv1 * g_effect;
	}
	
	/// <summary>
	/// While the static unlimited_jump is set, returns the fixed 70 without applying g_effect.
	/// Otherwise, for example, g_effect 0.5 gives 720 × 0.5 = 360.
	/// </summary>
	public float GetJumpSpeed_Air() {
		if(unlimited_jump) {
			return jump_start_speed_jet;
		}
		return jump_start_speed_air * g_effect;
	}
	
	public float GetJumpSpeed_Attack() {
		return jump_start_speed_attack * g_effect;
	}
	
	public bool GetCheckToCenter() {
		return check_to_center;
	}
	
	private Shadow self_shadow=null;
	public Shadow GetShadow() {
		return self_shadow;
	}
	
	public void SetShadow(Shadow shadow) {
		self_shadow = shadow;
	}
	
	/// <summary>
	/// Starts the personal action only when one is not already playing.
	/// </summary>
	public void PlayAction() {
		ChrAction action = GetComponent<ChrAction>();
		if(action != null && !play_action) {
			action.PlayPersonalAction();
		}
	}
}
