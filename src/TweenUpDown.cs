using UnityEngine;

/// <summary>
/// Moves move_fer_frame per frame and snaps back to start_local_pos every fps frames, repeating a
/// short slide.
/// </summary>
public class TweenUpDown : MonoBehaviour
{
    public int fps = 15;
    public float move_fer_frame = -1;
    public Vector3 start_local_pos;
    private int cnt_move_y;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        cnt_move_y++;
        // start_local_pos is never filled from the transform here, so it must be set beforehand or
        // the object snaps to its default.
        if (cnt_move_y >= fps)
        {
            transform.localPosition = start_local_pos;
            cnt_move_y = 0;
        }
        else
            transform.Translate(0, move_fer_frame, 0);
    }

}
