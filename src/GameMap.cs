/*
 * Drives the level-select map: a rotatable disc with the level points of maps 1 and 2, a
 * star-reward cage, a toggle between General and Difficult levels, and a NanaKo marker placed near
 * the next boss point. Start wires drag and release on mapSpr to OnRotateBall and OnPressBall,
 * builds the points through LoadMapLevel (which also fills mapItems for the boss lookups), then
 * refreshes the cage and places the marker. Switching mode runs a cloud transition that rebuilds
 * the points while the clouds cover the map. The static rotateMapID links the disc angle to the
 * map whose reward the cage refers to; Difficult mode uses reward id 3 instead.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameMap : MonoBehaviour
{
    private const int screenWidth = 1136;
    /// <summary>
    /// Degrees of rotation per unit of horizontal drag delta in OnRotateBall; a delta of 50 turns
    /// the disc by 5 degrees.
    /// </summary>
    private const float piex = 0.1f;

    [SerializeField]
    private GameObject rotateBall;
    [SerializeField]
    private GameObject tempLevel;
    [SerializeField]
    private GameObject levelParent;
    [SerializeField]
    private UISprite mapSpr;
    [SerializeField]
    private UISprite cageSpr;
    [SerializeField]
    private UILabel cageLabel;
    [SerializeField]
    private UISlider bxSlider;
    [SerializeField]
    private GameObject chrObj;
    [SerializeField]
    private GameObject NanaKoObj;
    [SerializeField]
    private GameObject starObj;
    [SerializeField]
    private GameObject goldEntranceBtn;
    [SerializeField]
    private UISpriteAnimation flyStarEff;
    [SerializeField]
    private UISpriteAnimation lockAni;
    [SerializeField]
    private GameObject lvNormalBtn;
    [SerializeField]
    private GameObject lvSpecialBtn;
    [SerializeField]
    private GameObject cloudLeftObj;
    [SerializeField]
    private GameObject cloudRightObj;
    

    /// <summary>
    /// Level points spawned by LoadMapLevel, in spawn order. GetBossPos and GetBossRotateAngle scan
    /// this list, so they find nothing until LoadMapLevel has run.
    /// </summary>
    private List<MapItem> mapItems = new List<MapItem>();
    private List<MapItem> mapItemsDiff = new List<MapItem>();
    [HideInInspector]
    public int mapId = 1;
    [HideInInspector]
    public int levelId = 101;
    /// <summary>
    /// Map whose star reward the cage refers to. OnPressBall and SetMapAngule set it; OpenMapRwdUI
    /// and ClickBaoxiang read it. Being static, it carries over to the next GameMap instance.
    /// </summary>
    public static int rotateMapID = 1;
    /// <summary>
    /// Static guard that lets JudgeEndLessUnlock show the unlock popup at most once per run, even
    /// though every LoadMapLevel call reaches it.
    /// </summary>
    public static bool hasNoteMap = false;

    void Start()
    {
        // A horizontal drag turns the disc; only delta.x is used.
        UIEventListener.Get(mapSpr.gameObject).onDrag += delegate(GameObject go, Vector2 delta)
        {
            OnRotateBall(delta.x);
        };

        // On release (press false), the final angle picks which map's reward the cage shows.
        UIEventListener.Get(mapSpr.gameObject).onPress += delegate(GameObject go, bool press)
        {
            if (!press)
            {
                OnPressBall();
            }
        };

        UIEventListener.Get(cageSpr.gameObject).onClick += delegate(GameObject go)
        {
            ClickBaoxiang();
        };

        UIEventListener.Get(goldEntranceBtn).onClick += delegate(GameObject go)
        {
            ClickGoldEntrance();
        };

        UIEventListener.Get(lvNormalBtn).onClick += lvNormalClick;
        UIEventListener.Get(lvSpecialBtn).onClick += lvSpecialClick;

        // Re-applies the stored mode so both toggle buttons get the right tint; any mode other
        // than General ends up as Difficult.
        if (GameApp.levelMode == LevelMode.General)
        {
            setLevelType(0);
        }
        else
        {
            setLevelType(1);
        }

        // LoadMapLevel filters levels by the current mode, so setLevelType must run first.
        // mapItems must also be filled before FlyNanaKo runs.
        LoadMapLevel(1);
        LoadMapLevel(2);

        int current_map = 0;
        int current_level = 0;
        GlobalFunctions.GetCurrLevel(out current_level, out current_map);
        RefreshMapRwd(current_level);

        FlyNanaKo();

        // In every other case the disc turns to the current level at once. When the menu state is
        // MAP and a star is pending, the angle is not set here; FlyStar is the method that sets it
        // alongside the star flight.
        if (GameState.S.mainmuenuState != MainMenuState.MAP || !GameApp.addStar)
        {
            InitAngule();
        }
        
    }

    private void lvNormalClick(GameObject go)
    {

        // Already in General: nothing to reload, so no cloud transition plays.
        if (GameApp.levelMode == LevelMode.General)
        {
            return;
        }

        

        PlayCloudEff(0);
    }

    /// <summary>
    /// Parameterless wrapper that calls lvSpecialClick with this object as the sender.
    /// </summary>
    private void SpecialClick()
    {
        lvSpecialClick(this.gameObject);
    }

    private void lvSpecialClick(GameObject go)
    {

        // Already in Difficult: skip the transition.
        if (GameApp.levelMode == LevelMode.Difficult)
        {
            return;
        }

        

        PlayCloudEff(1);
    }

    /// <summary>
    /// Covers the map with two clouds, rebuilds the level points, then uncovers it. Type 0 selects
    /// General and any other value Difficult. setLevelType runs before the tweens, so LoadMapLevel
    /// inside the callback already sees the new mode. The left cloud moves from x 0 to 780 and the
    /// right from 800 to 0, both over 1.2 s with easing, so the map is covered when the left
    /// tween's onFinished fires.
    /// </summary>
    private void PlayCloudEff(int type)
    {
        cloudLeftObj.SetActive(true);
        cloudRightObj.SetActive(true);

        setLevelType(type);

        TweenPosition tp1 = TweenPosition.Begin(cloudLeftObj, 1.2f, new Vector3(780, 0, -10));
        tp1.from = new Vector3(0, 0, -10);
        tp1.method = UITweener.Method.EaseInOut;
        tp1.onFinished = delegate(UITweener ut)
        {
            // Old points are destroyed before the new mode's points are added, so points from both
            // modes never show together.
            NGUITools.RemoveAllChild(levelParent);
            LoadMapLevel(1);
            LoadMapLevel(2);

            int mapid = 0;
            int levelid = 0;
            GlobalFunctions.GetCurrLevel(out mapid, out levelid);
            RefreshMapRwd(mapid);
            SetMapAngule();

            // Second leg: the left cloud goes to -60 and the right back to 800. Both clouds are
            // hidden when the left one arrives.
            TweenPosition tp2 = TweenPosition.Begin(cloudLeftObj, 1.2f, new Vector3(-60, 0, -10));
            tp2.onFinished = delegate(UITweener uu)
            {
                cloudLeftObj.SetActive(false);
                cloudRightObj.SetActive(false);
            };
            TweenPosition.Begin(cloudRightObj,1.2f, new Vector3(800, 0, -10));
        };
        TweenPosition tp3 =  TweenPosition.Begin(cloudRightObj, 1.2f, new Vector3(0, 0, -10));
        tp3.from = new Vector3(800, 0, -10);
        tp3.method = UITweener.Method.EaseInOut;
    }

    /// <summary>
    /// Tints the chosen button white and the other grey through their child sprites named bg and
    /// Sprite, then sets GameApp.levelMode: 0 gives General, every other value gives Difficult.
    /// </summary>
    public void setLevelType(int type)
    {
        if(type == 0)
        {
            lvNormalBtn.transform.FindChild("bg").GetComponent<UISprite>().color = Color.white;
            lvNormalBtn.transform.FindChild("Sprite").GetComponent<UISprite>().color = Color.white;
            lvSpecialBtn.transform.FindChild("bg").GetComponent<UISprite>().color = Color.grey;
            lvSpecialBtn.transform.FindChild("Sprite").GetComponent<UISprite>().color = Color.grey;

            GameApp.levelMode = LevelMode.General;
        }
        else
        {
            lvNormalBtn.transform.FindChild("bg").GetComponent<UISprite>().color = Color.grey;
            lvNormalBtn.transform.FindChild("Sprite").GetComponent<UISprite>().color = Color.grey;
            lvSpecialBtn.transform.FindChild("bg").GetComponent<UISprite>().color = Color.white;
            lvSpecialBtn.transform.FindChild("Sprite").GetComponent<UISprite>().color = Color.white;

            GameApp.levelMode = LevelMode.Difficult;
        }
    }

    /// <summary>
    /// Automatic reward check after a star flight. If the reward for the current map (id 3 in
    /// Difficult) is unclaimed and its stars reach the stage's starCnt, it opens the reward panel,
    /// marks the reward claimed and refreshes the cage. Unlike ClickBaoxiang, it does nothing when
    /// the stars fall short.
    /// </summary>
    void OpenMapRwdUI()
    {
        int rwdid = GameApp.levelMode == LevelMode.Difficult ? 3 : rotateMapID;
            bool hasGetRwd = UserData.Instance.GetMapRwd(rwdid);
            if (!hasGetRwd)
            {
                int max_stars = StageManager.S.dic[rwdid].starCnt;
                int has_stars = UserData.Instance.GetMapStarsCnt(rwdid);
                if(has_stars >= max_stars)
                {
                    GameObject panel = PanelManager.S.Load(PanelID.PANEL_LEVEL_RWD, 5);
                    MapRwdUI ui = panel.GetComponent<MapRwdUI>();
                    ui.Refresh((PlayerCharacter)StageManager.S.dic[rwdid].giveChr);
                    // The reward is marked claimed before RefreshMapRwd, so the cage hides in that
                    // same refresh.
                    UserData.Instance.UpdateMapRwd(rwdid, 1);
                    RefreshMapRwd(rwdid);
                }
                

            }
        
    }

    /// <summary>
    /// Cage tap. An already claimed reward only logs. Enough stars grants the reward exactly as
    /// OpenMapRwdUI does. Otherwise the notice panel is loaded and refreshed with the reward id.
    /// </summary>
    private void ClickBaoxiang()
    {
        int rwdid = GameApp.levelMode == LevelMode.Difficult ? 3 : rotateMapID;
        bool hasGetRwd = UserData.Instance.GetMapRwd(rwdid);
        if(hasGetRwd)
        {
            GlobalFunctions.Log("has get reward");
        }
        else
        {
            int max_stars = StageManager.S.dic[rwdid].starCnt;
            int has_stars = UserData.Instance.GetMapStarsCnt(rwdid);
            // Example: with 36 stars required, 35 owned opens the notice and 36 or more grants the
            // reward.
            if (has_stars >= max_stars)
            {
                GameObject panel = PanelManager.S.Load(PanelID.PANEL_LEVEL_RWD, 5);
                MapRwdUI ui = panel.GetComponent<MapRwdUI>();
                ui.Refresh((PlayerCharacter)StageManager.S.dic[rwdid].giveChr);
                UserData.Instance.UpdateMapRwd(rwdid, 1);
                RefreshMapRwd(rwdid);

                
            }
            else
            {
                GameObject panel = PanelManager.S.Load(PanelID.PANEL_LEVEL_RWD_NOTICE, 5);
                LevelRwdNotice ui = panel.GetComponent<LevelRwdNotice>();
                
                if (ui != null)
                {
                    ui.Refresh(rwdid);
                }
                else
                {
                    Debug.LogError("notice is null");
                }
            }
            
            
        }
        
    }

    private void ClickGoldEntrance()
    {
        GameObject panel = PanelManager.S.Load(PanelID.PANEL_GOLD_ENTRANCE, 15);
        LevelGoldEntrance ui = panel.GetComponent<LevelGoldEntrance>();
        ui.Refresh();
    }

    /// <summary>
    /// Places chrObj 45 units out from the level point along its rotateAngle (converted from
    /// degrees to radians) and copies the point's rotation. An angle of 90 puts it 45 units above
    /// the point.
    /// </summary>
    public void SetShin(MapItem item)
    {
        Vector3 pos = item.transform.localPosition;
        pos.x += 45 * Mathf.Cos(item.rotateAngle * Mathf.PI / 180);
        pos.y += 45 * Mathf.Sin(item.rotateAngle * Mathf.PI / 180);
        chrObj.transform.localPosition = pos;
        chrObj.transform.localEulerAngles = item.transform.localEulerAngles;
    }

    

    /// <summary>
    /// Puts NanaKo 70 units beyond a boss point, rotated to that point's angle minus 90. While the
    /// UI tutorial is early (progress below 1 and step below 4), it glides over 4 s toward map 1's
    /// boss. Otherwise it jumps straight to the boss of the current map.
    /// </summary>
    public void FlyNanaKo()
    {
        if (UserData.Instance.baseData.uiTutorialProgress < 1 && TutorialUI.tStep < 4)
        { 
            Vector3 pos = GetBossPos(1);
            float angle = GetBossRotateAngle(1);
            pos.x += 70 * Mathf.Cos(angle * Mathf.PI / 180);
            pos.y += 70 * Mathf.Sin(angle * Mathf.PI / 180);
            TweenPosition.Begin(NanaKoObj, 4f, pos);
            NanaKoObj.transform.localEulerAngles =new Vector3(0, 0, -90 + angle);
        }
        else
        {
            int mapid = 1;
            int levelid = 101;
            GlobalFunctions.GetCurrLevel(out mapid, out levelid);
            Vector3 pos = GetBossPos(mapid);//原点为地图中心

            float angle = GetBossRotateAngle(mapid);

            NanaKoObj.transform.localEulerAngles = new Vector3(0, 0, -90 + angle);

            pos.x += 70 * Mathf.Cos(angle * Mathf.PI/180);
            pos.y += 70 * Mathf.Sin(angle * Mathf.PI/180);

            NanaKoObj.transform.localPosition = pos;
        }

        
    }

    /// <summary>
    /// Turns the disc's parent by -delta * piex degrees and keeps it within about -2..92. Unity
    /// reports z in 0..360, so a disc just below 0 reads near 360. A rightward drag there snaps it
    /// to 0, and a leftward drag between 90 and 300 snaps it to 90, each with a 0.4 s linear tween.
    /// Example: z 10 with delta 30 gives 7, which is applied; z 1 with delta 40 gives -3, which is
    /// dropped.
    /// </summary>
    public void OnRotateBall(float delta)
    {
        Vector3 angleZ = mapSpr.transform.parent.localEulerAngles;
        if(delta > 0)
        {
            if(angleZ.z > 340)
            {
                angleZ.z = 0;
                UITweener tw = TweenRotation.Begin(mapSpr.transform.parent.gameObject, 0.4f, Quaternion.Euler(angleZ));
                tw.method = UITweener.Method.Linear;
                return;
            }
        }
        else if (delta < 0)
        {
            if (angleZ.z > 90 && angleZ.z < 300)
            {
                angleZ.z = 90;
                UITweener tw = TweenRotation.Begin(mapSpr.transform.parent.gameObject, 0.4f, Quaternion.Euler(angleZ));
                tw.method = UITweener.Method.Linear;
                return;
            }
        }
        

        // A rightward drag (positive delta) lowers z.
        float f = delta * piex;
        angleZ.z -= f;
        if (angleZ.z < -2 || angleZ.z > 92)
            return;
        mapSpr.transform.parent.localEulerAngles = angleZ;
    }

    /// <summary>
    /// Chooses the cage's map from the released angle. Between 0 and 45, or above 358 (slightly
    /// negative), selects map 1; between 45 and 135 selects map 2. Exactly 0, exactly 45 and any
    /// other angle leave rotateMapID unchanged.
    /// </summary>
    public void OnPressBall()
    {
        Vector3 angleZ = mapSpr.transform.parent.localEulerAngles;
        if ((angleZ.z > 0 && angleZ.z < 45) || (angleZ.z > 358))
        {
            rotateMapID = 1;
            RefreshMapRwd(1);
        }
        else if (angleZ.z > 45 && angleZ.z < 135)
        {
            rotateMapID = 2;
            RefreshMapRwd(2);
        }
    }

    /// <summary>
    /// Calls RefreshFree on every active MapItem below this object.
    /// </summary>
    public void RefreshFree()
    {
        MapItem[] items = this.transform.GetComponentsInChildren<MapItem>();
        foreach(MapItem item in items)
        {
            item.RefreshFree();
        }
    }

    /// <summary>
    /// Plays the star animation once; the disc turns to the current level only when the animation
    /// ends.
    /// </summary>
    private void PlayEff()
    {
        flyStarEff.GetComponent<UISprite>().enabled = true;
        flyStarEff.PlaySingle();

        flyStarEff.playComeEnd =  delegate()
        {
            SetMapAngule();
        };
    }

    private void InitAngule()
    {
        SetMapAngule();
    }

    /// <summary>
    /// Turns the disc to the current level. On map 1, levels 1-5 give 0, and from level 6 each
    /// level adds 45/6 degrees in integer math: 110 in General gives (4*45)/6 = 30. Difficult
    /// subtracts 14 first, so 121 gives 7 and then (1*45)/6 = 7. On map 2 the angle is 45 +
    /// level*45/6, so 204 gives 75. Levels past 206 and other maps are left alone. rotateMapID
    /// changes only when an angle is set.
    /// </summary>
    public void SetMapAngule()
    {
        int levelID = 0;
        int mapID = 0;
        GlobalFunctions.GetCurrLevel(out mapID, out levelID);

        GlobalFunctions.Log("dev====>map" + mapID + "&&" + levelID);

        if(levelID / 100 == 1 )
        {
            int trueLevel = levelID - 100;
            trueLevel = GameApp.levelMode == LevelMode.General ? trueLevel : trueLevel-14;
            if(trueLevel >= 6)
            {
                int r = ((trueLevel - 6) * 45) / 6;
                mapSpr.transform.parent.localEulerAngles = new Vector3(0, 0, r);

                rotateMapID = mapID;
                GlobalFunctions.Log("dev====>map test:"+r);
            }
            else
            {
                mapSpr.transform.parent.localEulerAngles = new Vector3(0, 0, 0);
                rotateMapID = mapID;
            }
        }
        else if(levelID / 100 == 2)
        {
            int trueLevel = levelID - 200;
            if(trueLevel <= 6)
            {
                int r = 45 + (trueLevel * 45) / 6;
                mapSpr.transform.parent.localEulerAngles = new Vector3(0, 0, r);
                rotateMapID = mapID;
                GlobalFunctions.Log("dev====>map test:" + r);
            }
        }
    }

    /// <summary>
    /// Runs after a level. In Difficult it only turns the disc. Otherwise it sets the disc to 0 for
    /// a type 4 level, or to 90 * (map - 1) for other levels (lastLevelId 205 gives 90). It then
    /// flies starObj from that level's position, offset by rotateBall, to (490, 130) in 1.2 s, and
    /// finally starts PlayEff, checks the map reward and hides the star.
    /// </summary>
    public void FlyStar()
    {

        if(GameApp.levelMode == LevelMode.Difficult)
        {
            SetMapAngule();
            return;
        }
        

        LevelModel model = LevelManager.S.dic[GameApp.lastLevelId];
        //关卡中已经通过转动了
        if (model.type == 4)
        {
            mapSpr.transform.parent.localEulerAngles = Vector3.zero;
        }
        else
        {
            mapSpr.transform.parent.localEulerAngles = new Vector3(0, 0, 90 * ((GameApp.lastLevelId / 100) - 1));
        }

        starObj.SetActive(true);

        // GetLevelPos returns Vector3.zero for an unknown id, in which case the star starts at
        // rotateBall's position.
        Vector3 sourcePos = GetLevelPos(GameApp.lastLevelId);
        sourcePos += rotateBall.transform.localPosition;

        starObj.transform.position = sourcePos;

        TweenPosition tp = TweenPosition.Begin(starObj, 1.2f, new Vector3(490, 130, 0));
        tp.from = sourcePos;
        tp.onFinished = delegate(UITweener t)
        {
            PlayEff();
            OpenMapRwdUI();
            starObj.SetActive(false);
        };
        

    }

    /// <summary>
    /// Spawns one tempLevel under levelParent for each of the map's levels in the current mode,
    /// skipping type 4 levels. Each point is refreshed with its id and the current level. New
    /// points are appended to mapItems rather than replacing earlier ones. JudgeEndLessUnlock runs
    /// on every call, and hasNoteMap keeps its popup from repeating.
    /// </summary>
    public void LoadMapLevel(int mapid)
    {
        List<int> maplevels = GameMapDataHelper.Instance.GetMapList(mapid);
        int max_map_id = 0;
        int max_level_id = 0;
        GlobalFunctions.GetCurrLevel(out max_map_id, out max_level_id);

        JudgeEndLessUnlock(max_map_id, max_level_id);

        for (int i = 0; i < maplevels.Count; i++)
        {
            LevelModel lv = LevelManager.S.dic[maplevels[i]];
            if (lv != null)
            {
                if (lv.type == 4)
                {
                    continue;
                }
            }

            GameObject obj = NGUITools.AddChild(levelParent, tempLevel);
            MapItem point = obj.GetComponent<MapItem>();
            if (point != null)
            {
                point.Refresh(maplevels[i], max_level_id);
            }
            else
            {
                Debug.LogError("level point component is null!");
            }
            mapItems.Add(point);

        }
    }

    /// <summary>
    /// Returns the position of the first point in mapItems on the given map whose level id is at
    /// least the current level and whose model has type 2. If none matches, returns Vector3.zero
    /// and FlyNanaKo offsets from the origin.
    /// </summary>
    Vector3 GetBossPos(int map)
    {
        int maxlevel, maxmap;
        GlobalFunctions.GetCurrLevel(out maxmap, out maxlevel);
        for (int i = 0; i < mapItems.Count; i++)
        {
            if (mapItems[i].levelid / 100 == map && maxlevel <= mapItems[i].levelid)
            {
                LevelModel lm = LevelManager.S.dic[mapItems[i].levelid];
                if (lm.type == 2)
                {
                    return mapItems[i].transform.localPosition;
                }
            }
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Runs the same search as GetBossPos but returns the point's rotateAngle, or 0. The two
    /// searches must agree so NanaKo is placed and turned for the same point.
    /// </summary>
    float GetBossRotateAngle(int map)
    {
        int maxlevel, maxmap;
        GlobalFunctions.GetCurrLevel(out maxmap, out maxlevel);
        for (int i = 0; i < mapItems.Count; i++)
        {
            if (mapItems[i].levelid / 100 == map && maxlevel <= mapItems[i].levelid)
            {
                LevelModel lm = LevelManager.S.dic[mapItems[i].levelid];
                if (lm.type == 2)
                {
                    return mapItems[i].rotateAngle;
                }
            }
        }
        return 0;
    }

    /// <summary>
    /// Linear scan for the id; returns the model's x and y with z 0, or zero when the id is absent.
    /// </summary>
    Vector3 GetLevelPos(int levelid)
    {
        foreach(KeyValuePair<int,LevelModel> pair in LevelManager.S.dic)
        {
            if(pair.Key == levelid)
            {
                return new Vector3(pair.Value.x, pair.Value.y, 0);
            }
        }

        return Vector3.zero;
    }



    /// <summary>
    /// Two independent steps, in this order. First, on map 1 level 6 with the mode still locked, it
    /// shows the unlock popup once; confirming it unloads all panels, shows the base menu and plays
    /// the lock effect. Second, from map 1 level 6 onward or on any later map, General mode writes
    /// endlessUnlock = 1 and saves. The first step must read endlessUnlock before the second sets
    /// it. Example: 106 shows the popup and unlocks; 203 unlocks silently.
    /// </summary>
    void JudgeEndLessUnlock(int map, int level)
    {

        if(level % 100 == 6 && map == 1 && !GameMap.hasNoteMap)
        {
            if (UserData.Instance.baseData.endlessUnlock == 0)
            {
                // Set before the popup opens, so the second LoadMapLevel call in Start does not
                // queue another one.
                GameMap.hasNoteMap = true;

                MessagePopup.PopupMessage("无尽跑酷模式已解锁！", false, () =>
                {
                    
                    PanelManager.S.UnLoadAll();
                    MainMenuCommon.S.ShowBase(true);
                    GameBaseUI bui = GameObject.FindObjectOfType<GameBaseUI>();
                    if (bui != null)
                    {
                        bui.ShowLockEff();
                    }
                }, null, CertainType.NORMAL, -490);
            }
        }
        UserData ud = UserData.Instance;
        if (map > 1 || level % 100 > 5)
        {

            if (ud.baseData.endlessUnlock == 0)
            {
                if (GameApp.levelMode == LevelMode.General)
                {
                    ud.baseData.endlessUnlock = 1;
                    ud.RefreshBase();
                }
            }

        }
    }

    /// <summary>
    /// Updates the cage for a map, which is always map 3 in Difficult. Once the reward is claimed
    /// the cage hides; otherwise it shows the stage's cage sprite. The label and slider show owned
    /// over required stars: 12 of 36 gives 12/36 and 0.333.
    /// </summary>
    void RefreshMapRwd(int map)
    {
        if(GameApp.levelMode == LevelMode.Difficult)
        {
            map = 3;
        }

        int totalStars = StageManager.S.dic[map].starCnt;
        int hasStars = UserData.Instance.GetMapStarsCnt(map);
        if (UserData.Instance.GetMapRwd(map))
        {
            ShowCage(false);
        }
        else
        {
            ShowCage(true);
            cageSpr.spriteName = StageManager.S.dic[map].cage;
            cageSpr.MakePixelPerfect();
        }
        cageLabel.text = hasStars + "/" + totalStars;
        // Float division: a starCnt of 0 yields NaN or infinity rather than an exception.
        bxSlider.sliderValue = (float)hasStars / (float)totalStars;
    }


    void ShowCage(bool show)
    {

        // Difficult mode always hides the cage and slider, whatever show says.
        if(GameApp.levelMode == LevelMode.Difficult)
        {
            show = false;
        }

        cageSpr.enabled = show;
        bxSlider.gameObject.SetActive(show);
    }

    private void GoLevel1()
    {
        levelId = 101;
        GoLevel();
    }

    private void GoLevel2()
    {
        levelId = 102;
        GoLevel();
    }

    private void GoSpecial1()
    {
        levelId = 115;
        GoLevel();
    }

    /// <summary>
    /// Shows a grant of 5, then adds 5 to entrainceNum and saves.
    /// </summary>
    private void GoSpecialEntrUI()
    {
        GetItemUI.ShowEntrance(5);
        UserData.Instance.baseData.entrainceNum += 5;
        UserData.Instance.RefreshBase();
    }

    /// <summary>
    /// Opens the ready panel for levelId, records it in GameApp.levelId, closes the map panel and
    /// returns the id. levelId must be a key of LevelManager.S.dic.
    /// </summary>
    public int  GoLevel()
    {

        GameObject obj = PanelManager.S.Load(PanelID.PANEL_LEVEL_READY, 1);
        LevelReadyUI ui = obj.GetComponent<LevelReadyUI>();
        if(ui != null)
        {
            ui.Refresh(LevelManager.S.dic[levelId]);
        }
        GameApp.levelId = levelId;
        PanelManager.S.Remove(PanelID.PANEL_LEVEL_MAP);

        return levelId;
    }

    /// <summary>
    /// Shows lockAni's parent for one play and hides it again when the animation ends.
    /// </summary>
    public void ShowLockEff()
    {
        lockAni.transform.parent.gameObject.SetActive(true);
        lockAni.PlaySingle();

        lockAni.playComeEnd = delegate()
        {
            lockAni.transform.parent.gameObject.SetActive(false);
        };
    }

    /// <summary>
    /// Distinct map ids (level id / 100) in order of first appearance; keys 101, 102 and 201 give 1
    /// and 2.
    /// </summary>
    private int[] GetMaps()
    {
        List<int> maps = new List<int>();
        foreach (KeyValuePair<int, LevelModel> pair in LevelManager.S.dic)
        {
            int map = pair.Key / 100;
            if (!maps.Contains(map))
            {
                maps.Add(map);
            }
        }

        return maps.ToArray();
    }

    /// <summary>
    /// Counts every level of the map, in both modes.
    /// </summary>
    private int GetMapCnt(int mapId)
    {
        int total = 0;
        foreach (KeyValuePair<int, LevelModel> pair in LevelManager.S.dic)
        {
            if (pair.Key / 100 == mapId)
            {
                total++;
            }
        }

        return total;
    }

    /// <summary>
    /// Uses the same filter as GameMapDataHelper.GetMapList: type2 0 in General, 1 in any other
    /// mode.
    /// </summary>
    private List<int> GetMapList(int mapId)
    {
        List<int> levels = new List<int>();
        int wantedType = GameApp.levelMode == LevelMode.General ? 0 : 1;
        foreach (KeyValuePair<int, LevelModel> pair in LevelManager.S.dic)
        {
            if (pair.Key / 100 == mapId && pair.Value.type2 == wantedType)
            {
                levels.Add(pair.Key);
            }
        }
        return levels;
    }

}
