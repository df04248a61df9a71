/*
 * Offers a diamond-paid revive for a character. Refresh stores the character and gauge, shows the
 * price and freezes time and scrolling. Buying sends a payment whose callback resumes the game and
 * calls OnBuySuccess or OnBuyNoDia. Each of these closes the panel and calls OnRecovery or
 * OnDiscovery on the stored SwitchGauge.
 */
using UnityEngine;

public class GameChrRecoveryUI : MonoBehaviour {
	
	const int price = 5;

	[SerializeField] GameObject buyObj;
	[SerializeField] GameObject closeObj;
	[SerializeField] UILabel diaLabel;

	/// <summary>
	/// Goes up by one after each paid revive, so the price runs 5, 10, 15 diamonds while this
	/// instance lives.
	/// </summary>
	int rvyCnt = 1;

	PlayerCharacter player = PlayerCharacter.CHR_DEFAULT;
	SwitchGauge switchGauge;

	// Use this for initialization
	void Start () {

        UIEventListener.Get(buyObj).onClick += ( GameObject go ) => { BuyDia(); };
        UIEventListener.Get(closeObj).onClick += ( GameObject go ) => { OnBuyNoDia(); };
	}

    void OnPayCall(int para, object pa)
    {
        GameApp.Resume();        
        GameApp.ResumeTime();        
        // Result 0 counts as paid and 2 as declined; 1 only resumes the game.
        switch (para)
        {
            case 0:
                OnBuySuccess();
                break;
            case 1:
                break;
            case 2:
                OnBuyNoDia();
                break;
        }
    }

	void BuyDia()
	{
        GlobalFunctions.PayDiamond(rvyCnt * price, OnPayCall, null);
	}

	void OnBuySuccess()
	{
		PLog.Write( LogType.OTHER, PLog.BuySingleAlive(
			UserData.Instance.baseData.sumDiamondNum, 20, player ) );

		rvyCnt++;
		PanelManager.S.Remove(PanelID.GAME_CHRRECOVERY);
		if (switchGauge!=null) {
			switchGauge.OnRecovery ();
		} else 
		{
			Debug.LogError ("swith ui is null");
		}
	}

	void OnBuyNoDia()
	{
		Debug.LogError ("ispaying: " + PayUtils.Instance.isPaying);
		if (PayUtils.Instance.isPaying)
			return;
		PanelManager.S.Remove(PanelID.GAME_CHRRECOVERY);
		if (switchGauge!=null) {
			switchGauge.OnDiscovery ();
		} else 
		{
			Debug.LogError ("swith ui is null");
		}
	}

	public void Refresh(PlayerCharacter chr, SwitchGauge gauge)
	{
		player = chr;
		switchGauge = gauge;
		diaLabel.text = (price*rvyCnt).ToString();
        GameApp.StopTime();
        GamePlay.StopScroll();
	}
	
}
