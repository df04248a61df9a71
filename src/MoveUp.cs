/*
 * Moves its object up by movePerFrame each frame once start is set, stopping when the total
 * reaches distacne. val is reset only in Start, so setting start again after it stops does not
 * move the object any further.
 */
using UnityEngine;

public class MoveUp : MonoBehaviour {

    public Vector3 start_position;
    [SerializeField]
    public float movePerFrame = 1.0f;
    [SerializeField]
    public float distacne;
    [SerializeField]
    public bool start;
    float val;

	// Use this for initialization
	void Start () {
        val = 0f;
        start_position = this.transform.position;
	}
	
	// Update is called once per frame
	void Update () {
        if (!start)
            return;

        if (val >= distacne)
        {
            start = false;
            return;
        }

        val += movePerFrame;
        this.transform.Translate(0, movePerFrame, 0);
	}
}
