/*
 * Entry popup shown before a level. Refresh sets whether entry is free and which level it is for.
 * The enter button opens the ready panel, or the ticket store when entry is not free and tickets
 * are short, and the popup always closes itself afterwards.
 */
using UnityEngine;

public class LevelEntranceUI : MonoBehaviour 
{
#region inspec
    [SerializeField]
    private GameObject btn_in;
    [SerializeField]
    private UISprite spr_in;
    
    [SerializeField]
    private GameObject btn_cancel;
    [SerializeField]
    private UILabel label;
#endregion
    private bool free;
    private int levelid;
   

    
    /// <summary>
    /// Read from GlobalFunctions.needEntranNum on each use, so the label and the check both use the
    /// current value.
    /// </summary>
    int entranceNum
    {
        get
        {
            return GlobalFunctions.needEntranNum;
        }
    }


    void Start () 
    {

        UIEventListener.Get(btn_cancel).onClick += delegate(GameObject g)
        {
            PanelManager.S.Remove(PanelID.PANEL_LEVEL_ENTRANCE);
        };

        UIEventListener.Get(btn_in).onClick += delegate(GameObject g)
        {
            ClickBtnIn();
        };

    }

    private void ClickBtnIn()
    {
        if(free)
        {
            // Free entry first refreshes the free state of the map's points.
            GameObject obj = PanelManager.S.Get(PanelID.PANEL_LEVEL_MAP);
            GameMap map =  obj.GetComponent<GameMap>();
            if(map != null)
            {
                map.RefreshFree();
            }
            GoLevel();
        }
        else
        {
            // This only checks the ticket count; nothing in this class deducts tickets.
            if (UserData.Instance.baseData.entrainceNum >= entranceNum)
            {
                GoLevel();
            }
            else
            {
                PanelManager.S.Load(PanelID.POPUP_STORE_ENTRANCE, 5);
            }
           
        }

        PanelManager.S.Remove(PanelID.PANEL_LEVEL_ENTRANCE);
        
    }
	
    /// <summary>
    /// Must run before the enter button is used; until then free is false and levelid is 0.
    /// </summary>
    public void Refresh(bool isFree,int id)
    {
        free = isFree;
        levelid = id;

        if (isFree)
        {
            spr_in.spriteName = "btn_freenin";
            label.text = "挑战关卡的难度很高！\n但会获得丰富的奖励哦！";
        }
        else
        {
            spr_in.spriteName = "btn_in";
            label.text = "需要花费" + entranceNum + "张入场券才可以进入";
        }
        spr_in.MakePixelPerfect();
    }

    private void GoLevel()
    {


        GameObject obj = PanelManager.S.Load(PanelID.PANEL_LEVEL_READY, 1);
        LevelReadyUI ui = obj.GetComponent<LevelReadyUI>();
        if (ui != null)
        {
            ui.Refresh(LevelManager.S.dic[levelid]);
        }
        GameApp.levelId =levelid;
        PanelManager.S.Remove(PanelID.PANEL_LEVEL_MAP);
    }

}
