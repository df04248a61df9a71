/*
 * Builds and drives a character-pick panel in two modes. Edit mode spawns buttons for six fixed
 * character IDs from UserData.Instance.allCharacterArray. Leader mode spawns buttons for the
 * characters in GameApp.player_deck, gathered in selectChrData. Buttons are cloned from a scene
 * object named "CHR_SELECT_BUTTON", parented to this panel and laid out 170 units apart. Clicks go
 * through ChangeChr, and a confirmation popup's OK handler either rebuilds the deck from
 * deck_edit_list or swaps two deck entries. Teardown destroys the buttons, resets the display
 * while the lists still hold them, then empties the lists.
 */
using System.Collections.Generic;
using UnityEngine;

// キャラ選択ボタン制御
public class PanelCharacterList : MonoBehaviour
{
    /// <summary>
    /// Edit-mode buttons, filled by charaSelectsList and charaSelectsAddList and walked by reset
    /// when edit_deck_mode is true. Only resetArray empties the list, so building twice without it
    /// appends a second row.
    /// </summary>
    public List<ChrSelectButton>       chrSelectButtonArray; // キャラ選択ボタン配列
    /// <summary>
    /// Leader-mode buttons, one per element of selectChrData, built by leaderSelectList.
    /// </summary>
    public List<ChrSelectButton>       chrLeaderButtonArray; // リーダー選択ボタン配列

    /// <summary>
    /// Characters picked in edit mode, in slot order; ApplyToDeck turns each into a new
    /// PlayDeckData and reset clears it. The capacity of 3 given in Start is only an initial size,
    /// not a limit.
    /// </summary>
    public List<PlayerCharacter> deck_edit_list;

    /// <summary>
    /// Character data for the deck entries. selectChrInit fills it from the deck and ApplyToDeck
    /// refills it from tmpCharaArray. Leader mode builds one button per element and reset reads
    /// element 0, so it must be non-empty in that mode.
    /// </summary>
    public List<CharacterData>           selectChrData = new List<CharacterData>();       // 選択キャラ

    /// <summary>
    /// Edit-time character data that ApplyToDeck copies into selectChrData; reset clears it.
    /// </summary>
    public List<CharacterData> tmpCharaArray = new List<CharacterData>();

    public  UISprite selectedSprite; // 選んでるキャラ
    public UILabel  levelLabel;      // 選択キャラレベル表示
    public UILabel  coinLabel;       // 選択キャラコインパーセント表示
    public UILabel  scoreLabel;      // 選択キャラスコアパーセント表示
    public UISprite parsonalSkillSprite1; // 選択キャラスキル画像
    public UISprite parsonalSkillSprite2; // 選択キャラスキル画像

    public ToggleCheck_PAction action1;
    public ToggleCheck_PAction action2;

    public UILabel title;

    /// <summary>
    /// Deck indexes set by ChangeChr in leader mode and read by Swap: from_slot is where the chosen
    /// character sits now and to_slot is the current slot_no. They stay -1 until a leader pick is
    /// confirmed by a popup.
    /// </summary>
    private int       from_slot = -1;
    private int       to_slot = -1;

    /// <summary>
    /// Selects which button list reset walks and which branch ChangeChr and OnPopupOk take. The two
    /// edit-list builders set it true and leaderSelectList sets it false.
    /// </summary>
    public bool    edit_deck_mode = true;

    /// <summary>
    /// Current slot index, set only through setSlot. In leader mode it is Swap's target index; in
    /// edit mode it is the slot whose button ChangeChr releases.
    /// </summary>
    public int     slot_no;               // スロットナンバー

    public bool    selectCheck = true;    // 横の子キャラ用候補選択チェック

    public CharaType selectedChrType;     // 選択後のHomeキャラタイプ

    public PanelCharacterSelectPopUp dlg; // キャラ選択パンフ

    public PanelChrCosList chrCosList;    // キャラ衣装リスト

    public bool addChrCheck;              // 追加チェック

