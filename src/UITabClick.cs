/*
 * Switches the message view between its three lists when a tab is clicked, calling the
 * MessageView.Instance method that matches the tabType set on the component.
 */
using UnityEngine;

public class UITabClick : MonoBehaviour
{
    public enum TabType
    {
        Tab_message,
        Tab_notice,
        Tab_xin,
    }
    /// <summary>
    /// Defaults to Tab_xin, so a tab left unset shows showXinMessage.
    /// </summary>
    public TabType tabType = TabType.Tab_xin;
    [SerializeField]
    private GameObject tab;
    void OnClick()
    {
        tab = UnityEngine.GameObject.Find("Panel_Message");
        switch (tabType)
        {
            case TabType.Tab_xin:
                MessageView.Instance.showXinMessage();
                break;
            case TabType.Tab_notice:
                MessageView.Instance.showSystemNotice();
                break;
            case TabType.Tab_message:
                MessageView.Instance.showOtherMessage();
                break;
        }
    }
}
