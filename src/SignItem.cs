/*
 * One day cell of the sign-in row. Set compares the cell's fixed index with the login day, and
 * cell 7 uses "iconBg3" instead of "iconBg2" when inactive.
 */
using UnityEngine;

public class SignItem : MonoBehaviour {

    [SerializeField]
    private UISprite spr;
    [SerializeField]
    private UILabel lq;
    [SerializeField]
    private UISprite gou;
    [SerializeField]
    private UISprite black;
    [SerializeField]
    private int index = 1;

    public void Set(int day,bool act)
    {
        if (index < 7)
        {
            spr.spriteName = act ? "iconBg" : "iconBg2";
        }
        else
        {
            spr.spriteName = act ? "iconBg" : "iconBg3";
        }
        // With day 3, cells 1 and 2 show lq and black, cell 3 shows gou, and later cells show none
        // of them.
        lq.enabled = (index < day);
        black.enabled = (index < day);
        gou.enabled = (index == day);
    }

}
