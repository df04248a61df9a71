/*
 * Shows the player's coin count in a label, polling GamePlayer every 0.1 seconds and rewriting the
 * text only when the value changed. Start writes the initial 0.
 */
using UnityEngine;

public class UpdateGameCoins : MonoBehaviour {

    private UILabel label;
    private int coins;

    private float time_delta;
    private float update_time = 0.1f;

	// Use this for initialization
	void Start () {
        label = GetComponent<UILabel>();

        UpdateCoins();
	}
	
	// Update is called once per frame
	void Update () 
    {
        time_delta += Time.deltaTime;
        if (time_delta >= update_time)
        {
            int current_coins = GlobalObjects.GamePlayer.GetCoins();
            time_delta = 0;
            if (coins != current_coins)
            {
                coins = current_coins;
                UpdateCoins();
            }
        }
	}

    void UpdateCoins()
    {
        label.text = coins.ToString();
    }

}
