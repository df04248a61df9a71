using UnityEngine;

/// <summary>
/// Rotates by the set angles, in degrees, every frame, so the speed depends on the frame rate.
/// </summary>
public class Rotator : MonoBehaviour {
	
	[SerializeField]
	public float rotate_x = 0.0f;
	
	[SerializeField]
	public float rotate_y = 0.0f;
	
	[SerializeField]
	public float rotate_z = 0.0f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		transform.Rotate(rotate_x, rotate_y, rotate_z);
	}
}
