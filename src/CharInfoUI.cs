/*
 * Shows a character's info picture in a panel. Refresh records the character and shows either
 * connectLabel (when GameServer reports no connection) or the rotateSpr spinner (when it does). It
 * then starts RefreshTxture, which fetches the picture from an asset bundle named after the
 * character's namepre under AssetsManager.S.url. The close button only removes the panel.
 */
using UnityEngine;
using System.Collections;

public class CharInfoUI : MonoBehaviour {

    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private UILabel connectLabel;
    [SerializeField]
    private UISprite rotateSpr;
    [SerializeField]
    private UITexture txture;

    private PlayerCharacter playerChr = PlayerCharacter.CHR_DEFAULT;
    void Start() {
        UIEventListener.Get(closeBtn).onClick += (g) => {
            PanelManager.S.Remove(PanelID.PANEL_CHRINFO);
        };
    }

    public void Refresh(PlayerCharacter chr)
    {
        playerChr = chr;
        CharacterModel c = CharacterManager.S.dic[(int)chr];
        bool hasC = GameServer.checkConnection();
        connectLabel.enabled = !hasC;
        rotateSpr.enabled = hasC;

        
        // playerChr is set above so the coroutine builds its URL and asset name from this
        // character.
        StartCoroutine(RefreshTxture());
    }
    IEnumerator RefreshTxture()
    {
        // LoadFromCacheOrDownload with version 2 reuses a cached copy of the bundle while its
        // stored version matches, and downloads it otherwise.
        WWW bundle = WWW.LoadFromCacheOrDownload(AssetsManager.S.url + "chrInfo/" + CharacterManager.S.dic[(int)playerChr].namepre+".assetbundle", 2);
        yield return bundle;
        if (!string.IsNullOrEmpty(bundle.error))
        {
            Debug.LogError("net error: "+bundle.error);
            GameAlert.Show("网络链接异常");
            txture.enabled = false;
        }
        else
        {
            txture.enabled = true;
            txture.shader = Shader.Find("Unlit/Transparent Colored");
            Texture2D txt = bundle.assetBundle.Load(CharacterManager.S.dic[(int)playerChr].namepre, typeof(Texture2D)) as Texture2D;
            txture.mainTexture = txt;
            txture.MakePixelPerfect();
            // Unload(false) frees the bundle but keeps the loaded texture, which is still assigned
            // to txture.
            bundle.assetBundle.Unload(false);
        }
        // Dispose runs on both the error path and the success path.
        bundle.Dispose();
    }
}
