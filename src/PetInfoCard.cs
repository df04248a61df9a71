/*
 * Draws one pet card, used inside both the pet list panel and the merge selection panel, and tells
 * them apart by searching its parents for those components. Refresh sets the art by rarity and
 * type, syncs the equipped flag from the saved slots, then reruns OnEnable. For an owned pet that
 * passes GameTools.IsPetAsset, OnEnable loads a countdown in seconds from the saved item. Update
 * counts that timer down once per real second. When the timer is at zero, a click collects a coin
 * or diamond reward and restarts it. Otherwise a click toggles equipping in the list panel or
 * picks a merge material in the selection panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetInfoCard : MonoBehaviour
{
    [SerializeField] private UILabel nameLable;
    [SerializeField] private UILabel decsLable;
    [SerializeField] private GameObject selectObj;
    [SerializeField] private UISprite petSprite;
    [SerializeField] private UISprite levelSprite;
    [SerializeField] private UISprite typeSprite;
    [SerializeField] private GameObject detailBtn;
    [SerializeField] private GameObject cardCollide;
    [SerializeField] private UISprite backCard;
    [SerializeField] private UISprite backCard_s;
    [SerializeField] private UISprite triggerCard;
    [SerializeField] private UISprite triggerCard_s;
    [SerializeField] private UISprite titleSpr;
    [SerializeField] private GameObject cancelSelObj;
    [SerializeField] private UILabel timeLabel;
    [SerializeField] private UISprite timeSpr;

    public PetModel pet;
    /// <summary>
    /// True when this pet fills the equipped slot of its type. It drives the highlighted look and
    /// the merge confirmation.
    /// </summary>
    public bool SelectedFlag;
    /// <summary>
    /// Seconds left on the reward timer. A value of -1 means no timer, 0 means ready to collect,
    /// and Update counts only while the value is positive.
    /// </summary>
    private int time = -1;
    /// <summary>
    /// Accumulates unscaled frame time, so the countdown follows real seconds even when the game's
    /// time scale is changed or set to zero.
    /// </summary>
    private float tick = 0f;

    // Use this for initialization
    void Start()
    {
        UIEventListener.Get(detailBtn).onClick += (GameObject go) =>
        {
            // The detail panel is loaded and handed this card's pet. The value 12 is passed
            // through to PanelManager unchanged.
            GameObject obj = PanelManager.S.Load(PanelID.PANEL_PET_DETAIL, 12);
            PetDetailPanel panel = obj.GetComponent<PetDetailPanel>();
            panel.pet = pet;
            panel.Refresh();
        };

        UIEventListener.Get(cardCollide).onClick += CardClick;
    }

    void OnEnable()
    {

        // Returns early for a missing or unowned pet, and time keeps whatever value it already
        // had.
        if (pet == null || (pet != null && !UserData.Instance.petItems.ContainsKey(pet.id)))
            return;
        if (GameTools.IsPetAsset(pet.id))
        {
            timeLabel.transform.parent.gameObject.SetActive(true);

            string skill = string.Empty;
            // The first skill slot whose ID is 11 supplies a parameter string of the form
            // type_hours_amount. Only its first field is read here.
            if (pet.skillID1 == 11)
            {
                skill = pet.skillpara1;
            }
            else if (pet.skillID2 == 11)
            {
                skill = pet.skillpara2;
            }
            else if (pet.skillID3 == 11)
            {
                skill = pet.skillpara3;
            }

            // The value 100 survives only when no slot has skill 11. A first field that fails to
            // parse sets type to 0, which shows the diamond icon.
            int type = 100;
            if (!string.IsNullOrEmpty(skill))
            {
                string[] strs = skill.Split('_');
                int.TryParse(strs[0], out type);
            }

            timeSpr.spriteName = type == 100 ? "coin" : "dia";

            // Reads the saved remaining seconds. Only zero gets its text here; a positive value
            // gets its text from Update after the first whole second.
            time = UserData.Instance.petItems[pet.id].thisTime;

            if (time == 0)
            {
                timeLabel.text = "点击";
            }
        }
        else
        {
            time = -1;
            timeLabel.transform.parent.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (time > 0)
        {
            tick += Time.unscaledDeltaTime;
            if (tick >= 1f)
            {
                // Subtracting 1 instead of resetting keeps the fractional remainder, so ticks do
                // not drift. A single long frame still removes only one second.
                tick -= 1f;
                --time;

                timeLabel.text = ParseTime();
            }
        }
    }

    public void CardClick(GameObject go)
    {
        // A click on a ready card only collects the reward and skips the panel-specific actions
        // below.
        if (time == 0)
        {
            string skill = string.Empty;
            if (pet.skillID1 == 11)
            {
                skill = pet.skillpara1;
            }
            else if (pet.skillID2 == 11)
            {
                skill = pet.skillpara2;
            }
            else if (pet.skillID3 == 11)
            {
                skill = pet.skillpara3;
            }

            // Defaults apply when no skill 11 exists: type 100, one hour and zero amount. For
            // example, "100_2_50" gives type 100, 2 hours and 50, which sets a 7200-second timer
            // and adds 50 coins.
            int type = 100;
            int hour = 1;
            int num = 0;
            if (!string.IsNullOrEmpty(skill))
            {
                string[] strs = skill.Split('_');

                int.TryParse(strs[0],out type);
                int.TryParse(strs[1], out hour);
                int.TryParse(strs[2], out num);
            }

            time = hour * 3600;


            UserData data = UserData.Instance;
            // The restarted duration is written to the item's time field and saved. OnEnable below
            // rereads the item's thisTime field.
            data.petItems[pet.id].time = time;
            data.RefreshPet();

            // Only types 100 and 791 pay out. Any other type restarts the timer with no reward.
            if(type == 100)
            {
                data.baseData.coinNum += num;

                GameAlert.Show("恭喜获得金币" + num);
            }
            else if (type == 791)
            {
                data.baseData.sumDiamondNum += num;

                GameAlert.Show("恭喜获得钻石" + num);
            }

            data.RefreshBase();

            // Rerunning OnEnable reloads time and the icon from the saved item.
            OnEnable();
            return;
        }



        // Both checks run independently, so the action depends only on which panel is found among
        // the parents.
        if(NGUITools.FindInParents<UIPetPanel>(gameObject) != null)
        {
            UpdateSelect();
        }
        if(NGUITools.FindInParents<PetSelectPanel>(gameObject)!=null)
        {
            // The card named "cancel" clears the current merge pet, closes the selection panel and
            // passes null to the merge panel.
            if(this.gameObject.name=="cancel")
            {
                PetDataHelper.Instance.curPet = null;
                PanelManager.S.Remove(PanelID.PANEL_SELECTPET);
                PanelManager.S.GetPanel(PanelID.PANEL_PET_MERGE).GetComponent<PetMergePanel>().UpdateMergePets(PetDataHelper.Instance.curPet);
                return;
            }
            // An unequipped pet becomes the merge material at once and is also removed from
            // PetDataHelper's temporary items.
            if (!SelectedFlag)
            {
                PetMergePanel panel = PanelManager.S.GetPanel(PanelID.PANEL_PET_MERGE).GetComponent<PetMergePanel>();
                panel.UpdateMergePets(this.pet);
                PanelManager.S.Remove(PanelID.PANEL_SELECTPET);
                PetDataHelper.Instance.curPet = this.pet;
                PetDataHelper.Instance.TmpPetItems.Remove(this.pet.id);

                

            }
            else
            {
                // An equipped pet needs confirmation first. On confirm, the slot for its type is
                // emptied and saved and the list panel is refreshed, followed by the same
                // selection steps as the unequipped case.
                MessagePopup.PopupMessage("确定要将已装备的宠物作为合成材料吗？", true, () => {
                    if (pet.type == 0)
                    {
                        UserData.Instance.exData2.petIdRun = 0;
                    }
                    else
                    {
                        UserData.Instance.exData2.petIdFly = 0;
                    }
                    UserData.Instance.RefreshBase();
                    UIPetPanel panel = PanelManager.S.GetPanel(PanelID.PANEL_UI_PET).GetComponent<UIPetPanel>();
                    panel.Refresh();
                    PetMergePanel panel2 = PanelManager.S.GetPanel(PanelID.PANEL_PET_MERGE).GetComponent<PetMergePanel>();
                    panel2.UpdateMergePets(this.pet);
                    PanelManager.S.Remove(PanelID.PANEL_SELECTPET);
                    PetDataHelper.Instance.curPet = this.pet;
                    PetDataHelper.Instance.TmpPetItems.Remove(this.pet.id);
                }, null);
            }

        }
    }

    /// <summary>
    /// Formats time as hh:mm:ss with each part padded to two digits. For example, 3725 gives
    /// 01:02:05. Hours do not wrap, so 360000 gives 100:00:00.
    /// </summary>
    string ParseTime()
    {
        if (time == 0)
            return "点击";
        int cnt = time % 60;
        string sec = (cnt < 10) ? ("0" + cnt.ToString()) : cnt.ToString();
        int cnt2 = (time/60) % 60;
        string minus = cnt2 < 10 ? "0" + cnt2.ToString() : cnt2.ToString();
        int cnt3 = time / 60 / 60;
        string hour = (cnt3 < 10) ? "0" + cnt3.ToString() : cnt3.ToString();
        return hour + ":" + minus + ":" + sec;
    }

    /// <summary>
    /// A slot counts only if it is nonzero and its pet's type equals this card's type; the flag is
    /// then true only for that exact ID. If neither slot counts, SelectedFlag keeps its previous
    /// value.
    /// </summary>
    void InitSelect()// init select status;
    {
        int petId_run = UserData.Instance.exData2.petIdRun;
        int petId_fly = UserData.Instance.exData2.petIdFly;
        if (petId_run != 0 && this.pet.type == PetManager.S.Get(petId_run).type)
        {
            if (petId_run == this.pet.id)
                SelectedFlag = true;
            else
            {
                SelectedFlag = false;
            }
        }
        if (petId_fly != 0 && this.pet.type == PetManager.S.Get(petId_fly).type)
        {
            if (petId_fly == this.pet.id)
                SelectedFlag = true;
            else
            {
                SelectedFlag = false;
            }
        }

        RefreshSelectUI();

    }

    /// <summary>
    /// Toggles the slot that matches the pet's type: type 0 uses the run slot and any other type
    /// uses the fly slot. A pet already equipped is unequipped; otherwise it replaces the slot's
    /// current pet. Other cards are not changed here, and the list panel is told through
    /// UpdateUserPet.
    /// </summary>
    void UpdateSelect()
    {
        if (pet.type == 0)
        {
            if (UserData.Instance.exData2.petIdRun == pet.id)
            {
                UserData.Instance.exData2.petIdRun = 0;
                SelectedFlag = false;
            }
            else
            {
                UserData.Instance.exData2.petIdRun = pet.id;
                SelectedFlag = true;
            }
        }
        else
        {
            if (UserData.Instance.exData2.petIdFly == pet.id)
            {
                UserData.Instance.exData2.petIdFly = 0;
                SelectedFlag = false;
            }
            else
            {
                UserData.Instance.exData2.petIdFly = pet.id;
                SelectedFlag = true;
            }
        }

        UserData.Instance.RefreshBase();
        RefreshSelectUI();
        UIPetPanel panel = PanelManager.S.GetPanel(PanelID.PANEL_UI_PET).GetComponent<UIPetPanel>();
        panel.UpdateUserPet();
    }

    /// <summary>
    /// Every selected card uses one highlighted look. Other cards are tinted by the rarity strings
    /// S, A and B, and any other value gets the last branch.
    /// </summary>
    public void RefreshSelectUI()
    {
        if (SelectedFlag)
        {
            selectObj.SetActive(true);
            backCard.spriteName = "chrB2";
            triggerCard.color = new Color(0.03f, 0.45f, 0.7f);

            backCard_s.spriteName = "chrB";
            triggerCard_s.color = new Color(0.4f, 0.8f, 0.95f);
            titleSpr.spriteName = "level_culbtn";
        }
        else
        {
            selectObj.SetActive(false);
            titleSpr.spriteName = "level_culbtn2";
            if (pet.rate == "S")
            {
                backCard.spriteName = "chrBy2";
                triggerCard.color = new Color(0.99f, 0.95f, 0.14f);
                backCard_s.spriteName = "chrBy1";
                triggerCard_s.color = new Color(0.99f, 0.98f, 0.67f);
            }
            else if(pet.rate == "A")
            {
                backCard.spriteName = "chrBp2";
                triggerCard.color = new Color(0.65f, 0f, 0.99f);
                backCard_s.spriteName = "chrBp1";
                triggerCard_s.color = new Color(0.99f, 0.72f, 0.98f);
            }
            else if(pet.rate == "B")
            {
                backCard.spriteName = "chrBb2";
                triggerCard.color = new Color(0f, 0.84f, 0.99f);
                backCard_s.spriteName = "chrBb1";
                triggerCard_s.color = new Color(0.7f, 0.99f, 0.99f);
            }
            else
            {
                backCard.spriteName = "chrBg2";
                triggerCard.color = new Color(0.51f, 0.78f, 0.46f);
                backCard_s.spriteName = "chrBg1";
                triggerCard_s.color = new Color(0.85f, 0.93f, 0.9f);
            }

        }
    }

    /// <summary>
    /// With isSelectPanel set, the card becomes the cancel entry: most parts are hidden,
    /// cancelSelObj is shown, and pet is never read. Without it, pet must already be set.
    /// </summary>
    public void Refresh(bool isSelectPanel = false)
    {
        if (isSelectPanel)
        {
            nameLable.gameObject.SetActive(false);
            decsLable.gameObject.SetActive(false);
            selectObj.SetActive(false);
            petSprite.gameObject.SetActive(false);
            levelSprite.gameObject.SetActive(false);
            typeSprite.gameObject.SetActive(false);
            detailBtn.gameObject.SetActive(false);
            backCard_s.gameObject.SetActive(false);
            triggerCard_s.gameObject.SetActive(false);
            titleSpr.gameObject.SetActive(false);
            timeLabel.transform.parent.gameObject.SetActive(false);
            cancelSelObj.SetActive(true);
            return;
        }

        InitSelect();
        nameLable.text = pet.name;
        petSprite.spriteName = pet.picture;
        petSprite.MakePixelPerfect();
        decsLable.text = pet.description;
        if(pet.rate == "S")
        {
            levelSprite.spriteName = "jinguan";
        }
        else if(pet.rate == "A")
        {
            levelSprite.spriteName = "huangguan";
        }
        else if(pet.rate == "B")
        {
            levelSprite.spriteName = "pet_dia";

        }
        else
        {
            levelSprite.spriteName = "hongxin";
        }
        if (pet.type == 0)
            typeSprite.spriteName = "lingpao";
        else
            typeSprite.spriteName = "feixing";

        // Runs the timer setup again, because Refresh can assign pet after the card was already
        // enabled.
        OnEnable();
    }

}
