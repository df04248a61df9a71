/*
 * Each frame, once the stage has a status for letterIdx, shows that letter's gauge sprite lit when
 * the letter was touched or fever mode is on, and otherwise shows the name variant ending in 2.
 */
using UnityEngine;

public class FeverGaugeUpdate : MonoBehaviour 
{
	// Use this for initialization
	void Start () {
        gp = GlobalObjects.GamePlayer;
        feverGauge = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
        if (!GlobalObjects.GameStage.bonus_letter_status.ContainsKey(letterIdx))
            return;
        
        bool hasTouch = GlobalObjects.GameStage.bonus_letter_status[letterIdx];
        var spriteName = feverGauge.spriteName.Replace("2", string.Empty);
        if (hasTouch || GlobalObjects.GameMain.isFeverMode())
        {
            feverGauge.spriteName = spriteName;
        }
        else
        {
            feverGauge.spriteName = spriteName + "2";
        }
	}

    GamePlayer gp;
    UISprite feverGauge;
    public int io;
    public StageObjectType letterIdx = StageObjectType.LETTERB;
}
