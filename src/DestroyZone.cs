using UnityEngine;

public class DestroyZone : MonoBehaviour {
	// Use this for initialization
	void Start () {
	}

	// Update is called once per frame
	void Update () {
		// Moves by zero, so the zone stays where it is.
		transform.Translate(0,0,0);
	}

	void OnTriggerEnter(Collider other) {
		// Removes anything that enters unless it is tagged NotDestroy or Block.
		if (!other.CompareTag("NotDestroy") && !other.CompareTag("Block")) {
			Destroy(other.gameObject);
		}
	}
	
	public bool CheckCollision(Bounds bounds) {
		return GetComponent<Collider>().bounds.Intersects(bounds);
	}
}