    // Use this for initialization
    void Start () 
    {
        // キャラ選択ボタンの配列初期化
        chrSelectButtonArray = new List<ChrSelectButton>();
        // Start replaces the lists from the field initializers and from the inspector, so anything
        // assigned there is discarded before the first build.
        chrLeaderButtonArray = new List<ChrSelectButton>();

        // キャラデータの初期化
        selectChrData = new List<CharacterData>(); //デッキ状態で表示するキャラ
        tmpCharaArray = new List<CharacterData>(); //編集状態で表示するキャラ
        deck_edit_list = new List<PlayerCharacter>(3);
    }

    /**
* キャラ選択リスト作成
*/
    public void charaSelectsList()
    {
        // Edit mode must be set before the reset() at the end, so reset walks chrSelectButtonArray
        // and shows slot 0.
        edit_deck_mode = true;

        // プレハブ取得
        GameObject chrSelectButton = GameObject.Find("CHR_SELECT_BUTTON");

        // キャラリスト取得
        foreach (CharacterData chrdata in UserData.Instance.allCharacterArray) 
        {
            // Only these six IDs get a button, in the order of allCharacterArray; costume variants
            // such as CHR_Shin_Action appear only in leader mode.
            if (chrdata.characterID == PlayerCharacter.CHR_DEFAULT || chrdata.characterID == PlayerCharacter.CHR_Masao     ||
                chrdata.characterID == PlayerCharacter.CHR_Bochan   || chrdata.characterID == PlayerCharacter.CHR_Kazama    ||
                chrdata.characterID == PlayerCharacter.CHR_Nene     || chrdata.characterID == PlayerCharacter.CHR_Himawari)
            {
                GameObject obj = (GameObject)MonoBehaviour.Instantiate(chrSelectButton);

                ChrSelectButton button = obj.GetComponent<ChrSelectButton>();

                switch (chrdata.characterID)
                {
                    case PlayerCharacter.CHR_DEFAULT:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_DEFAULT, CharaType.CHR_TYPE_SHIN, "chara1", "chara1up", "char_waku_1", "chara1off");
                        break;
                    case PlayerCharacter.CHR_Masao:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Masao, CharaType.CHR_TYPE_MASAO, "chara2", "chara2up", "char_waku_2", "chara2off");
                        break;
                    case PlayerCharacter.CHR_Bochan:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Bochan, CharaType.CHR_TYPE_BOOCHAN, "chara3", "chara3up", "char_waku_3", "chara3off");
                        break;
                    case PlayerCharacter.CHR_Kazama:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Kazama, CharaType.CHR_TYPE_KAZAMA, "chara6", "chara6up", "char_waku_4", "chara6off");
                        break;
                    case PlayerCharacter.CHR_Nene:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Nene, CharaType.CHR_TYPE_NENE, "chara5", "chara5up", "char_waku_5", "chara5off");
                        break;
                    case PlayerCharacter.CHR_Himawari:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Himawari, CharaType.CHR_TYPE_HIMAWARI, "chara4", "chara4up", "char_waku_4", "chara4off");
                        break;
                }

                chrSelectButtonArray.Add(button);
            }
        }

        int btnCounter = 0;

        foreach (ChrSelectButton sel_button in chrSelectButtonArray)
        {
            sel_button.transform.parent = this.transform;
            sel_button.transform.localScale = new Vector3(1, 1, 1);
            // Buttons sit 170 units apart from x = -340, so six buttons land at -340, -170, 0,
            // 170, 340 and 510.
            sel_button.transform.localPosition = new Vector3(-340 + (170 * btnCounter), 0f, -0.5f);
            btnCounter++;
        }

        reset(); //表示初期化
    }

    public void reloadButton()
    {
       
    }

    /**
    * キャラ選択リスト作成
    */
    public void charaSelectsAddList()
    {
        // Builds the same six buttons as charaSelectsList but skips reset. Instead it marks the
        // characters already in the deck as taken and starts at the first free slot.
        edit_deck_mode = true;

        // プレハブ取得
        GameObject chrSelectButton = GameObject.Find("CHR_SELECT_BUTTON");

        // キャラリスト取得
        foreach (CharacterData chrdata in UserData.Instance.allCharacterArray)
        {
            if (chrdata.characterID == PlayerCharacter.CHR_DEFAULT || chrdata.characterID == PlayerCharacter.CHR_Masao     ||
                chrdata.characterID == PlayerCharacter.CHR_Bochan   || chrdata.characterID == PlayerCharacter.CHR_Kazama    ||
                chrdata.characterID == PlayerCharacter.CHR_Nene     || chrdata.characterID == PlayerCharacter.CHR_Himawari)
            {
                GameObject obj = (GameObject)MonoBehaviour.Instantiate(chrSelectButton);

                ChrSelectButton button = obj.GetComponent<ChrSelectButton>();

                switch (chrdata.characterID)
                {
                    case PlayerCharacter.CHR_DEFAULT:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_DEFAULT, CharaType.CHR_TYPE_SHIN, "chara1", "chara1up", "char_waku_1", "chara1off");
                        break;
                    case PlayerCharacter.CHR_Masao:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Masao, CharaType.CHR_TYPE_MASAO, "chara2", "chara2up", "char_waku_2", "chara2off");
                        break;
                    case PlayerCharacter.CHR_Bochan:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Bochan, CharaType.CHR_TYPE_BOOCHAN, "chara3", "chara3up", "char_waku_3", "chara3off");
                        break;
                    case PlayerCharacter.CHR_Kazama:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Kazama, CharaType.CHR_TYPE_KAZAMA, "chara6", "chara6up", "char_waku_4", "chara6off");
                        break;
                    case PlayerCharacter.CHR_Nene:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Nene, CharaType.CHR_TYPE_NENE, "chara5", "chara5up", "char_waku_5", "chara5off");
                        break;
                    case PlayerCharacter.CHR_Himawari:
                        button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Himawari, CharaType.CHR_TYPE_HIMAWARI, "chara4", "chara4up", "char_waku_4", "chara4off");
                        break;
                }

                chrSelectButtonArray.Add(button);
            }
        }

        int count = 0;

        // The outer loop runs in deck order, so count numbers the matched buttons 0, 1, 2 by deck
        // position. Deck entries whose ID has no button here do not advance count.
        foreach (PlayDeckData player_chr in GameApp.player_deck)
        {
            foreach (ChrSelectButton sel_button in chrSelectButtonArray)
            {
                if (player_chr.chr == sel_button.chrData.characterID)
                {
                    // With the collider off the button takes no clicks, so a character already in
                    // the deck cannot be picked again.
                    sel_button.GetComponent<Collider>().enabled = false;
                    sel_button.selected = true;
                    sel_button.chrNumber = count;
                    sel_button.numberSprite.enabled = true;
                    // Numbers above 2 keep whatever sprite name the button already had.
                    switch (sel_button.chrNumber)
                    {
                        case 0: sel_button.numberSprite.spriteName = "num1"; break;
                        case 1: sel_button.numberSprite.spriteName = "num2"; break;
                        case 2: sel_button.numberSprite.spriteName = "num3"; break;
                    }
                    sel_button.numberSprite.enabled = false;

                    // The selected marker is shown only for unlocked characters.
                    if (sel_button.selected && sel_button.chrData.unlockCheck)
                    {
                        sel_button.selectedSprite.enabled = true;
                    }
                    count++;
                }
            }
        }

        // count is both the number of deck characters found and the index of the first empty slot.
        // A deck of two gives setSlot(2) and the third-pick title.
        setSlot(count);

        int btnCounter = 0;

        foreach (ChrSelectButton sel_button in chrSelectButtonArray)
        {
            sel_button.transform.parent = this.transform;
            sel_button.transform.localScale = new Vector3(1, 1, 1);
            sel_button.transform.localPosition = new Vector3(-340 + (170 * btnCounter), 0f, -0.5f);
            btnCounter++;
        }
    }

    /**
    * リーダー選択リスト作成
    */
    public void leaderSelectList( float x )
    {
        edit_deck_mode = false;

        // プレハブ取得
        GameObject chrSelectButton = GameObject.Find("CHR_SELECT_BUTTON");

        // キャラリスト取得
        foreach (CharacterData chrdata in selectChrData)
        {
            // Iterates selectChrData, so selectChrInit has to run first; ShowLeaderSelect does
            // that. An ID not in the switch still gets an instantiated button, but
            // MakeSelectButton is not called on it.
            GlobalFunctions.Log("characterID = " + chrdata.characterID);

            GameObject obj = (GameObject)MonoBehaviour.Instantiate(chrSelectButton);

            ChrSelectButton button = obj.GetComponent<ChrSelectButton>();

            switch (chrdata.characterID)
            {
                case PlayerCharacter.CHR_DEFAULT:
                    button.MakeSelectButton(chrdata, PlayerCharacter.CHR_DEFAULT,       CharaType.CHR_TYPE_SHIN, "chara1",      "chara1up", "char_waku_1", "chara1off");
                    break;
                case PlayerCharacter.CHR_Shin_Action:
                    button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Shin_Action,   CharaType.CHR_TYPE_SHIN, "char_cst_1",  "char_cst_1_up", "char_waku_1", "char_cst_1_off");
                    break;
                case PlayerCharacter.CHR_Shin_Musasabi:
                    button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Shin_Musasabi, CharaType.CHR_TYPE_SHIN, "char_cst_2",  "char_cst_2_up", "char_waku_1", "char_cst_2_off");
                    break;
                case PlayerCharacter.CHR_Masao:
                    button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Masao,         CharaType.CHR_TYPE_MASAO, "chara2",      "chara2up", "char_waku_2", "chara2off");
                    break;
                case PlayerCharacter.CHR_Bochan:
                    button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Bochan,        CharaType.CHR_TYPE_BOOCHAN, "chara3", "chara3up", "char_waku_3", "chara3off");
                    break;
                case PlayerCharacter.CHR_Kazama:
                    button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Kazama,        CharaType.CHR_TYPE_KAZAMA, "chara6", "chara6up", "char_waku_4", "chara6off");
                    break;
                case PlayerCharacter.CHR_Nene:
                    button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Nene,          CharaType.CHR_TYPE_NENE, "chara5", "chara5up", "char_waku_5", "chara5off");
                    break;
                case PlayerCharacter.CHR_Himawari:
                    button.MakeSelectButton(chrdata, PlayerCharacter.CHR_Himawari,      CharaType.CHR_TYPE_HIMAWARI, "chara4", "chara4up", "char_waku_4", "chara4off");
                    break;
            }

            chrLeaderButtonArray.Add(button);
        }

        int btnCounter = 0;
        foreach (ChrSelectButton sel_button in chrLeaderButtonArray)
        {
            sel_button.transform.parent = this.transform;
            sel_button.transform.localScale = new Vector3(1, 1, 1);
            // x comes from the caller; ShowLeaderSelect passes minus half the row width, so three
            // buttons with x = -170 land at -170, 0 and 170.
            sel_button.transform.localPosition = new Vector3(x + (170 * btnCounter), 0f, -0.5f);
            btnCounter++;
        }
        // edit_deck_mode is false here, so reset shows selectChrData[0], the current leader.
        reset();
    }
    /**
    * 表示の初期化
    */
    public void reset()
    {
        // Pending edit picks are dropped, so any choice not yet applied is lost.
        deck_edit_list.Clear();

        tmpCharaArray.Clear();

        // 衣装ボタン消去、リスト初期化
        chrCosList.buttonHide();
        // The costume buttons are hidden and their list emptied, so no costume row from a previous
        // pick stays on screen.
        chrCosList.Clear();

        selectCheck = true;

        if (edit_deck_mode)
        {
            // 選択ボタンを初期化リセット
            foreach (ChrSelectButton selButton in chrSelectButtonArray)
            {
                selButton.numberReset();
                selButton.selectedReset();
            }

            // Returns to slot 0 and the leader title. It then shows allCharacterArray[0]'s level
            // and percentages with CHR_DEFAULT as the ID, so that array must be non-empty.
            setSlot(0);

            // 0番目のキャラの情報を表示
            selectCharacter(0, PlayerCharacter.CHR_DEFAULT, UserData.Instance.allCharacterArray[0].characterLevel, UserData.Instance.allCharacterArray[0].coinPersent, UserData.Instance.allCharacterArray[0].scorePersent);

        }
        else
        {
            // 選択ボタンを初期化リセット
            foreach (ChrSelectButton selButton in chrLeaderButtonArray)
            {
                selButton.numberReset();
                selButton.selectedReset();
            }

            // Shows the first deck character, the current leader; selectChrData[0] must exist.
            setSlot(0);

            // 0番目のキャラの情報を表示
            selectLeaderCharacter(selectChrData[0].characterID, selectChrData[0].characterLevel, selectChrData[0].coinPersent, selectChrData[0].scorePersent, selectChrData[0].characterDescription);
        }
    }

    public void resetPush()
    {
        reset();
    }

    /// <summary>
    /// Destroys the button objects of both lists but leaves their references in the lists. Unity
    /// destroys objects at the end of the frame, so reset can still call into them before
    /// resetArray empties the lists.
    /// </summary>
    public void resetButton()
    {
        foreach (ChrSelectButton selButton in chrSelectButtonArray)
        {
            Destroy(selButton.transform.gameObject);
        }
        foreach (ChrSelectButton Button in chrLeaderButtonArray)
        {
            Destroy(Button.transform.gameObject);
        }
    }

    public void resetArray()
    {
        chrSelectButtonArray.Clear();
        chrLeaderButtonArray.Clear();
    }

    /// <summary>
    /// The order is: destroy the buttons, reset the display while the lists still hold them, empty
    /// the lists so the next build starts fresh. dlg.Hide then runs the same three calls again and
    /// moves the panel back.
    /// </summary>
    public void HidePopup()
    {
        resetButton();
        reset();
        resetArray();
        dlg.Hide();
    }

    /// <summary>
    /// Slots 0–2 choose the title text from TextResManager. Any other value leaves the title as it
    /// was but is still stored in slot_no.
    /// </summary>
    public void setSlot(int slot_no)
    {
        switch(slot_no)
        {
            case 0:
                title.text = TextResManager.instance.Get("SELECT_LEADER");
                break;
            case 1:
                title.text = TextResManager.instance.Get("SELECT_CHR2");
                break;
            case 2:
                title.text = TextResManager.instance.Get("SELECT_CHR3");
                break;
        }

        // The parameter shadows the field, so "this." is needed to store it.
        this.slot_no = slot_no;
    }

    /**
* リーダーキャラ選択
*/
    public void selectLeaderCharacter(PlayerCharacter chr, int level, float coinParsent, float scoreParsent, string chrText)
    {
        GlobalFunctions.Log("selectLeaderCharacter()");

        // Starts from a NONE entry so equip_data is never null when chr is not in the deck. The
        // search stops at the first deck entry with this ID.
        PlayDeckData equip_data = new PlayDeckData(PlayerCharacter.NONE);
        foreach (PlayDeckData chr_data in GameApp.player_deck)
        {
            if (chr_data.chr == chr)
            {
                equip_data = chr_data;
                break;
            }
        }

        // IDs outside this switch keep the previous sprite names.
        switch (chr)
        {
            case PlayerCharacter.CHR_DEFAULT:
                selectedSprite.spriteName = "chara1big";
                parsonalSkillSprite1.spriteName = "icon_shinchan_ketudake 1";
                parsonalSkillSprite2.spriteName = "icon_shinchan_ketudake 1";
                break;
            case PlayerCharacter.CHR_Shin_Action:
                selectedSprite.spriteName = "chara1big1";
                parsonalSkillSprite1.spriteName = "icon_shinchan_ketudake 1";
                parsonalSkillSprite2.spriteName = "icon_shinchan_ketudake 1";
                break;
            case PlayerCharacter.CHR_Shin_Musasabi:
                selectedSprite.spriteName = "chara1big2";
                parsonalSkillSprite1.spriteName = "icon_shinchan_ketudake 1";
                parsonalSkillSprite2.spriteName = "icon_shinchan_ketudake 1";
                break;
            case PlayerCharacter.CHR_Masao:
                selectedSprite.spriteName = "chara2big";
                parsonalSkillSprite1.spriteName = "icon_6-6";
                parsonalSkillSprite2.spriteName = "icon_5-5";
                break;
            case PlayerCharacter.CHR_Bochan:
                selectedSprite.spriteName = "chara3big";
                parsonalSkillSprite1.spriteName = "icon_bo_hanamizu03";
                parsonalSkillSprite2.spriteName = "icon_7-7";
                break;
            case PlayerCharacter.CHR_Kazama:
                selectedSprite.spriteName = "chara6big";
                parsonalSkillSprite1.spriteName = "icon_1-1";
                parsonalSkillSprite2.spriteName = "icon_2-2";
                break;
            case PlayerCharacter.CHR_Nene:
                selectedSprite.spriteName = "chara5big";
                parsonalSkillSprite1.spriteName = "icon_4-4";
                parsonalSkillSprite2.spriteName = "icon_3-3";
                break;
            case PlayerCharacter.CHR_Himawari:
                selectedSprite.spriteName = "chara4big";
                parsonalSkillSprite1.spriteName = "icon_himawari_shirorolling";
                parsonalSkillSprite2.spriteName = "icon_himawari_shirorolling";
                break;
        }

        parsonalSkillSprite1.enabled = true;
        // The chained assignment gives action2's collider and both enabled flags one value. The
        // second skill is shown and selectable only from level 10: level 9 hides it and level 10
        // shows it.
        parsonalSkillSprite2.enabled = action2.GetComponent<Collider>().enabled = parsonalSkillSprite2.enabled = level >= 10;
        // equip_data keeps its NONE value when the character is not in the deck. Action1 is
        // checked in that case, and also when the deck entry has action 0 or the second skill is
        // still locked; every other case checks action2.
        if ((int)equip_data.chr == 0 || ((equip_data.equiped_action_no == 0) || !parsonalSkillSprite2.enabled))
        {
            action1.TryCheck();
        }
        else
        {
            action2.TryCheck();
        }

        levelLabel.text = level.ToString();
        coinLabel.text = coinParsent.ToString();
        scoreLabel.text = scoreParsent.ToString();
    }

    /**
    * キャラ選択
    */
    public void selectCharacter(int slot_num, PlayerCharacter chr, int level, float coinParsent, float scoreParsent)
    {
        // 名称に従って、Homeのキャラタイプを指定
        switch (chr)
        {
            // Maps the six base IDs to their home display type; any other ID, such as a costume
            // variant, leaves selectedChrType as it was.
            case PlayerCharacter.CHR_DEFAULT:
                selectedChrType = CharaType.CHR_TYPE_SHIN;
                break;
            case PlayerCharacter.CHR_Masao:
                selectedChrType = CharaType.CHR_TYPE_MASAO;
                break;
            case PlayerCharacter.CHR_Bochan:
                selectedChrType = CharaType.CHR_TYPE_BOOCHAN;
                break;
            case PlayerCharacter.CHR_Kazama:
                selectedChrType = CharaType.CHR_TYPE_KAZAMA;
                break;
            case PlayerCharacter.CHR_Nene:
                selectedChrType = CharaType.CHR_TYPE_NENE;
                break;
            case PlayerCharacter.CHR_Himawari:
                selectedChrType = CharaType.CHR_TYPE_HIMAWARI;
                break;
        }   

        // Only the slot number reaches the costume list builder.
        chrCosList.charaCosSelectsList(slot_num);
    }


    /// <summary>
    /// Click handler for a character button. Edit mode releases the button holding the active slot
    /// and opens the costume list for it. Leader mode goes on only when chr is already in the deck:
    /// it stores the swap pair, previews the character and asks for confirmation.
    /// </summary>
    public void ChangeChr(PlayerCharacter chr, UISprite sprite , int level, float coinParsent, float scoreParsent, CharacterData data )
    {
        if ( edit_deck_mode )
        {
            foreach (ChrSelectButton selButton in chrSelectButtonArray)
            {
                // Buttons are matched by the slot number they carry, not by character, so the
                // earlier pick for this slot is released.
                if (slot_no == selButton.chrNumber)
                {
                    selButton.numberReset();
                    selButton.selectedReset();
                }
            }

            GlobalFunctions.Log("this.slot_no " + this.slot_no);

            selectCharacter(slot_no, chr, level, coinParsent, scoreParsent);

            chrCosList.buttonShow();
        }
        else
        {
            int found_slot_idx;
            // A character that is not in the deck does nothing here.
            if ( CheckChrInDeck(chr, out found_slot_idx) )
            {
                from_slot = found_slot_idx;
                // to_slot is slot_no, which reset sets to 0 after leaderSelectList, so a confirmed
                // pick swaps the chosen character with the first deck entry.
                to_slot = slot_no;

                // Previews the chosen character before the popup appears; data must be non-null.
                selectLeaderCharacter(chr, level, coinParsent, scoreParsent, data.characterDescription);

                // The popup reports back through OnPopupOk or OnPopupCancel.
                MessagePopup.PopupMessage(TextResManager.instance.Get("LEADER_SELECT"), true, OnPopupOk, OnPopupCancel,
                  CertainType.NORMAL,
                  -490);
            }
        }
    }

    /// <summary>
    /// Edit mode writes the pending picks into the deck and leader mode swaps from_slot and
    /// to_slot; both then tear the panel down.
    /// </summary>
    public void OnPopupOk()
    {
        if (edit_deck_mode)
        {
            ApplyToDeck();
            HidePopup();
        }
        else
        {
            Swap();
            HidePopup();
        }
    }

    /// <summary>
    /// Cancelling drops the pending picks and returns to slot 0 with the first character shown,
    /// keeping the buttons.
    /// </summary>
    public void OnPopupCancel()
    {
        reset();
    }

    public void OnPopupClose()
    {
        reset();
    }

    /// <summary>
    /// Exchanges two deck entries through a temporary. Equal slots leave the deck as it was; -1 in
    /// either index, meaning no pick was made, is out of range for the deck.
    /// </summary>
    public void Swap()
    {
        PlayDeckData tmp          = GameApp.player_deck[from_slot];
        GameApp.player_deck[from_slot] = GameApp.player_deck[to_slot];
        GameApp.player_deck[to_slot]   = tmp;
    }

    /// <summary>
    /// Linear scan that returns true and the index of the first deck entry with chr, or false and
    /// -1. For a deck [Masao, DEFAULT] and chr DEFAULT, the result is true and 1.
    /// </summary>
    private bool CheckChrInDeck(PlayerCharacter chr, out int found_slot_idx)
    {
        int slot_idx = 0;
        foreach (PlayDeckData player_chr in GameApp.player_deck)
        {
            if (player_chr.chr == chr)
            {
                found_slot_idx = slot_idx;
                return true;
            }
            slot_idx++;
        }

        found_slot_idx = -1; 
        return false;
    }

    private void InstallToDeck(PlayDeckData chr)
    {
        if( slot_no >= GameApp.player_deck.Count - 1 )
        {
            GameApp.player_deck.Add(chr);
        }
        else
        {
            GameApp.player_deck[slot_no] = chr;
        }
    }

    /// <summary>
    /// The outer loop walks the deck, so selectChrData follows deck order. A deck ID missing from
    /// allCharacterArray adds nothing, and an ID listed twice there adds two entries.
    /// </summary>
    public void selectChrInit()
    {
        // ホームでのキャラ描画用に、デッキのキャラデータを配列に代入する
        selectChrData.Clear();
        foreach ( PlayDeckData player_chr in GameApp.player_deck)
        {
            foreach (CharacterData data in UserData.Instance.allCharacterArray)
            {
                if (player_chr.chr == data.characterID)
                {
                    selectChrData.Add(data);
                }
            }
        }

        selectCheck = true;
    }

    /// <summary>
    /// Rebuilds GameApp.player_deck from deck_edit_list and carries each slot's equiped_action_no
    /// over by position. Old actions [1, 0, 2] with picks [Nene, Masao] give Nene 1 and Masao 0,
    /// and the leftover 2 is dropped.
    /// </summary>
    public void ApplyToDeck()
    {
        // 編集している配列の状態を、デッキに反映する

        List<int> cosTmp = new List<int>();

        // The actions are saved before the Clear below, which would otherwise lose them.
        foreach (PlayDeckData playChrData in GameApp.player_deck)
        {
            cosTmp.Add(playChrData.equiped_action_no);
        }

        selectChrData.Clear();
        GameApp.player_deck.Clear();

        foreach (CharacterData data in tmpCharaArray)
        {
            // selectChrData is filled from tmpCharaArray, separately from the deck_edit_list that
            // rebuilds the deck below.
            selectChrData.Add(data);
            
        }

        // 一旦クリアした後に編集分を再登録
        foreach (PlayerCharacter tmp in deck_edit_list)
        {
            GameApp.player_deck.Add(new PlayDeckData(tmp));
            // Each new pick takes its slot's saved action. A deck_edit_list longer than the old deck
            // makes cosTmp[0] throw on the empty list.
            GameApp.player_deck[GameApp.player_deck.Count - 1].equiped_action_no = cosTmp[0];
            cosTmp.RemoveAt(0);
        }
    }
}
