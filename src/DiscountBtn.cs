/*
 * Price button for the discount store tabs. Refresh hides all three display objects, shows andObj
 * again, then sets the label for the tab: 30 for CHR and SUPER, 18 for ITEM. Any other tab leaves
 * the label as it was.
 */
using UnityEngine;

public class DiscountBtn : MonoBehaviour {

    [SerializeField]
    private GameObject andObj;

	[SerializeField]
	private GameObject ios_itemObj;

	[SerializeField]
	private GameObject ios_other;

    [SerializeField]
    private UILabel label;

    public void Refresh(DiscountStoreUI.TabSel sel)
    {
        Hide();
        andObj.SetActive(true);
        RefreshLabel(sel);
    }

    public void RefreshLabel(DiscountStoreUI.TabSel sel)
    {
        if (sel == DiscountStoreUI.TabSel.CHR)
        {
            label.text = "30";
        }
        else if (sel == DiscountStoreUI.TabSel.ITEM)
        {
            label.text = "18";
        }
        else if (sel == DiscountStoreUI.TabSel.SUPER)
        {
            label.text = "30";
        }
    }

    private void Hide()
    {
        andObj.SetActive(false);
		ios_itemObj.SetActive(false);
		ios_other.SetActive(false);
    }
}
