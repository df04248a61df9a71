/*
 * Parent object for all boss assets. Each Load method instantiates a named prefab through
 * GlobalObjects.GameMain, puts it under this transform, sets its local position, unit scale,
 * identity rotation and this object's layer, and in some cases returns it. UnLoadBossAsset
 * destroys every child and then unloads unused resources. It runs on demand from BossAI and again
 * when this manager is destroyed, so assets do not outlive the manager. The static S points at the
 * live instance.
 */
using UnityEngine;

public class BossManager : MonoBehaviour
{
    public static BossManager S = null;

    [HideInInspector]
    public GameObject birdObj;

    void Awake()
    {
        S = this;
    }

    void OnDestroy()
    {
        UnLoadBossAsset();
        S = null;
    }

    public GameObject LoadStreetBossAsset()
    {
        // The street boss is placed at local (960, 580) and returned, so the caller can set it up
        // further.
        GameObject instObj = GlobalObjects.GameMain.LoadStreetBossAsset("Boss");
        instObj.transform.parent = transform;
        instObj.transform.localPosition = new Vector3(960, 580, 0);
        instObj.transform.localScale = new Vector3(1f, 1f, 1f);
        instObj.transform.localRotation = Quaternion.identity;
        instObj.layer = gameObject.layer;
        return instObj;
    }

    public void LoadSpaceBossAsset()
    {
        GameObject instObj = GlobalObjects.GameMain.LoadSpaceBossAsset("Boss");
        instObj.transform.parent = transform;
        instObj.transform.localPosition = new Vector3(1000, 520, 0);
        instObj.transform.localScale = new Vector3(1f, 1f, 1f);
        instObj.transform.localRotation = Quaternion.identity;
        instObj.layer = gameObject.layer;

        // The same variable is reused for the second prefab. The shuttle starts up and to the
        // left, at (-350, 850).
        instObj = GlobalObjects.GameMain.LoadSpaceBossAsset("Shuttle");
        instObj.transform.parent = transform;
        instObj.transform.localPosition = new Vector3(-350, 850, 0);
        instObj.transform.localScale = new Vector3(1f, 1f, 1f);
        instObj.transform.localRotation = Quaternion.identity;
        instObj.layer = gameObject.layer;

        // Loading the space boss also makes sure the ShinChan action object exists.
        LoadShinAction();
    }

    public void LoadShinAction()
    {
        // It is loaded only when no instance has registered itself. Its parent is not changed;
        // only its scale, rotation and layer are set.
        if (Shinchan_SpaceAction.S == null)
        {
            GameObject temp = GlobalObjects.GameMain.LoadSpaceBossAsset("ShinChan_Action");
            temp.transform.localScale = new Vector3(1f, 1f, 1f);
            temp.transform.localRotation = Quaternion.identity;
            temp.layer = gameObject.layer;
        }
    }

    public GameObject LoadSpaceShuttleBullet()
    {
        GameObject instObj = GlobalObjects.GameMain.LoadSpaceBossAsset("ShuttleButtle");
        instObj.transform.parent = transform;
        instObj.transform.parent = transform;
        instObj.transform.localPosition = new Vector3(1350, 700, 0);
        instObj.transform.localScale = new Vector3(1f, 1f, 1f);
        instObj.transform.localRotation = Quaternion.identity;
        instObj.layer = gameObject.layer;
        return instObj;
    }

    public GameObject LoadSpaceBossEff()
    {
        GameObject instObj = GlobalObjects.GameMain.LoadSpaceBossAsset("eff");
        instObj.transform.parent = transform;
        instObj.transform.parent = transform;
        instObj.transform.localPosition = new Vector3(1000, 560, 0);
        instObj.transform.localScale = new Vector3(1f, 1f, 1f);
        instObj.transform.localRotation = Quaternion.identity;
        instObj.layer = gameObject.layer;
        return instObj;
    }

    public void UnLoadBossAsset()
    {
        // Destroy takes effect at the end of the frame, so childCount does not shrink during the
        // loop and the index reaches every child.
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if ( child.gameObject != null)
            {
                Destroy(child.gameObject);
            }
        }
        // Frees loaded assets that nothing references any more.
        Resources.UnloadUnusedAssets();
    }
}
