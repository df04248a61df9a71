/*
 * Animates a falling leaf, using a sprite animation for the look and a TweenPosition for the
 * motion. The leaf shows only for skins 2 and 4 and stops for any other skin. Update compares the
 * skin id every frame and reapplies the skin when it changes. After each pass, OnMoveFinished
 * picks a new start height and restarts the tween while the leaf is playing.
 */
using UnityEngine;

public class LeafFall : MonoBehaviour {

    private tk2dSpriteAnimator ani;
    private TweenPosition tp;
    private int curr_skin_id;

    [SerializeField] public float top_y = 791f;
    [SerializeField] public int y_pos_count = 5;
    [SerializeField] public float unit_y = 40;
    [SerializeField] public bool play_on_start = true;
    [SerializeField] public bool small_leaf = false;

    private bool is_play = false;

    private float time_d = 0;

	// Use this for initialization
	void Start () {
        ani = gameObject.GetComponent<tk2dSpriteAnimator>();
        tp = gameObject.GetComponent<TweenPosition>();
        // The skin id is stored so Update can tell when the skin changes.
        curr_skin_id = GamePlay.skin.id;
        UpdateSkin();
        if(play_on_start)
            Play();
	}
	
	// Update is called once per frame
	void Update () {
        if (curr_skin_id != GamePlay.skin.id)
        {
            curr_skin_id = GamePlay.skin.id;
            UpdateSkin();
        }
    }

    public void Play()
    {
        is_play = true;
        ani.Play();
        tp.Reset();
        tp.enabled = true;
        tp.Play(true);
        
    }

    public void Stop()
    {
        is_play = false;
        ani.Stop();
        tp.Reset();
        tp.enabled = false;
    }

    private void UpdateSkin(bool play_now = true)
    {
        // The integer Random.Range excludes its upper bound, so r is 2, 3 or 4, giving clips
        // leaf_green_small2 to leaf_green_small4.
        int r = Random.Range(2, 5);
        switch (curr_skin_id)
        {
            case 4:
            case 2:
                ani.Play(small_leaf ? "leaf_green_small" + r : "leaf_green");
                break;
            default:
                // Any other skin stops the leaf and returns without playing it.
                Stop();
                return;
        }

        // With play_now false, as when called from OnMoveFinished, only the clip changes;
        // restarting is left to the caller.
        if (play_now && !is_play)
            Play();
    }

    private void SetRandomPosition()
    {
        int r = Random.Range(0, y_pos_count);
        // With the defaults, r runs from 0 to 4, giving start heights of 791, 751, 711, 671 or
        // 631.
        float cnt_y = top_y - r * unit_y;

        // Only the tween's start Y changes; its end point stays as set.
        tp.from.y = cnt_y;
    }

    public void OnMoveFinished()
    {
        SetRandomPosition();
        if (small_leaf)
            UpdateSkin(false);
        if (is_play)
        {
            tp.Reset();
            tp.Play(true);
        }
        
    }
}
