/*
 * Static helpers that add or remove a MotionUpDown bobbing component. MotionUpDown moves its
 * object up by movePerFrame each frame until the running total val reaches distacne. It then moves
 * down until val reaches -distacne, and repeats. Motion is per frame, not per second, so speed
 * follows the frame rate.
 */
using UnityEngine;

public class MotionEffect
{
    public static void AddEffect_TweenUpDown(GameObject o, Vector3 pos, float distance = 40.0f, float move = 1.0f)
    {
        MotionUpDown mup = o.AddComponent<MotionUpDown>() as MotionUpDown;
        // Start replaces start_position with the object's current position.
        mup.start_position = pos;
        mup.distacne = distance;
        mup.movePerFrame = move;
        mup.start = true;
    }

    public static void RemoveEffect_TweenUpDown(GameObject o)
    {
        Object.Destroy(o.GetComponent<MotionUpDown>());
    }
}


public class MotionUpDown : MonoBehaviour
{
    public Vector3 start_position;
    [SerializeField]
    public float movePerFrame = 1.0f;
    [SerializeField]
    public float distacne;
    [SerializeField]
    public bool start;
    float val;
    bool flag = true;

    // Use this for initialization
    void Start()
    {
        val = 0f;
        start_position = this.transform.position;
    }

    public void Set(float _dis, float _mps)
    {
        distacne = _dis;
        movePerFrame = _mps;
        start = true;
    }

    void Update()
    {
        if (!start)
            return;

        // Trace with distance 40 and move 1: the object climbs for 40 frames to val 40. The next
        // frame only flips direction. It then falls for 80 frames to -40, and so on. Each turning
        // frame has no movement.
        if (flag)
        {
            if (val >= distacne)
            {
                flag = false;
                return;
            }
            val += movePerFrame;
            this.transform.Translate(0, movePerFrame, 0);
        }
        else
        {
            if (val <= -distacne)
            {
                flag = true;
                return;
            }
            val -= movePerFrame;
            this.transform.Translate(0, -movePerFrame, 0);
        }

    }
}
