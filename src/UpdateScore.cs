/*
 * Shows the player's score in a label, reading GamePlayer.GetScore every 0.1 seconds and rewriting
 * the text only when it differs from the last value shown. Start writes the initial 0.
 */
using UnityEngine;

public class UpdateScore : MonoBehaviour {

    private UILabel label;
    private int score;

    private float time_delta;
    private float update_time = 0.1f;

    // Use this for initialization
    void Start()
    {
        label = GetComponent<UILabel>();

        UpdateScorePoint();
    }

    // Update is called once per frame
    void Update()
    {
        time_delta += Time.deltaTime;
        if (time_delta >= update_time)
        {
            int current_score = GlobalObjects.GamePlayer.GetScore();
            time_delta = 0;
            if (score != current_score)
            {
                score = current_score;
                UpdateScorePoint();
            }
        }
    }

    void UpdateScorePoint()
    {
        label.text = score.ToString();
    }
}
