/*
 * Drives the limited-time offer buttons. RefreshUI decides which gift buttons and the countdown
 * show, based on whether two characters are unlocked, the stored limitPayType and the pet items
 * owned. Each button opens LimitTimeGiftUI with a matching type. Update reruns RefreshUI whenever
 * limitPayType in user data changes, and redraws the countdown every frame from
 * ShowFPS.limitPayLeftTime using the label that Start caches.
 */
using UnityEngine;

public class LimitTimePayUI : MonoBehaviour
{

    [SerializeField]
    private GameObject timeLabel;
    [SerializeField]
    private GameObject limitGiftBtn1;
    [SerializeField]
    private GameObject limitGiftBtn2;
    [SerializeField]
    private GameObject petOffBtn;

    [HideInInspector]
    private UILabel timeLabelText;
    [HideInInspector]
    /*1:锁1显示 2：锁2显示*/
    private int limitPayType = 1;
    void Start()
    {
        limitPayType = UserData.Instance.exData1.limitPayType;
        RefreshUI();

        if (timeLabel != null)
        {
            timeLabelText = timeLabel.GetComponent<UILabel>();
        }
        UIEventListener.Get(limitGiftBtn1).onClick += delegate(GameObject go)
        {
            SetLimitTimeGiftUI(LimitTimeGiftUI.LimitTimeType.TIME1);
        };
        UIEventListener.Get(limitGiftBtn2).onClick += delegate(GameObject go)
        {
            SetLimitTimeGiftUI(LimitTimeGiftUI.LimitTimeType.TIME3);
        };

        UIEventListener.Get(petOffBtn).onClick += delegate(GameObject go)
        {
            SetLimitTimeGiftUI(LimitTimeGiftUI.LimitTimeType.TIME4);
        };
    }

    void SetLimitTimeGiftUI(LimitTimeGiftUI.LimitTimeType type)
    {
        // Sets the type before refreshing so the popup's background and badge match the clicked
        // button.
        GameObject limitTimeUI = PanelManager.S.Load(PanelID.PANEL_TIMEGIFT, 10);
        LimitTimeGiftUI script = limitTimeUI.GetComponent<LimitTimeGiftUI>();
        script.limitTimeType = type;
        script.RefreshLimitTimeUI();
    }

    /// <summary>
    /// OnEnable runs before Start on the first enable, so that first refresh uses the field default
    /// of 1.
    /// </summary>
    void OnEnable()
    {
        RefreshUI();
    }

    void Update()
    {
        if (limitPayType != UserData.Instance.exData1.limitPayType)
        {
            limitPayType = UserData.Instance.exData1.limitPayType;
            RefreshUI();
        }
        // The stored time is divided by 60 before being formatted as seconds: 216000 becomes 3600,
        // shown as 01:00:00.
        timeLabelText.text = ParseTimeMax(ShowFPS.limitPayLeftTime / 60);
    }

    public void RefreshUI()
    {
        bool type1 = false;
        bool type2 = false;
        CharacterData gcharacterData1 = UserData.Instance.FindCharacter(PlayerCharacter.CHR_Shin_Astronaut);
        CharacterData gcharacterData2 = UserData.Instance.FindCharacter(PlayerCharacter.CHR_Himawari);
        if (gcharacterData1 == null || !gcharacterData1.unlockCheck)
        {
            type1 = false;
        }
        else
        {
            type1 = true;
        }
        if (gcharacterData2 == null || !gcharacterData2.unlockCheck)
        {
            type2 = false;
        }
        else
        {
            type2 = true;
        }
        // With both characters unlocked, both offers and the countdown are hidden. With exactly
        // one unlocked, the timer restarts at 216000 and only the other offer shows. With neither
        // unlocked, limitPayType 1 shows the first offer and any other value shows the second.
        if (type1 && type2)
        {
            limitGiftBtn1.SetActive(false);
            limitGiftBtn2.SetActive(false);
            timeLabel.SetActive(false);
        }
        else if (type1)
        {
            ShowFPS.limitPayLeftTime = 216000;
            limitGiftBtn1.SetActive(false);
            limitGiftBtn2.SetActive(true);
        }
        else if (type2)
        {
            ShowFPS.limitPayLeftTime = 216000;
            limitGiftBtn1.SetActive(true);
            limitGiftBtn2.SetActive(false);
        }
        else if (limitPayType == 1)
        {
            limitGiftBtn1.SetActive(true);
            limitGiftBtn2.SetActive(false);
        }
        else
        {
            limitGiftBtn1.SetActive(false);
            limitGiftBtn2.SetActive(true);
        }
        // The pet offer is hidden once either pet key 14 or pet key 31 is present.
        if (UserData.Instance.petItems.ContainsKey(14) || UserData.Instance.petItems.ContainsKey(31)) 
        {
            petOffBtn.SetActive(false);
        }
        else
        {
            petOffBtn.SetActive(true);
        }
        
    }

    /// <summary>
    /// 将目标时间转换为分:秒形式.
    /// </summary>
    /// <returns> * 小于60时: 00:01.</returns>
    /// <c> 70: 01:10 </c>
    /// <param name="time">秒数.</param>
    private string ParseTime(int time)
    {
        // Seconds stay under 60 but minutes are uncapped: 70 gives 01:10 and 3700 gives 61:40.
        int tmpsec = time % 60;
        string secString = (tmpsec < 10) ? "0" + tmpsec : tmpsec.ToString();
        int tmpmin = time / 60;
        string minString = (tmpmin < 10) ? "0" + tmpmin : tmpmin.ToString();
        return minString + ":" + secString;

    }

    /// <summary>
    /// 将目标时间转换为 时:分:秒.
    /// </summary>
    /// <param name="time">秒数</param>
    private string ParseTimeMax(int time)
    {
        // 3725 gives hour 1 and remainder 125, so minute 2 and second 5, formatted as "01:02:05";
        // hours keep growing past 99 without wrapping.
        int tmphour = time / 3600;
        string hourString = (tmphour < 10) ? "0" + tmphour : tmphour.ToString();

        int tmpReSec = time % 3600;
        int tmpmin = tmpReSec / 60;
        string minString = (tmpmin < 10) ? "0" + tmpmin : tmpmin.ToString();
        int tmpsec = tmpReSec % 60;
        string secString = (tmpsec < 10) ? "0" + tmpsec : tmpsec.ToString();
        return hourString + ":" + minString + ":"+secString;

    }
}
