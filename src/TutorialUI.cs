/*
 * Drives a step-by-step UI tutorial from the UitutorManager.S.dic table, keyed by the static step
 * counter tStep. Each step shows either a chat view or a pointer view that asks the player to tap
 * a screen rectangle. A single click listener on the background handles both views: it advances
 * tStep, forwards a valid tap to the real control, and then either queues the next step through
 * the GoNext coroutine or destroys the panel. QuitGuid marks the tutorial as done in user data.
 */
using UnityEngine;
using System.Collections;

public class TutorialUI : MonoBehaviour
{
    [SerializeField]
    private UISprite backBg;
    [SerializeField]
    private GameObject pointObj;
    [SerializeField]
    private GameObject pointRoot;
    [SerializeField]
    private TutorChatUI chatRoot;

    public static TutorialUI S;
    public enum TutorState
    {
        POINT,
        CHAT
    }
    private TutorState _state = TutorState.CHAT;
    /// <summary>
    /// Setting the state shows only the matching root and, for POINT, places the pointer for the
    /// current step.
    /// </summary>
    public TutorState state
    {
        get
        {
            return _state;
        }
        set
        {
            _state = value;
            chatRoot.gameObject.SetActive(value == TutorState.CHAT);
            pointRoot.SetActive(value == TutorState.POINT);
            pointObj.SetActive(value == TutorState.POINT);
            if (value == TutorState.POINT)
            {
                RefreshPoint();
            }
        }
    }
    /// <summary>
    /// Static, so the current step survives this panel being destroyed and shown again later.
    /// </summary>
    public static int tStep = 1;
    void Awake()
    {
        S = this;
    }
    void OnDestroy()
    {
        S = null;
    }

    void Start()
    {
        // Scale factor from a 1136-wide layout to the actual screen width; it is applied to y as
        // well below.
        float relative = Screen.width / 1136f;
        UIEventListener.Get(backBg.gameObject).onClick += delegate(GameObject go)
        {
            if (state == TutorState.CHAT)
            {
                chatRoot.DestroyEff();
                UitutorModel db = UitutorManager.S.dic[tStep];
                // skip 2 ends the whole tutorial, skip 1 moves on without a tap, and skip 0
                // switches to the pointer.
                if (db.skip == 2)
                {
                    QuitGuid();
                    return;
                }
                if (db.skip == 1)
                {
                    tStep++;
                    if (db.interrupt == 1)
                    {
                        Destroy(gameObject);
                        return;
                    }
                    StartCoroutine(GoNext());
                    return;
                }
                if (db.skip == 0)
                {
                    state = TutorState.POINT;
                }
            }
            else
            {
                // Converts the mouse position to layout units centred on the screen. With a
                // 2272-pixel-wide screen, relative is 2, so a click at x 1136 gives 1136 / 2 - 568
                // = 0.
                float x = Input.mousePosition.x / relative - 568;
                float y = Input.mousePosition.y / relative - 320;
                UitutorModel model = UitutorManager.S.dic[tStep];
                // The tap must fall strictly inside the step's rectangle, with y1 as its top edge
                // and y2 as its bottom edge.
                if (x > model.x1 && x < model.x2 && y > model.y2 && y < model.y1)
                {
                    GameObject obj = UICamera.currentCamera.transform.FindChild(model.nofifyObj).gameObject;
                    if (obj == null)
                    {
                        Debug.LogError("obj is null");
                    }
                    // Sends notifyFunc to the named child of the UI camera, so the control under
                    // the pointer reacts as if it had been tapped.
                    UICamera.Notify(obj, model.notifyFunc, null);
                    pointObj.SetActive(false);
                    tStep++;
                    if (model.interrupt == 1)
                    {
                        Destroy(gameObject);
                        if (!UitutorManager.S.dic.ContainsKey(tStep))
                        {
                            QuitGuid();
                        }
                    }
                    else
                    {
                        StartCoroutine(GoNext());
                    }
                }
                else
                {
                    GlobalFunctions.Log("click range");
                }
            }
        };
    }
    public static void Show(int tuStep) {
        // S must be set by the time Load returns, because it is used right after.
        PanelManager.S.Load(PanelID.PANEL_TUTOR, 36);
        S.RefreshChat(tuStep);
    }
    public IEnumerator GoNext()
    {
        if (!UitutorManager.S.dic.ContainsKey(tStep))
        {
            QuitGuid();
            yield break;
        }
        UitutorModel model = UitutorManager.S.dic[tStep];
        PLog.Write(LogType.OTHER, PLog.GetTutorInfo(2, tStep));
        yield return new WaitForSeconds(model.wait);
        state = TutorState.CHAT;
        RefreshChat(tStep);
    }
    public void RefreshChat(int tuStep)
    {
        backBg.alpha = 0.7f;
        if (!UitutorManager.S.dic.ContainsKey(tuStep))
        {
            QuitGuid();
            return;
        }
        UitutorModel uModel = UitutorManager.S.dic[tuStep];
        // A step whose desc is "none" has no chat and goes straight to the pointer.
        if (uModel.desc == "none")
        {
            state = TutorState.POINT;
        }
        else
        {
            chatRoot.Refresh(tStep);
        }
    }
    public void RefreshPoint()
    {
        backBg.alpha = 0;
        UitutorModel uModel = UitutorManager.S.dic[tStep];
        // direction 2 leaves the pointer unrotated; any other value turns it 180 degrees about z.
        pointObj.transform.localEulerAngles = uModel.direction == 2 ? Vector3.zero : new Vector3(0, 0, 180);
        pointRoot.transform.localPosition = new Vector3(uModel.x, uModel.y, 0);
    }

    void QuitGuid()
    {
        // UITutor shows the tutorial only while this value is below 1, so setting it to 1 keeps
        // the tutorial from appearing again.
        UserData.Instance.baseData.uiTutorialProgress = 1;
        UserData.Instance.RefreshBase();
        if (gameObject != null)
        {
            Destroy(gameObject);
        }
    }
}
