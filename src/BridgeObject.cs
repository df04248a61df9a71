/*
 * Shows or hides a bridge by toggling its renderer and collider together, and forces it visible
 * every frame while the stage's hammer buff is active.
 */
using UnityEngine;

public class BridgeObject : MonoBehaviour {
	public bool start_visible=false;

	private bool visiabled=false;
	// Use this for initialization
	void Start () {
		SetVisible(start_visible);
	}
	
	void Update () {
		if (GamePlay.stage_buff.buff_hammer) {
			Show();
		}
	}
	
	public bool isVisible(){
		return visiabled;
	}
	
	public void Show(){
		if (!visiabled) {
			SetVisible(true);
		}
	}
	
	public void Hide(){
		if (visiabled) {
			SetVisible(false);
		}
	}
	
	/// <summary>
	/// Show and Hide call this only on a state change, so AddTopGround runs once per transition to
	/// visible, plus once at Start when start_visible is set.
	/// </summary>
	private void SetVisible(bool flag=true){
		if (renderer != null) {
			renderer.enabled = flag;
		}
		if (collider != null) {
			collider.enabled= flag;
		}

		visiabled = flag;
		if(visiabled) {
			GlobalObjects.GameStage.AddTopGround(gameObject);
		}
	}
}
