/*
 * Shows the gold-level entry panel, which finds the level of type 4 and offers to enter it, either
 * free or for 20 entrance tickets. Refresh must run before a click, because it chooses the level
 * id and sets the free flag that ClickBtnIn reads. Entering only opens and fills the level-ready
 * panel. The free use or the tickets are taken later, in LevelReadyUI.HanderGoldEntrance, when
 * play starts.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelGoldEntrance : MonoBehaviour
{
    [SerializeField]
    private GameObject btn_in;

    [SerializeField]
    private UISprite spr_in;

    [SerializeField]
    private GameObject btn_cancel;

    [SerializeField]
    private UILabel label;

    /// <summary>
    /// This stays 101 when Refresh finds no level of type 4, or when Refresh has not run yet.
    /// </summary>
    private int levelid = 101;

    /// <summary>
    /// This is true while the player has free gold entries left, so ClickBtnIn lets them in without
    /// checking tickets.
    /// </summary>
    private bool free;

    private const int entrance = 20;

    private void Start()
    {
        UIEventListener uIEventListener = UIEventListener.Get(this.btn_cancel);
        uIEventListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener.onClick, new UIEventListener.VoidDelegate(delegate (GameObject g)
        {
            PanelManager.S.Remove(PanelID.PANEL_GOLD_ENTRANCE);
        }));
        UIEventListener uIEventListener2 = UIEventListener.Get(this.btn_in);
        uIEventListener2.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener2.onClick, new UIEventListener.VoidDelegate(delegate (GameObject g)
        {
            this.ClickBtnIn();
        }));
    }

    /// <summary>
    /// This checks whether the player can enter but takes nothing. With too few tickets it opens
    /// the ticket store instead. The panel closes in every branch.
    /// </summary>
    private void ClickBtnIn()
    {
        if (this.free)
        {
            this.GoLevel();
        }
        else if (UserData.Instance.baseData.entrainceNum >= 20)
        {
            this.GoLevel();
        }
        else
        {
            PanelManager.S.Load(PanelID.POPUP_STORE_ENTRANCE, 5, false);
        }
        PanelManager.S.Remove(PanelID.PANEL_GOLD_ENTRANCE);
    }

    /// <summary>
    /// The scan takes the first level of type 4 in the dictionary's enumeration order and stops
    /// there. The button sprite and label then switch between the free-entry text and the 20-ticket
    /// text.
    /// </summary>
    public void Refresh()
    {
        UserData instance = UserData.Instance;
        using (Dictionary<int, LevelModel>.Enumerator enumerator = LevelManager.S.dic.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, LevelModel> current = enumerator.Current;
                if (current.Value.type == 4)
                {
                    this.levelid = current.Key;
                    break;
                }
            }
        }
        this.free = (instance.exData.goldEntrance > 0);
        if (instance.exData.goldEntrance > 0)
        {
            this.spr_in.spriteName = "btn_freenin";
            this.label.text = "今日还有" + instance.exData.goldEntrance + "次免费进入的机会";
        }
        else
        {
            this.spr_in.spriteName = "btn_in";
            this.label.text = "需要花费" + 20 + "张入场券才可以进入";
        }
        // The sprite is resized to match the one just chosen, since the two button images may
        // differ in size.
        this.spr_in.MakePixelPerfect();
    }

    /// <summary>
    /// This opens the ready panel and fills it from the chosen level's model. It then makes that
    /// level current and closes the level map.
    /// </summary>
    private void GoLevel()
    {
        GameObject gameObject = PanelManager.S.Load(PanelID.PANEL_LEVEL_READY, 1, false);
        LevelReadyUI component = gameObject.GetComponent<LevelReadyUI>();
        if (component != null)
        {
            component.Refresh(LevelManager.S.dic[this.levelid]);
        }
        GameApp.levelId = this.levelid;
        PanelManager.S.Remove(PanelID.PANEL_LEVEL_MAP);
    }
}
