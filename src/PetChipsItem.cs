/*
 * One pet cell shared by the pet panel, the pet book and the pet select list. Refresh draws it for
 * a "chips" or "books" view, and OnClick acts according to which of those panels is a parent. In
 * the chips view, the petItems entry keyed by pet.id holds the chip count, and a key equal to
 * collectid marks the finished pet as owned. Refresh stores the fill percent that OnClick later
 * uses to choose between opening details and offering a merge. Inside the select panel, the cell
 * reads PetDataHelper's temporary items instead of the user's.
 */
using UnityEngine;
using System.Collections.Generic;

public class PetChipsItem : MonoBehaviour {

    public UILabel nameLabel;
    public UILabel countLabel;
    public UILabel chipsCntLabel;

    public GameObject sliderObj;
    public GameObject chipsCntObj;
    public UISprite petSprite;

    public GameObject petSlider;
    public GameObject typeIcon;
    public GameObject chipIcon;
    public GameObject ownObj;

    public PetModel pet;

    public UISprite selSprite;



    public int selectChipsCnt;

    /// <summary>
    /// Chip fill ratio from the last chips Refresh; it stays 0 until then and is set only while the
    /// finished pet is not owned.
    /// </summary>
    private float percent;

    void Start()
    {

    }

    void OnClick()
    {
        // The three parent checks are independent ifs, so a cell under more than one of these
        // panels runs every matching branch.
        if (NGUITools.FindInParents<UIPetPanel>(gameObject) != null)
        {
            // Already owning the pet, or not having enough chips, opens the detail view; only a
            // full bar with no owned pet offers the merge.
            if (UserData.Instance.petItems.ContainsKey(pet.collectid) || percent < 1)
            {
                GameObject petDetail = PanelManager.S.Load(PanelID.PANEL_PET_DETAIL, 12);
                PetDetailPanel detailPanel = petDetail.GetComponent<PetDetailPanel>();
                detailPanel.pet = pet;
                detailPanel.Refresh();
            }
            else
            {
                MessagePopup.PopupMessage("确定要合成宠物吗？", true, delegate
                {
                    // Saves the finished pet under collectid, then deducts the chips: with collect
                    // 10, a count of 12 leaves 2, while a count of exactly 10 removes the entry.
                    GlobalFunctions.SavePetsData(new int[]{pet.collectid});
                    /*更新碎片数量*/
                    int currentCount = UserData.Instance.petItems[pet.id].count;
                    if (currentCount > PetManager.S.dic[pet.id].collect)
                    {
                        UserData.Instance.petItems[pet.id].count = currentCount - PetManager.S.dic[pet.id].collect;
                    }
                    else
                    {
                        UserData.Instance.petItems.Remove(pet.id);
                    }
                    // Runs after the chip change so pet data reflects the deduction before the
                    // reward popup and pet panel redraw.
                    UserData.Instance.RefreshPet();
                    /*弹出合成奖励*/
                    GameObject rwdUI = PanelManager.S.Load(PanelID.PANEL_PET_RWD, 17);
                    rwdUI.GetComponent<UIPetRwd>().Refresh(PetLotteryType.CHIP, new int[] { pet.collectid }, 1);

                    GameObject petUi = PanelManager.S.GetPanel(PanelID.PANEL_UI_PET);
                    petUi.GetComponent<UIPetPanel>().Refresh();
                }, null, CertainType.NORMAL, -490);
            }
        }
        if (NGUITools.FindInParents<PetBooksPanel>(gameObject) != null)
        {
            GameObject petDetail = PanelManager.S.Load(PanelID.PANEL_PET_DETAIL, 12);
            PetDetailPanel detailPanel = petDetail.GetComponent<PetDetailPanel>();
            detailPanel.pet = pet;
            detailPanel.Refresh();
        }
        if (NGUITools.FindInParents<PetSelectPanel>(gameObject) != null)
        {
            // The cancel cell is recognised by its GameObject name; it clears the current pet and
            // passes that null to the merge panel.
            if (gameObject.name == "cancel")
            {
                PetDataHelper.Instance.curPet = null;
                PanelManager.S.Remove(PanelID.PANEL_SELECTPET);
                PanelManager.S.GetPanel(PanelID.PANEL_PET_MERGE).GetComponent<PetMergePanel>().UpdateMergePets(PetDataHelper.Instance.curPet);
            }
            else
            {
                // The chosen pet is stored in PetDataHelper for the count panel opened next.
                PetDataHelper.Instance.curPet = pet;
                PanelManager.S.Load(PanelID.PANEL_SELECT_COUNT, 12);
            }           
        }

    }

