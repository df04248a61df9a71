/*
 * Holds in-game HUD parts and exposes them through the static S, which is set in Awake and cleared
 * in OnDestroy. Start chooses which top bars to show from the game mode and level type. The public
 * methods refresh the count of item 513, reinitialize the switch gauges and show a timer.
 */
using UnityEngine;

public class PlayUIManager : MonoBehaviour
{
    public static PlayUIManager S = null;
    [SerializeField]
    SwitchGauge[] swithGauges;
    [SerializeField]
    GameObject top_score;
    [SerializeField]
    GameObject top_prograss;
    [SerializeField]
    public UISlider prograss_slider;
    [SerializeField] public UISprite speedSpr;
	[SerializeField] UILabel cdCntLabel;
    [SerializeField] UILabel timerLabel;

    void Awake()
    {
        S = this;
    }

    void OnDestroy()
    {
        S = null;
    }

    void Start()
    {
        // The level table is read with GameApp.levelId in every mode, so the id must be a key even
        // in endless mode.
        LevelModel lvlData = LevelManager.S.dic[GameApp.levelId];
        top_prograss.gameObject.SetActive(GameApp.gameMode == GameMode.LevelModel && !(lvlData.type == (int)LevelType.CLASSROOM));
        top_score.gameObject.SetActive(GameApp.gameMode == GameMode.EndlessMode);
        // Ropeway levels show the score bar whatever the mode chose.
        if (LevelManager.S.dic[GameApp.levelId].type == (int)LevelType.ROPERWAY)
        {
            top_score.gameObject.SetActive(true);
        }
        RefreshExchangeItems();
    }

    public void RefreshExchangeItems()
    {
        var playerItems = UserData.Instance.playerItems;
        if (playerItems.ContainsKey(513))
        {
            int itemCnt = playerItems[513].count;
            cdCntLabel.enabled = true;
            cdCntLabel.text = itemCnt.ToString();
        }
        else
        {
            cdCntLabel.text = "0";
            cdCntLabel.enabled = true;
        }
    }

   public void ResetSwitchGauges()
    {
        // Requires at least two gauges in swithGauges.
        swithGauges[0].Init();
        swithGauges[1].Init();
    }

   public void UpdateTimer(int timer)
   {
       // Values of zero or less hide the timer's parent object; the text is still written.
       ShowTimer(timer > 0);

       timerLabel.text = timer.ToString();
			
   }

   public void ShowTimer(bool isShow)
   {
       var parent = timerLabel.transform.parent.gameObject;
       parent.SetActive(isShow);
   }
}
