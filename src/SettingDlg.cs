/*
 * Runs the settings dialog. It shows either a login or a logout button from the SDK's login state,
 * and rechecks that state every frame so the buttons follow changes made after opening. It also
 * closes itself, opens the exchange code panel and shows the user ID. The toggle methods flip
 * global settings in GameApp and are meant to be called from outside this script.
 */
using System.Collections.Generic;
using UnityEngine;

public class SettingDlg : MonoBehaviour
{
    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private GameObject loginBtn;
    [SerializeField]
    private GameObject logoutBtn;
    [SerializeField]
    private GameObject exchangecodeBtn;
    [SerializeField]
    private ToggleUIImage smoothToggle;

    [SerializeField]
    private UILabel useridLabel;

    // Use this for initialization
    void Start()
    {
        Init();

        GlobalFunctions.Log("kqz====>" + SdkUtils.Instance.IsLoginWeibo);
        if (SdkUtils.Instance.IsLoginWeibo)
        {
            loginBtn.gameObject.SetActive(false);
            logoutBtn.gameObject.SetActive(true);
        }
        else
        {
            loginBtn.gameObject.SetActive(true);
            logoutBtn.gameObject.SetActive(false);
        }

        UIEventListener.Get(closeBtn.gameObject).onClick += (go) =>
        {
            PanelManager.S.Remove(PanelID.PANEL_SETTING);
        };
        UIEventListener.Get(loginBtn.gameObject).onClick += (go) =>
        {
            SdkUtils.Instance.SinaWeiboOnAuth();
        };
        UIEventListener.Get(logoutBtn.gameObject).onClick += (go) =>
        {
            SdkUtils.Instance.SinaOnLogout();
        };

        UIEventListener.Get(exchangecodeBtn).onClick += (go) =>
        {
            // Opens the exchange code panel, and PanelManager receives 10 unchanged.
            PanelManager.S.Load(PanelID.PANEL_EXCHANGE_CODE, 10);
        };

        RefreshSmooth();
        useridLabel.text = "ID:" + UserData.Instance.baseData.userId;
    }


    /// <summary>
    /// Polls every frame because no callback updates these buttons when the login state changes.
    /// </summary>
    void Update()
    {
        if (SdkUtils.Instance.IsLoginWeibo)
        {
            loginBtn.gameObject.SetActive(false);
            logoutBtn.gameObject.SetActive(true);
        }
        else
        {
            loginBtn.gameObject.SetActive(true);
            logoutBtn.gameObject.SetActive(false);
        }
    }

    //外部调用
    public void ToggleBGM()
    {
        GameApp.enable_bgm = !GameApp.enable_bgm;

    }

    public void ToggleSound()
    {
        GameApp.enable_sound = !GameApp.enable_sound;
    }

    /// <summary>
    /// Switches between 30 and 60 fps and updates both the stored setting and Unity's target rate.
    /// Any stored value other than 30 becomes 30.
    /// </summary>
    public void ToggleSmooth()
    {
        if (GameApp.targetFrame == 30)
        {
            GameApp.targetFrame = 60;
            Application.targetFrameRate = 60;
        }
        else
        {
            GameApp.targetFrame = 30;
            Application.targetFrameRate = 30;
        }
    }


    /// <summary>
    /// The toggle is on for any stored rate other than 60, which matches ToggleSmooth treating 30
    /// as the only alternative.
    /// </summary>
    void RefreshSmooth()
    {
        if (GameApp.targetFrame == 60)
        {
            smoothToggle.SetToggle(false);
        }
        else
        {
            smoothToggle.SetToggle(true);
        }


    }

    void Init()
    {

    }
}
