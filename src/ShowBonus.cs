/*
 * Shows a bonus number with its sprite for about 1.2 seconds through a static instance. Show
 * enables both and stamps the time, and Update hides them once 1.2 seconds have passed.
 */
using UnityEngine;

public class ShowBonus : MonoBehaviour {
    public static ShowBonus instance;

    private UILabel score;
    private UISprite spr;
    private float start_show;
    private bool isShow;

    void Awake() {
        // instance points at the most recently awoken component until that component is destroyed.
        instance = this;
    }

    void OnDestroy() {
        instance = null;
    }

    // Use this for initialization
    void Start () {
        spr = GetComponentInChildren<UISprite>();
        score = GetComponentInChildren<UILabel>();
        score.enabled = false;
        spr.enabled = false;
	}
	
	// Update is called once per frame
	void Update () {
        if (isShow) {
            if (Time.time - start_show > 1.2) {
                score.enabled = false;
                spr.enabled = false;
                isShow = false;
            }
        }
	}

    public void Show(int bonus = 0) {
        start_show = Time.time;
        score.enabled = true;
        score.text = bonus.ToString();
        spr.enabled = true;
        isShow = true;
    }
}
