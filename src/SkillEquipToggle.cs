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
	/// equiped is never set here, so without outside changes this always takes the hide branch.
	/// </summary>
	public void ToogleEquip() {
		if (equiped) {
			ani.renderer.enabled = true;
			ani.Play();
		} else {
			ani.Stop();
			ani.renderer.enabled = false;
		}
	}
}
