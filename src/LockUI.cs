/*
 * Sells a character slot unlock for diamonds. Clicking lockBtn works only when this lock sits
 * under a LevelSelChrItem, and asks GlobalFunctions.PayDiamond for 20 if index is 1, else 120.
 */
using UnityEngine;

public class LockUI : MonoBehaviour
{
    [SerializeField]
    private UISprite lockBtn;
    [SerializeField]
    private int index;
    // Use this for initialization
    void Start()
    {
        if (lockBtn != null)
        {
            UIEventListener.Get(lockBtn.gameObject).onClick += OnLockClick;
        }
    }
    void OnLockClick(GameObject g)
    {
        var chrItem = NGUITools.FindInParents<LevelSelChrItem>(gameObject);
        if(chrItem != null)
        {
            if (index == 1)
                GlobalFunctions.PayDiamond(20, OnPayCall);
            else
                GlobalFunctions.PayDiamond(120, OnPayCall);
        }
    }
    /// <summary>
    /// Only a para of 0 counts as paid: slot index is saved as unlocked, the lock hides and the
    /// parent MainMenu plays its lock effect.
    /// </summary>
    void OnPayCall(int para, object par)
    {
        if (para == 0)
        {
            int haveCrystal = 0;
            if (index == 1)
                haveCrystal = 20;
            else if (index == 2)
                haveCrystal = 120;
            UserData.Instance.baseData.UpdateSlotUnlock(index, 1);
            gameObject.SetActive(false);
            NGUITools.FindInParents<MainMenu>(gameObject).ShowLockEff();
        }
    }
}
