/*
 * Pages through the textures in AssetsManager.S.noticeWall. index is the page on screen and cnt is
 * the stop point; each click on the collider advances index and either shows that texture or
 * removes the panel. Refresh sets both values: a negative argument starts a full run, and any
 * other value shows a single entry.
 */
using UnityEngine;
using MiniJSON;
using System.Collections.Generic;
public class NoticeUI : MonoBehaviour {
    [SerializeField]
    private UITexture txture;
    [SerializeField]
    private BoxCollider collider;
    private string[] urls;
    private int index = 0;
    private int cnt = 0;
	// Use this for initialization
    void Start()
    {
        UIEventListener.Get(collider.gameObject).onClick +=
            (go =>
            {
                index++;
                if (index < cnt)
                {
                    txture.mainTexture = AssetsManager.S.noticeWall[index];
                    txture.MakePixelPerfect();
                    txture.shader = Shader.Find("Unlit/Transparent Colored");
                }
                else
                {                    
                    PanelManager.S.Remove(PanelID.PANEL_NOTICEUI);
                }
            });
    }

    private void LoadBasicGift(WWW www)
    {
        Dictionary<string, object> dic = Json.Deserialize(www.text) as Dictionary<string, object>;
        if (dic.ContainsKey("r") && dic["reslut"].ToString().Equals("1"))
        {
            PanelManager.S.Load(PanelID.PANEL_BASIC_RWD, 5, true);
        }
    }
    public void Refresh(int i)
    {
        if(i<0)
        {
            // Full run: with 3 textures, clicks show pages 1 and 2 and the third click closes the
            // panel. An empty array closes it at once.
            index = 0;
            cnt = (AssetsManager.S.noticeWall).Length;
            if (cnt > 0)
            {
                txture.mainTexture = AssetsManager.S.noticeWall[index];
                txture.MakePixelPerfect();
                txture.shader = Shader.Find("Unlit/Transparent Colored");
            }
            else
            {
                PanelManager.S.Remove(PanelID.PANEL_NOTICEUI);
            }
        }
        else
        {
            // cnt equals index, so the first click makes index i+1, which is not below cnt, and
            // the panel closes; for example, Refresh(2) shows entry 2 for one click. i must be a
            // valid noticeWall index.
            index = cnt = i;
            txture.mainTexture = AssetsManager.S.noticeWall[index];
            txture.MakePixelPerfect();
            txture.shader = Shader.Find("Unlit/Transparent Colored");
        }


    }
}
