/*
 * Sets a sprite's fill every frame from GamePlay.speed_lv. Levels 1 to 4 give 0.18, 0.31, 0.45 and
 * 1, and any other value empties it.
 */
using UnityEngine;

public class UpdateSpeedStatus : MonoBehaviour {

    private UISprite sp;

	// Use this for initialization
	void Start () {
        sp = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
        switch (GamePlay.speed_lv)
        {
            case 1:
                sp.fillAmount = 0.18f;
                break;
            case 2:
                sp.fillAmount = 0.31f;
                break;
            case 3:
                sp.fillAmount = 0.45f;
                break;
            case 4:
                sp.fillAmount = 1f;
                break;
            default:
                sp.fillAmount = 0.0f;
                break;
        }

	}
}
