/*
 * Runs the pre-level screen, which shows a level's stars, item slots, score and gold bonuses and
 * lucky reward, and builds GameApp.player_deck from the saved character choices. Refresh fills the
 * panel for a level model, and Update refreshes the role red dot and the max-level button every 20
 * frames. The start button picks the main game state from the level id, rebuilds the deck, then
 * runs Start_GamePlay. Start_GamePlay checks crayons and character level, takes any entry cost,
 * and plays a fly-in animation. When that animation ends, it spends a crayon and opens loading.
 * The selected characters are kept in static fields, so they are shared by every instance and
 * outlive the panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class LevelReadyUI : MonoBehaviour
{
    /// <summary>
    /// Indices 0 to 2 are written directly, so at least three sprites are required.
    /// </summary>
    [SerializeField]
    private UISprite[] starSprs;

    [SerializeField]
    private GameObject itemTempObj;

    [SerializeField]
    private GameObject itemsParentObj;

    [SerializeField]
    private GameObject roleSelBtn;

    [SerializeField]
    private GameObject petBtn;

    [SerializeField]
    private GameObject rideBtn;

    [SerializeField]
    private GameObject startGameBtn;

    [SerializeField]
    private UISpriteAnimation startAni;

    [SerializeField]
    private UISprite flyEnergy;

    /// <summary>
    /// Indices 0 and 1 are written directly by PlayFlyLuck.
    /// </summary>
    [SerializeField]
    private UISprite[] flyLucky;

    [SerializeField]
    private LevelSelChrItem chrObj2;

    [SerializeField]
    private GameObject questBtn;

    [SerializeField]
    private GameObject superGiftBtn;

    [SerializeField]
    private LuckyBtnUI lucky;

    [SerializeField]
    private UILabel addScoreLabel;

    [SerializeField]
    private UILabel addGoldLabel;

    [SerializeField]
    private UISprite roleRedPoint;

    [SerializeField]
    private UISprite sceneSpr;

    [SerializeField]
    private UISprite chrMaxPoint;

    [SerializeField]
    private GameObject chrMaxObj;

    [SerializeField]
    private GameObject chrAddObj;

    [SerializeField]
    private UISprite chrAddSprite;

    /// <summary>
    /// Refresh sets this. RefreshStar and RefreshSceneSpr dereference it, so they depend on it
    /// being set.
    /// </summary>
    public LevelModel lm;

    /// <summary>
    /// This holds the slot clones made by RefreshItemList, so ClearItems can destroy them before
    /// the list is rebuilt.
    /// </summary>
    private List<GameObject> itemList = new List<GameObject>();

    public string curSelTag;

    /// <summary>
    /// The main selected character. It is static, so it persists across panel instances. AddPlayers
    /// overwrites it from saved data, and SelPlayer changes it.
    /// </summary>
    private static PlayerCharacter selectChr = PlayerCharacter.CHR_DEFAULT;

    /// <summary>
    /// The second character, which is used only outside General mode.
    /// </summary>
    private static PlayerCharacter selectChr_co;

    private bool start;

    private void Start()
    {
        UIEventListener uIEventListener = UIEventListener.Get(this.chrAddObj);
        uIEventListener.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener.onClick, new UIEventListener.VoidDelegate(delegate (GameObject go)
        {
            this.curSelTag = "ChrAddBtn";
            this.RoleSelect();
        }));
        UIEventListener uIEventListener2 = UIEventListener.Get(this.roleSelBtn.gameObject);
        uIEventListener2.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener2.onClick, new UIEventListener.VoidDelegate(delegate (GameObject go)
        {
            this.curSelTag = "RoleSelBtn";
            this.RoleSelect();
        }));
        UIEventListener uIEventListener3 = UIEventListener.Get(this.startGameBtn.gameObject);
        uIEventListener3.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener3.onClick, new UIEventListener.VoidDelegate(delegate (GameObject go)
        {
            this.ClickStartBtn();
        }));
        UIEventListener uIEventListener4 = UIEventListener.Get(this.petBtn.gameObject);
        uIEventListener4.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener4.onClick, new UIEventListener.VoidDelegate(this.PetClick));
        UIEventListener uIEventListener5 = UIEventListener.Get(this.rideBtn.gameObject);
        uIEventListener5.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener5.onClick, new UIEventListener.VoidDelegate(delegate (GameObject go)
        {
            GameAlert.Show("敬请期待！");
        }));
        UIEventListener uIEventListener6 = UIEventListener.Get(this.chrMaxObj);
        uIEventListener6.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener6.onClick, new UIEventListener.VoidDelegate(delegate (GameObject go)
        {
            // The one-click max-level price depends on the character's max level. A max of 60
            // costs 10, 80 costs 20, and 100 or 120 costs 30, each with its own item id. Any other
            // max level passes 0, 0 and an empty label to DKPay.
            PlayerCharacter curSelChr = LevelReadyUI.selectChr;
            int maxLv = CharacterManager.S.dic[(int)curSelChr].max_level;
            int coin = 0;
            int tp_ID = 0;
            string arg = string.Empty;
            if (maxLv == 60)
            {
                coin = 10;
                tp_ID = 3346;
                arg = "一键满级（60级）";
            }
            else if (maxLv == 80)
            {
                coin = 20;
                tp_ID = 3347;
                arg = "一键满级（80级）";
            }
            else if (maxLv == 100 || maxLv == 120)
            {
                coin = 30;
                tp_ID = 3348;
                arg = "一键满级（100级）";
            }
            GlobalFunctions.DKPay(coin, tp_ID, arg, 0);
        }));
        UIEventListener uIEventListener7 = UIEventListener.Get(this.questBtn.gameObject);
        uIEventListener7.onClick = (UIEventListener.VoidDelegate)Delegate.Combine(uIEventListener7.onClick, new UIEventListener.VoidDelegate(delegate (GameObject go)
        {
            this.ClickQuestBtn();
        }));
        // The super-gift button shows only while getSuperGift is 0.
        this.superGiftBtn.SetActive(UserData.Instance.baseData.getSuperGift == 0);
        // The collider is enabled so that the character item's OnClick can open role selection.
        this.chrObj2.SetCollider(true);
        this.SetMate();
    }

    /// <summary>
    /// This overload forwards the panel's own GameObject. The GameObject overload ignores its
    /// argument and only loads the pet panel.
    /// </summary>
    private void PetClick()
    {
        this.PetClick(base.gameObject);
    }

    private void PetClick(GameObject go)
    {
        PanelManager.S.Load(PanelID.PANEL_UI_PET, 3, false);
    }

    /// <summary>
    /// General mode shows the level's scene art and hides the second-character button. Every other
    /// mode does the reverse.
    /// </summary>
    private void SetMate()
    {
        if (GameApp.levelMode == LevelMode.General)
        {
            this.chrAddObj.SetActive(false);
            this.sceneSpr.gameObject.SetActive(true);
            this.RefreshSceneSpr();
        }
        else
        {
            this.chrAddObj.SetActive(true);
            this.sceneSpr.gameObject.SetActive(false);
        }
    }

    private void Update()
    {
        // This runs on every 20th frame. At 60 fps that is three refreshes a second, instead of
        // rescanning every character each frame.
        if (Time.frameCount % 20 == 0)
        {
            this.RefreshRedPoint();
            this.RefreshMaxChr();
        }
    }

    /// <summary>
    /// The current map must have a stage entry. Otherwise an error is logged and no panel opens.
    /// The character-gift panel appears once, on the first level-mode selection while the gift is
    /// unclaimed, because the flag is cleared and saved straight away.
    /// </summary>
    public void RoleSelect()
    {
        int map;
        int condition;
        GlobalFunctions.GetCurrLevel(out map, out condition);
        if (!StageManager.S.dic.ContainsKey(map))
        {
            Debug.LogError("map: " + map);
        }
        else
        {
            GameObject gameObject = PanelManager.S.Load(PanelID.PANEL_LEVEL_CHAR, 4, false);
            ChrSelUI component = gameObject.GetComponent<ChrSelUI>();
            component.Refresh();
            if (UserData.Instance.exData1.getChrGift != 1 && UserData.Instance.exData1.isChrSelectFirst_level)
            {
                PanelManager.S.Load(PanelID.PANEL_CHARGIFT, 8, true);
                UserData.Instance.exData1.isChrSelectFirst_level = false;
                UserData.Instance.RefreshBase();
            }
        }
    }

    /// <summary>
    /// A para of 0 is treated as a paid purchase. The selected owned character gets its level and
    /// skill level set to its max_level. An activity count is added, and the task reward panel
    /// opens if a character level-up task is now done. Other para values, or an unowned character,
    /// change nothing.
    /// </summary>
    public void OnMaxPayCall(int para, object pa)
    {
        if (para == 0)
        {
            PlayerCharacter curSelChr = LevelReadyUI.selectChr;
            UserData instance = UserData.Instance;
            if (instance.FindCharacter(curSelChr) != null)
            {
                CharacterData characterData = instance.FindCharacter(curSelChr);
                int num = CharacterManager.S.dic[(int)curSelChr].max_level;
                characterData.SetLv(num);
                characterData.skillLevel = num;
                instance.RefreshChrInfo(curSelChr);
                instance.baseData.AddActivePara(ActivePara.LVUP);
                if (TaskMgr.S.taskModel.type == TaskType.CHR_LVUP && TaskMgr.S.IsTaskDone())
                {
                    GameObject gameObject = PanelManager.S.Load(PanelID.PANEL_TASK_RWD, 20, false);
                    TaskRwdUI component = gameObject.GetComponent<TaskRwdUI>();
                    component.Refresh();
                }
            }
        }
    }

    /// <summary>
    /// The button shows only when a character is selected and MaxLevel is false. The active checks
    /// avoid calling SetActive when the state would not change.
    /// </summary>
    private void RefreshMaxChr()
    {
        UserData instance = UserData.Instance;
        PlayerCharacter curSelChr = LevelReadyUI.selectChr;
        if (curSelChr != PlayerCharacter.NONE && !this.MaxLevel(curSelChr))
        {
            if (this.chrMaxObj.active != true)
            {
                this.chrMaxObj.SetActive(true);
            }
        }
        else if (this.chrMaxObj.active != false)
        {
            this.chrMaxObj.SetActive(false);
        }
    }

    /// <summary>
    /// This returns false for a character the player does not own, because FindCharacter returns
    /// null for it.
    /// </summary>
    private bool MaxLevel(PlayerCharacter chr)
    {
        UserData instance = UserData.Instance;
        CharacterData characterData = instance.FindCharacter(chr);
        return characterData != null && characterData.characterLevel >= CharacterManager.S.dic[(int)chr].max_level;
    }

    /// <summary>
    /// The red dot lights if any locked character's unlock price is affordable, or if any unlocked
    /// character's next-level upgrade is affordable. The flag is only ever set to true inside the
    /// loop, so a single hit decides the result.
    /// </summary>
    private void RefreshRedPoint()
    {
        // Unity's overloaded equality makes a destroyed component compare equal to null, so this
        // stops the method once the panel has been destroyed.
        if (this == null)
        {
            return;
        }
        UserData instance = UserData.Instance;
        bool flag = false;
        List<CharacterData> allCharacterArray = instance.allCharacterArray;
        for (int i = 0; i < allCharacterArray.Count; i++)
        {
            if (!allCharacterArray[i].unlockCheck)
            {
                // A price has the form prefix_amount, and it must contain an underscore for
                // array[1] to exist. For example, "c_500" checks coins against 500, and any prefix
                // other than "c" checks diamonds. If the amount does not parse, num stays 0, and
                // any balance passes.
                string[] array = CharacterManager.S.dic[(int)allCharacterArray[i].characterID].price.Split(new char[]
                {
                    '_'
                });
                int num = 0;
                int.TryParse(array[1], out num);
                if (array[0].Equals("c"))
                {
                    if (instance.baseData.coinNum >= num)
                    {
                        flag = true;
                        break;
                    }
                }
                else if (instance.baseData.sumDiamondNum >= num)
                {
                    flag = true;
                    break;
                }
            }
            else
            {
                int characterLevel = UserData.Instance.FindCharacter(allCharacterArray[i].characterID).characterLevel;
                string text = "C_100";
                // The cost is looked up for level + 1, so a table entry must exist one level past
                // each unlocked character's current level. Here the prefix "C" means coins and
                // anything else means diamonds.
                AddcharacterModel addcharacterModel = AddcharacterManager.S.dic[characterLevel + 1];
                text = addcharacterModel.consume;
                string[] array = text.Split(new char[]
                {
                    '_'
                });
                int num = 0;
                int.TryParse(array[1], out num);
                if (array[0].Equals("C"))
                {
                    if (instance.baseData.coinNum >= num)
                    {
                        flag = true;
                    }
                }
                else if (instance.baseData.sumDiamondNum >= num)
                {
                    flag = true;
                }
            }
        }
        // The sprite is written only when the state changes, so an unchanged dot is not touched
        // every 20 frames.
        if (this.roleRedPoint.enabled != flag)
        {
            this.roleRedPoint.enabled = flag;
        }
    }

    private void ClickQuestBtn()
    {
        GameObject gameObject = PanelManager.S.Load(PanelID.GAME_QUEST, 4, false);
        GameQuestUI component = gameObject.GetComponent<GameQuestUI>();
        // The quest panel is filled for GameApp.levelId, not for lm.
        component.Refresh(GameApp.levelId, false);
    }

    /// <summary>
    /// This takes the cost of item 513 from coins, floors the balance at zero, saves, and then adds
    /// one of the item.
    /// </summary>
    private void ClickBuyRelayItem()
    {
        UserData instance = UserData.Instance;
        ItemModel itemModel = ItemManager.S.dic[513];
        int num = 0;
        num = instance.baseData.coinNum;
        instance.baseData.coinNum -= itemModel.cost;
        if (instance.baseData.coinNum < 0)
        {
            instance.baseData.coinNum = 0;
        }
        instance.RefreshBase();
        instance.AddItemCnt(513, 1);
        GameAlert.Show("购买成功");
    }

    private void ClickStartBtn()
    {
        // A start under way ignores further presses, before the deck is rebuilt or an entry charged.
        if (this.start)
        {
            return;
        }
        // The hundreds digit picks the map. For example, level 203 gives 2, which is SPACE, or
        // SPACE_BOSS when the level's type is 2. Maps outside 1 to 4 leave mainState as it was.
        int num = GameApp.levelId;
        int num2 = num / 100;
        int type = LevelManager.S.dic[num].type;
        if (num2 == 1)
        {
            if (type != 2)
            {
                GameState.S.mainState = MainState.NORMAL;
            }
            else
            {
                GameState.S.mainState = MainState.NORMAL_BOSS;
            }
        }
        else if (num2 == 2)
        {
            if (type != 2)
            {
                GameState.S.mainState = MainState.SPACE;
            }
            else
            {
                GameState.S.mainState = MainState.SPACE_BOSS;
            }
        }
        else if (num2 == 3)
        {
            if (type != 2)
            {
                GameState.S.mainState = MainState.JUNGLE;
            }
            else
            {
                GameState.S.mainState = MainState.JUNGLE_BOSS;
            }
        }
        else if (num2 == 4)
        {
            if (type != 2)
            {
                GameState.S.mainState = MainState.OCEAN;
            }
            else
            {
                GameState.S.mainState = MainState.OCEAN_BOSS;
            }
        }
        // The deck is rebuilt from the saved choices before the checks run. HanderGoldEntrance and
        // the level-101 step may then drop its second entry.
        this.AddPlayers();
        this.Start_GamePlay();
    }

    /// <summary>
    /// lm is set first because RefreshStar, and SetMate through RefreshSceneSpr, read it. The intro
    /// sound plays after AddPlayers, so it is the sound of the character that AddPlayers just
    /// restored.
    /// </summary>
    public void Refresh(LevelModel _lm)
    {
        this.lm = _lm;
        this.RefreshItemList();
        this.RefreshStar();
        this.AddPlayers();
        this.HanderLuckyUI();
        this.SetMate();
        ChrSoundManager.S.Play(LevelReadyUI.selectChr, ChrSndType.SND_INTRO);
    }

    private void RefreshSceneSpr()
    {
        // A display value of "none" hides the scene sprite. Any other value is used as the sprite
        // name.
        if (this.lm.display.Equals("none"))
        {
            this.sceneSpr.enabled = false;
        }
        else
        {
            this.sceneSpr.enabled = true;
            this.sceneSpr.spriteName = this.lm.display;
            this.sceneSpr.MakePixelPerfect();
        }
    }

    /// <summary>
    /// The bonus labels always follow pc1. The displayed model and selectChr change only when pc1
    /// differs from what the item already shows. The lucky reward is refreshed when pc1's numeric
    /// value equals the lucky model's quality. If pc2 is given, the second-character sprite is
    /// shown with its ui_name plus "_co", and nothing further is done when pc2 has no model.
    /// </summary>
    public void SelPlayer(PlayerCharacter pc1, PlayerCharacter pc2 = PlayerCharacter.NONE)
    {
        this.RefreshAddChr(pc1);
        if (pc1 != this.chrObj2.getChr())
        {
            this.chrObj2.Refresh(pc1, true);
            LevelReadyUI.selectChr = pc1;
            if (this.lucky.luckyModel == null)
            {
                Debug.LogWarning("lucky model is null");
            }
            else
            {
                Debug.LogError(string.Concat(new object[]
                {
                    "chance: ",
                    this.lucky.luckyModel.chance,
                    " model: ",
                    (int)pc1
                }));
            }
            if (this.lucky.luckyModel != null && (int)pc1 == this.lucky.luckyModel.quality)
            {
                this.lucky.Refresh(LuckyrewardManager.S.dic[GlobalFunctions.GetLuckyChrRwd()]);
            }
        }
        if (pc2 != PlayerCharacter.NONE)
        {
            this.chrAddSprite.gameObject.SetActive(true);
            LevelReadyUI.selectChr_co = pc2;
            if (!CharacterManager.S.dic.ContainsKey((int)LevelReadyUI.selectChr_co))
            {
                return;
            }
            CharacterModel characterModel = CharacterManager.S.dic[(int)LevelReadyUI.selectChr_co];
            if (characterModel != null)
            {
                this.chrAddSprite.spriteName = characterModel.ui_name + "_co";
                this.chrAddSprite.MakePixelPerfect();
            }
        }
    }

    /// <summary>
    /// The character must be owned, because FindCharacter's result is used without a null check.
    /// The bonuses are counted in tenths of a percent. For example, a table score of 50 plus 3 pet
    /// points times 10 gives 80, which shows "+8%". Gold VIP adds 100 more, which makes it 18%.
    /// </summary>
    public void RefreshAddChr(PlayerCharacter chr)
    {
        int num = UserData.Instance.FindCharacter(chr).characterLevel;
        // This uses the table row for the current level, whereas RefreshRedPoint uses the row for
        // the next level.
        AddcharacterModel addcharacterModel = AddcharacterManager.S.dic[num];
        int num2 = 0;
        int num3 = 0;
        if (addcharacterModel != null)
        {
            num2 = addcharacterModel.score + GameTools.GetPetsAddScore() * 10;
            num3 = addcharacterModel.coin + GameTools.GetPetsAddCoin() * 10;
            string text;
            string text2;
            if (UserData.Instance.exData1.isGoldVip)
            {
                text = "金币  [ffff00]+" + (float)(num3 + 100) / 10f + "%[-]";
                text2 = "得分  [ffff00]+" + (float)(num2 + 100) / 10f + "%[-]";
            }
            else
            {
                text = "金币  [ffff00]+" + (float)num3 / 10f + "%[-]";
                text2 = "得分  [ffff00]+" + (float)num2 / 10f + "%[-]";
            }
            this.addGoldLabel.text = text;
            this.addScoreLabel.text = text2;
        }
    }

    public void RefreshPetUI()
    {
        this.RefreshAddChr(LevelReadyUI.selectChr);
    }

    /// <summary>
    /// Items placed at 1 or 3 are skipped. The rest are stacked downward 85 units apart, starting
    /// at y 115, so they sit at 115, 30, -55 and so on, in dictionary enumeration order.
    /// </summary>
    public void RefreshItemList()
    {
        int num = 0;
        this.ClearItems();
        using (Dictionary<int, ItemModel>.Enumerator enumerator = ItemManager.S.dic.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                KeyValuePair<int, ItemModel> current = enumerator.Current;
                if (current.Value.place != 1)
                {
                    if (current.Value.place != 3)
                    {
                        GameObject gameObject = NGUITools.AddChild(this.itemsParentObj, this.itemTempObj);
                        gameObject.transform.localPosition = new Vector3(0f, (float)(115 - 85 * num), -6f);
                        ItemSlot component = gameObject.GetComponent<ItemSlot>();
                        if (component != null)
                        {
                            component.Refresh(current.Key);
                        }
                        this.itemList.Add(gameObject);
                        num++;
                    }
                }
            }
        }
    }

    private void ClearItems()
    {
        for (int i = 0; i < this.itemList.Count; i++)
        {
            // Destroy removes the objects at the end of the frame. Clearing the list right away
            // stops them from being destroyed a second time.
            UnityEngine.Object.Destroy(this.itemList[i]);
        }
        this.itemList.Clear();
    }

    /// <summary>
    /// A star field equal to 1 shows "star", and any other value shows "star2". A level with no
    /// saved record shows three empty stars.
    /// </summary>
    public void RefreshStar()
    {
        UserData instance = UserData.Instance;
        if (instance.levelItems.ContainsKey(this.lm.id))
        {
            for (int i = 0; i < this.starSprs.Length; i++)
            {
                this.starSprs[0].spriteName = ((instance.levelItems[this.lm.id].star1 != 1) ? "star2" : "star");
                this.starSprs[1].spriteName = ((instance.levelItems[this.lm.id].star2 != 1) ? "star2" : "star");
                this.starSprs[2].spriteName = ((instance.levelItems[this.lm.id].star3 != 1) ? "star2" : "star");
            }
        }
        else
        {
            this.starSprs[0].spriteName = "star2";
            this.starSprs[1].spriteName = "star2";
            this.starSprs[2].spriteName = "star2";
        }
    }

    /// <summary>
    /// General mode always builds a two-entry deck: the saved General choice, then the stage's own
    /// character. Other modes add the two saved Difficult choices, each only when it is not NONE,
    /// so the deck holds zero to two entries.
    /// </summary>
    private void AddPlayers()
    {
        if (GameApp.levelMode == LevelMode.General)
        {
            LevelReadyUI.selectChr = (PlayerCharacter)UserData.Instance.exData2.selChr_Level_General;
            GameApp.player_deck.Clear();
            GameApp.player_deck.Add(new PlayDeckData(LevelReadyUI.selectChr));
            GameApp.player_deck.Add(new PlayDeckData(this.GetStageChr()));
            this.chrObj2.Refresh(LevelReadyUI.selectChr, true);
            this.RefreshAddChr(LevelReadyUI.selectChr);
        }
        else
        {
            LevelReadyUI.selectChr = (PlayerCharacter)UserData.Instance.exData2.selChr_Level_Diff;
            LevelReadyUI.selectChr_co = (PlayerCharacter)UserData.Instance.exData2.selChr_Level_Diff2;
            GameApp.player_deck.Clear();
            if (LevelReadyUI.selectChr != PlayerCharacter.NONE)
            {
                GameApp.player_deck.Add(new PlayDeckData(LevelReadyUI.selectChr));
            }
            if (LevelReadyUI.selectChr_co != PlayerCharacter.NONE)
            {
                GameApp.player_deck.Add(new PlayDeckData(LevelReadyUI.selectChr_co));
            }
            this.chrObj2.Refresh(LevelReadyUI.selectChr, true);
            this.RefreshAddChr(LevelReadyUI.selectChr);
            if (LevelReadyUI.selectChr_co != PlayerCharacter.NONE)
            {
                this.chrAddSprite.gameObject.SetActive(true);
                // If the second character has no model, the sprite is left visible with whatever
                // name it had before.
                if (!CharacterManager.S.dic.ContainsKey((int)LevelReadyUI.selectChr_co))
                {
                    return;
                }
                CharacterModel characterModel = CharacterManager.S.dic[(int)LevelReadyUI.selectChr_co];
                if (characterModel != null)
                {
                    this.chrAddSprite.spriteName = characterModel.ui_name + "_co";
                    this.chrAddSprite.MakePixelPerfect();
                }
            }
        }
    }

    private PlayerCharacter GetStageChr()
    {
        // The map comes from the level id's hundreds, so level 305 reads stage 3. A level whose
        // map has no stage entry throws here.
        int map = GameApp.levelId / 100;
        return (PlayerCharacter)StageManager.S.dic[map].character;
    }

    public void HanderLuckyEff()
    {
        this.HanderLuckyUI();
    }

    /// <summary>
    /// The lucky widget shows only when luckyrwd_level is above 0. The model is fetched only in
    /// that case, so the warning is logged exactly when the level is 0 or below.
    /// </summary>
    public void HanderLuckyUI()
    {
        LuckyrewardModel luckyrewardModel = null;
        UserData instance = UserData.Instance;
        this.lucky.gameObject.SetActive(instance.baseData.luckyrwd_level > 0);
        if (instance.baseData.luckyrwd_level > 0)
        {
            luckyrewardModel = LuckyrewardManager.S.dic[instance.baseData.luckyrwd_level];
        }
        if (luckyrewardModel != null)
        {
            this.lucky.Refresh(luckyrewardModel);
        }
        else
        {
            Debug.LogWarning("lm is null " + instance.baseData.luckyrwd_level);
        }
    }

    /// <summary>
    /// Only levels of type 3 cost anything here: 30 tickets on map 1 and 45 on any other map. An
    /// unused daily free entry is spent first. With neither a free entry nor enough tickets, a
    /// message offers the store and the start stops.
    /// </summary>
    private bool HanderEntrance()
    {
        UserData instance = UserData.Instance;
        LevelModel levelModel = LevelManager.S.dic[GameApp.levelId];
        if (levelModel.type == 3)
        {
            int mount;
            if (GameApp.levelId / 100 == 1)
            {
                mount = 30;
            }
            else
            {
                mount = 45;
            }
            if (instance.baseData.freeDayEntrance == 1)
            {
                instance.baseData.freeDayEntrance = 0;
                instance.RefreshBase();
                return true;
            }
            if (instance.baseData.entrainceNum >= mount)
            {
                instance.baseData.entrainceNum -= mount;
                instance.RefreshBase();
                return true;
            }
            MessagePopup.PopupMessage("需要花费" + mount + "张入场券才可以进入", true, new MessagePopup.OnPopupOk(delegate
            {
                PanelManager.S.Load(PanelID.POPUP_STORE_ENTRANCE, 5, false);
            }), null, CertainType.NORMAL, -490);
            return false;
        }
        return true;
    }

    /// <summary>
    /// This runs only after the start animation ends, so a start that is cut short spends no
    /// crayon. ShowFPS.leftTime is set only when the count lands exactly on 4.
    /// </summary>
    private void HanderCray()
    {
        UserData instance = UserData.Instance;
        instance.baseData.crayonNum--;
        if (instance.baseData.crayonNum == 4)
        {
            ShowFPS.leftTime = 300;
        }
    }

    /// <summary>
    /// Levels of type 4 use a free gold entry first, then 20 tickets, which matches the cost shown
    /// by LevelGoldEntrance. After a successful entry the second deck slot is dropped, so these
    /// levels run with one character.
    /// </summary>
    private bool HanderGoldEntrance()
    {
        UserData instance = UserData.Instance;
        LevelModel levelModel = LevelManager.S.dic[GameApp.levelId];
        if (levelModel.type == 4)
        {
            if (instance.exData.goldEntrance > 0)
            {
                instance.exData.goldEntrance--;
                instance.RefreshBase();
                if (GameApp.player_deck.Count >= 2)
                {
                    GameApp.player_deck.RemoveAt(1);
                }
                return true;
            }
            if (instance.baseData.entrainceNum >= 20)
            {
                instance.baseData.entrainceNum -= 20;
                instance.RefreshBase();
                if (GameApp.player_deck.Count >= 2)
                {
                    GameApp.player_deck.RemoveAt(1);
                }
                return true;
            }
            MessagePopup.PopupMessage("需要花费" + 20 + "张入场券才可以进入", true, new MessagePopup.OnPopupOk(delegate
            {
                PanelManager.S.Load(PanelID.POPUP_STORE_ENTRANCE, 5, false);
            }), null, CertainType.NORMAL, -490);
            return false;
        }
        return true;
    }

    /// <summary>
    /// This is the only place the start flag is cleared, so until it is called, ClickStartBtn
    /// ignores presses.
    /// </summary>
    public void ResetStartPlay()
    {
        this.start = false;
    }

    /// <summary>
    /// The checks run in order, and the entry handlers deduct currency before the start flag is set.
    /// ClickStartBtn tests the flag first, so a repeated click neither charges nor replays until
    /// ResetStartPlay is called.
    /// </summary>
    private void Start_GamePlay()
    {
        // The crayon and level checks cost nothing, so they run before the paid checks.
        // HanderEntrance charges only type 3 levels and HanderGoldEntrance only type 4, so at most
        // one of them takes currency.
        if (!GlobalFunctions.CheckCrayEnough())
        {
            return;
        }
        if (!this.CheckChrLv())
        {
            return;
        }
        if (!this.HanderEntrance())
        {
            return;
        }
        if (!this.HanderGoldEntrance())
        {
            return;
        }
        if (!this.start)
        {
            this.start = true;
        }
        else
        {
            return;
        }
        // Back navigation is turned off once the start sequence is committed.
        MainMenuCommon.S.allowBack = false;
        // The energy icon flies from a fixed spot to the start animation over 1.6 seconds. The
        // start animation plays when that flight finishes.
        this.flyEnergy.transform.localPosition = new Vector3(-680f, 240f, -1f);
        UITweener uITweener = TweenPosition.Begin(this.flyEnergy.gameObject, 1.6f, this.startAni.transform.localPosition);
        uITweener.method = UITweener.Method.EaseOut;
        uITweener.onFinished = delegate (UITweener u)
        {
            this.flyEnergy.enabled = false;
            this.startAni.GetComponent<UISprite>().enabled = true;
            this.startAni.PlaySingle();
            // These final steps run only when the start animation completes. ClearAni clears this
            // callback, which skips them.
            this.startAni.playComeEnd = delegate
            {
                string text = "mapLevel_" + GameApp.levelId;
                GlobalFunctions.Log("dbg====>map start game: " + text);
                SdkUtils.Instance.ShinTDGAMissionOnBegin(text);
                this.HanderCray();
                GlobalFunctions.HanderLucky();
                UserData.Instance.RefreshBase();
                MusicPlayer.enable_play = false;
                // Level 101 always runs with the main character only.
                if (GameApp.levelId == 101 && GameApp.player_deck.Count >= 2)
                {
                    GameApp.player_deck.RemoveAt(1);
                }
                GameApp.addStar = false;
                GameApp.firToTerminal = false;
                PopLoadUI.Pop();
                if (LevelManager.S.dic[GameApp.levelId].type == 3)
                {
                    UserData.Instance.baseData.AddActivePara(ActivePara.SPECIAL);
                }
            };
        };
    }

    /// <summary>
    /// General mode is never checked. An addition1 of "N" means no rule. "L_n" passes if either
    /// saved Difficult character reaches level n. For example, with "L_30", a main at level 25 and
    /// a second at 32 passes. The check fails only when the main character is owned and below n,
    /// and the second character is unowned or below n. The number must parse, or int.Parse throws.
    /// </summary>
    private bool CheckChrLv()
    {
        if (GameApp.levelMode == LevelMode.General)
        {
            return true;
        }
        LevelModel levelModel = LevelManager.S.dic[GameApp.levelId];
        string addition = levelModel.addition1;
        if (addition != "N")
        {
            string[] array = addition.Split(new char[]
            {
                '_'
            });
            if (array[0] == "L")
            {
                int num = int.Parse(array[1]);
                CharacterData characterData = UserData.Instance.FindCharacter((PlayerCharacter)UserData.Instance.exData2.selChr_Level_Diff);
                CharacterData characterData2 = UserData.Instance.FindCharacter((PlayerCharacter)UserData.Instance.exData2.selChr_Level_Diff2);
                if (characterData != null && characterData.characterLevel < num && (characterData2 == null || characterData2.characterLevel < num))
                {
                    GameAlert.Show(string.Format("角色等级需要达到{0}级以上", num));
                    return false;
                }
            }
        }
        return true;
    }

    /// <summary>
    /// This empties the shared deck and drops the pending end-of-animation callback, so an
    /// interrupted start does not spend crayons or open loading.
    /// </summary>
    public void ClearAni()
    {
        GameApp.player_deck.Clear();
        this.startAni.playComeEnd = null;
    }

    /// <summary>
    /// Both lucky sprites fly from fixed spots to the start animation in 0.4 seconds. Only the
    /// first tween's finish hides both sprites and replays the start animation.
    /// </summary>
    public void PlayFlyLuck()
    {
        this.flyLucky[0].enabled = true;
        this.flyLucky[1].enabled = true;
        this.flyLucky[0].transform.localPosition = new Vector3(-380f, 320f, -1f);
        this.flyLucky[1].transform.localPosition = new Vector3(280f, 280f, -1f);
        UITweener uITweener = TweenPosition.Begin(this.flyLucky[0].gameObject, 0.4f, this.startAni.transform.localPosition);
        uITweener.method = UITweener.Method.EaseOut;
        UITweener uITweener2 = TweenPosition.Begin(this.flyLucky[1].gameObject, 0.4f, this.startAni.transform.localPosition);
        uITweener2.method = UITweener.Method.EaseOut;
        uITweener.onFinished = delegate (UITweener u)
        {
            this.flyLucky[0].enabled = false;
            this.flyLucky[1].enabled = false;
            this.startAni.GetComponent<UISprite>().enabled = true;
            this.startAni.PlaySingle();
        };
    }
}