    public void Refresh(string type, bool isSelectPanel = false)
    { 
        //condition: is the selectchipspanel;
        if (isSelectPanel)
        {
            nameLabel.gameObject.SetActive(false);
            countLabel.gameObject.SetActive(false);
            sliderObj.SetActive(false);
            chipsCntObj.SetActive(false);
            chipIcon.SetActive(false);
            petSprite.gameObject.SetActive(false);
            selSprite.spriteName = "cacelSelect";
            selSprite.MakePixelPerfect();
            return;
        }
        nameLabel.text = pet.name;
        petSprite.spriteName = pet.picture;
        petSprite.MakePixelPerfect();

        Dictionary<int, PetData> currentPetItems;
        if (NGUITools.FindInParents<PetSelectPanel>(gameObject) != null)
        {
            currentPetItems = PetDataHelper.Instance.TmpPetItems;
        }
        else
        {
            currentPetItems = UserData.Instance.petItems;
        }
        //if in the situation where:chips/single pet;
        if (type == "chips")
        {
            int total = pet.collect;
            int own = 0;
            if (currentPetItems.ContainsKey(pet.id))
            {
                own = currentPetItems[pet.id].count;
            }

            // Once the finished pet is owned, leftover chips show as a plain count instead of a
            // progress bar, and percent is not updated.
            if (currentPetItems.ContainsKey(PetManager.S.Get(pet.id).collectid))
            {
                chipsCntObj.SetActive(true);
                sliderObj.SetActive(false);
                chipsCntLabel.text = own.ToString();
            }
            else
            {
                chipsCntObj.SetActive(false);
                countLabel.text = string.Format("{0}/{1}", own, total);
                // Fill ratio own/total: 3 of 10 gives 0.3 and shrinks the slider's x scale to 30%.
                // 12 of 10 gives 1.2, which is clamped to 1, greys the picture and turns on the
                // sibling "eff" object.
                float currentSlider = own * 1.0f / total;
                percent = currentSlider;
                if (currentSlider >= 1)
                {
                    currentSlider = 1;
                    petSprite.color = Color.grey;
                    selSprite.transform.parent.FindChild("eff").gameObject.SetActive(true);
                }
                Vector3 oldScale = petSlider.transform.localScale;
                // Multiplies the current x scale, so the slider must be at its full-width scale
                // when Refresh runs.
                petSlider.transform.localScale = new Vector3(oldScale.x * currentSlider, oldScale.y, oldScale.z);
                sliderObj.SetActive(true);
            }
        }
        //in the situation of pet books;
        else if (type == "books")
        {
            // ownObj is shown, with the picture greyed, when the pet is missing from the item
            // dictionary, and hidden when it is present.
            if (currentPetItems.ContainsKey(pet.id))
            {
                ownObj.SetActive(false);
            }
            else
            {
                ownObj.SetActive(true);
                petSprite.color = Color.grey;
            }
            // Rates S, A and B each have their own badge sprite; any other rate, including an
            // empty one, uses the "hongxin" badge.
            if (pet.rate == "S") typeIcon.GetComponent<UISprite>().spriteName = "jinguan";
            else if (pet.rate == "A") typeIcon.GetComponent<UISprite>().spriteName = "huangguan";
            else if (pet.rate == "B") typeIcon.GetComponent<UISprite>().spriteName = "pet_dia";
            else typeIcon.GetComponent<UISprite>().spriteName = "hongxin";
            typeIcon.SetActive(true);
            chipIcon.SetActive(false);
            chipsCntObj.SetActive(false);
            sliderObj.SetActive(false);
            countLabel.gameObject.SetActive(false);
        }        
    }

}
