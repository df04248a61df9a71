/*
 * Price button on a locked character card. Refresh stores the currency type and cost and sets the
 * icon and label; RefreshPoint shows an affordability dot by comparing the cost with the player's
 * coins or diamonds.
 */
using UnityEngine;

public class ChrCardBuyBtn : MonoBehaviour {
    [SerializeField]
    UISprite moneySpr;

    [SerializeField]
    UISprite pointSpr;
    [SerializeField]
    private UILabel moneyLabel;

    private int cost = 0;
    private string type = "c";

    void Update()
    {
        // Rechecks affordability every 60th frame, so balance changes appear without an explicit
        // call.
        if (Time.frameCount % 60 == 0)
        {
            RefreshPoint();
        }
    }

    public void Refresh(string _type, int _cnt)
    {
        type = _type;
        cost = _cnt;
        moneyLabel.text = _cnt.ToString();
        if (type.Equals("c"))
        {
            moneySpr.spriteName = "coin_s";
        }
        else if (type.Equals("yuan")) {
			moneySpr.spriteName = "yuan";
            // The yuan layout repositions and rescales the icon and label; the other branches
            // leave those transforms as they are.
            moneySpr.transform.localPosition = new Vector3(-20, 2, 0);
            moneySpr.transform.localScale = new Vector3(20, 22, 1);
            moneyLabel.transform.localPosition = new Vector3(-4, -10, -4);
        }
        else {
            moneySpr.spriteName = "dia";
        }
        RefreshPoint();
    }

    /// <summary>
    /// Any type other than "c", including "yuan", is compared against sumDiamondNum.
    /// </summary>
    public void RefreshPoint()
    {
        if (this != null)
        {
            if (type.Equals("c"))
            {
                pointSpr.enabled = UserData.Instance.baseData.coinNum >= cost;
            }
            else
            {
                pointSpr.enabled = UserData.Instance.baseData.sumDiamondNum >= cost;
            }
        }
    }
}
