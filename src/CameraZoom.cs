using UnityEngine;

public class CameraZoom : MonoBehaviour {

	[SerializeField] public bool reverse=false;
	[SerializeField] public float from = 400f;
	[SerializeField] public float to = 250f;
	[SerializeField] public float speed = -0.5f;
	private float curr;
	private float time_delta=0f;
	// Use this for initialization
	void Start () {
		curr = from;
		time_delta=0f;
	}
	
	// Update is called once per frame
	void Update () {
		time_delta += Time.deltaTime;
		// Counts up to at least 0.025 s but never resets, so after the first 0.025 s every frame
		// takes a step.
		if(time_delta < 0.025f) {	//40FPSで維持
			return;
		}

		// Reverse runs from large to small and needs a negative speed; forward needs a positive
		// speed. With the default values it stops after one step.
		if (reverse) {
			//to point next ,camera stops
			if (curr > to) {
				curr += speed;
				camera.orthographicSize = curr;
			}else{
				camera.orthographicSize = to;
				// Turns itself off once the target size is set, so the zoom runs only once.
				enabled = false;
			}
		}else{
			if (curr < to) {
				curr += speed;
				camera.orthographicSize = curr;
			} else{
				camera.orthographicSize = to;
				enabled = false;
			}
		}
	}
}
