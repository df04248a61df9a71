using UnityEngine;

public class SkillEquipToggle : MonoBehaviour {
	[SerializeField]
	public int equip_slot;

	tk2dSpriteAnimator ani;
	bool equiped;

	// Use this for initialization
	void Start () {
		ani = GetComponentInChildren<tk2dSpriteAnimator>();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Flips equiped on each call, then shows and plays or stops and hides the sprite to match.
	/// </summary>
	public void ToogleEquip() {
		equiped = !equiped;
		if (equiped) {
			ani.renderer.enabled = true;
			ani.Play();
		} else {
			ani.Stop();
			ani.renderer.enabled = false;
		}
	}
}
