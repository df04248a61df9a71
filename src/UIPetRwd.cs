/*
 * Reward popup for draws, merges and chips. Refresh plays a flash, fills one item or the group of
 * items and sets the share text. Closing removes the panel, adds task progress for the matching
 * action and refreshes the pet panel if it is open.
 */
using UnityEngine;

public class UIPetRwd : MonoBehaviour
{
    [SerializeField]
    GameObject shareObj;
    [SerializeField]
    GameObject certainObj;

    [SerializeField]
    GameObject oneObj;
    [SerializeField]
    GameObject groupObj;

    [SerializeField]
    PetRwdItem oneItem;
    [SerializeField]
    UISprite effObj;
    [SerializeField]
    GameObject mainObj;

    [SerializeField]
    PetRwdItem[] groupItem;

    private string message = "哇，我居然获得这么多宠物和碎片！";

    /// <summary>
    /// Stays CHIP until Refresh sets it, and OnClose uses it to choose which task counter to
    /// advance.
    /// </summary>
    private PetLotteryType type = PetLotteryType.CHIP;

    void Start()
    {
        // Closing runs first, so task progress and the pet panel refresh happen before the share
        // call.
        UIEventListener.Get(shareObj).onClick += delegate(GameObject go)
        {
            this.CloseSelf(go);
            SdkUtils.Instance.WeixinWebPageShare(message);
        };
        UIEventListener.Get(certainObj).onClick += CloseSelf;
    }

    void CloseSelf()
    {
        this.CloseSelf(base.gameObject);
    }

    void CloseSelf(GameObject go)
    {
        PanelManager.S.Remove(PanelID.PANEL_PET_RWD);
        this.OnClose();
    }

    /// <summary>
    /// Adds task progress only when the current task type matches the action (merge, diamond draw
    /// or gold draw). CHIP adds none.
    /// </summary>
    void OnClose()
    {
        if (type == PetLotteryType.MERGE)
        {
            if (TaskMgr.S.taskModel.type == TaskType.PET_MERGE)
            {
                UserData.Instance.exData.AddTaskCnt();
            }
        }
        else if (type == PetLotteryType.DIA1 || type == PetLotteryType.DIA10)
        {
            if (TaskMgr.S.taskModel.type == TaskType.PET_DIA)
            {
                UserData.Instance.exData.AddTaskCnt();
            }
        }
        else if (type == PetLotteryType.GOLD1 || type == PetLotteryType.GOLD10)
        {
            if (TaskMgr.S.taskModel.type == TaskType.PET_GOLD)
            {
                UserData.Instance.exData.AddTaskCnt();
            }
        }
        
        this.RefreshPetList();
    }

    private void RefreshPetList()
    {
        var obj = PanelManager.S.GetPanel(PanelID.PANEL_UI_PET);
        if (obj != null)
        {
            obj.GetComponent<UIPetPanel>().Refresh();
        }
    }

    /// <summary>
    /// The group branch reads petids[i] for every group item, so petids needs at least as many ids
    /// as groupItem. uiCnt affects only the single item.
    /// </summary>
    public void Refresh(PetLotteryType type, int[] petids, int uiCnt = 1)
    {
        StartCoroutine(PlayShakeEff());
        this.type = type;
        
        oneObj.SetActive(type == PetLotteryType.DIA1 || type == PetLotteryType.GOLD1 || type == PetLotteryType.MERGE || type == PetLotteryType.CHIP);
        groupObj.SetActive(type == PetLotteryType.DIA10 || type == PetLotteryType.GOLD10);

        if (type == PetLotteryType.GOLD1 || type == PetLotteryType.DIA1 || type == PetLotteryType.MERGE || type == PetLotteryType.CHIP)
        {
            oneItem.Refresh(petids[0], uiCnt);

            // The share text names a chip when the entry's collect is above zero, and a pet
            // otherwise.
            var model = PetManager.S.dic[petids[0]];
            if (model.collect > 0)
            {
                message = "哇，居然获得宠物碎片 " + model.name;
            }
            else
            {
                message = "哇，一不小心居然获得宠物 " + model.name;
            }
        }
        else
        {
            for (int i = 0; i < groupItem.Length; i++)
            {
                groupItem[i].Refresh(petids[i], 1);
            }
        }
    }

    /// <summary>
    /// Hides the main content and grows the flash to 4600 times its size over 0.8 s. The flash
    /// fades in from alpha 0.3 over 0.5 s, then toward transparent yellow over 0.3 s. The main
    /// content returns after 0.7 s, just before the scale tween ends and hides the flash.
    /// </summary>
    System.Collections.IEnumerator PlayShakeEff()
    {
        mainObj.SetActive(false);

        effObj.gameObject.SetActive(true);
        effObj.transform.localScale = Vector3.one;
        UITweener tween= TweenScale.Begin(effObj.gameObject, 0.8f, 4600 * Vector3.one);
        tween.method = UITweener.Method.EaseIn;
        tween.onFinished = delegate(UITweener u)
        {
            effObj.gameObject.SetActive(false);
        };

        effObj.alpha = 0.3f;
        TweenColor.Begin(effObj.gameObject, 0.5f, new Color(1, 1, 1, 1));
        yield return new WaitForSeconds(0.5f);
        TweenColor.Begin(effObj.gameObject, 0.3f, new Color(1, 1, 0, 0));
        yield return new WaitForSeconds(0.2f);

        mainObj.SetActive(true);
    }
}
