/*
 * Fills one lucky-reward cell from a LuckyrewardModel: kind picks which icon to show, and the
 * quality field is reused as the lookup id for items and characters.
 */
using UnityEngine;

public class LuckyBtnUI : MonoBehaviour {

    [SerializeField]
    private UISprite chr_icon;
    [SerializeField]
    private UISprite item_icon;
    [SerializeField]
    private UILabel label;
    [HideInInspector]
    public LuckyrewardModel luckyModel;

    public void Refresh(LuckyrewardModel lm)
    {
        luckyModel = lm;
        // Kinds 1 and 3 use chr_icon and kind 2 uses item_icon; any other kind hides both icons
        // and leaves only the label.
        chr_icon.enabled = lm.kind == 1 || lm.kind == 3;
        item_icon.enabled = lm.kind == 2;
        
        if (lm.kind == 1)
        {
            chr_icon.spriteName = "score";
            chr_icon.MakePixelPerfect();
        }
        else if (lm.kind == 2)
        {
            item_icon.spriteName = ItemManager.S.dic[lm.quality].icon;
            item_icon.MakePixelPerfect();
        }
        else if (lm.kind == 3) 
        {
            // The character icon name is "mini_" plus the character's namepre, so namepre "abc"
            // gives "mini_abc".
            chr_icon.spriteName = "mini_" + CharacterManager.S.dic[lm.quality].namepre;
            chr_icon.MakePixelPerfect();
        }
        label.text = lm.desc;
    }
}
