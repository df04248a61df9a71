/*
 * Keeps a shadow under a target. Each frame it keeps its own y, follows the target's x, sits 1
 * unit behind it on z, and scales its width by how far the target's collider is above it. Start
 * adds a copy of the EFFECT_ANI object as a child.
 */
using UnityEngine;

public class Shadow : MonoBehaviour {
	
	private GameObject target;
	private Vector3 init_size;
	// Use this for initialization
	void Start () {
		init_size = transform.localScale;
		
		GameObject anim = Instantiate(GameObject.Find("EFFECT_ANI")) as GameObject;
		anim.transform.parent = transform;
	}
	
	public void SetTarget(GameObject target) {
		this.target = target;
	}
	
	void Update() {
		if(target == null) return;
		
		SetY(transform.position.y);
		
		UpdateXSize();
	}
	
	public void SetY(float y) {
		if(target == null) return;
		
		transform.position = new Vector3(target.transform.position.x, y, target.transform.position.z + 1f );
	}
	
	private void UpdateXSize() {
		
			float hy2 = target.collider.bounds.size.y * 1.3f;
			float hy1 = target.collider.bounds.center.y - transform.position.y;
		// Width is init x times 1.3 collider heights divided by the height gap. For example, init
		// 100, height 50 and gap 130 gives 50. The result is clamped between 1 and init x, so a
		// negative gap gives 1 and a zero gap gives infinity, which clamps to init x.
		float sizeX = init_size.x * (hy2 / hy1);
		
		if(sizeX < 1f) sizeX = 1f;
		else if(sizeX > init_size.x) {
			sizeX = init_size.x;	
		}
		
		
		float sizeZ = init_size.z * (sizeX / init_size.x);
		
		float diff = sizeX - transform.localScale.x;
		// Changes in x smaller than 0.5 leave the scale as it is, so small height changes don't
		// rescale the shadow every frame.
		if(diff >= 0.5f || diff <= -0.5f) {
			transform.localScale = new Vector3(sizeX, transform.localScale.y, sizeZ);
		}
	}
	
	public GameObject GetTarget() {
		return target;	
	}
}
