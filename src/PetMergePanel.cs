/*
 * Lets the player fill five merge slots and merge them for diamonds. Clicking a slot records its
 * index in selIndex and in PetDataHelper, keeps the button in selectAddBtn, and opens the select
 * panel without rebuilding its temporary data. The merge button runs PlayEff only when no merge is
 * running and CheckIsValid passes. PlayEff charges diaPrice, animates, destroys this panel, takes
 * the merged pet from PetDataHelper, shows it on the reward panel and refreshes the pet and select
 * panels.
 */
using UnityEngine;
using System.Collections;

public class PetMergePanel : GameWindow {
    [SerializeField]
    private GameObject mergeBtn;
    [SerializeField]
    private GameObject[] petAddBtn;
    [SerializeField]
    private GameObject backgroud;  
    [HideInInspector]
    public GameObject selectAddBtn;
    [SerializeField]
    private GameObject closeObj;

    public int selIndex;
    public int diaPrice = 10;
    private bool merging;

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(mergeBtn).onClick += MergeClick;
        // Each of the five lambdas fixes its own slot index, so petAddBtn needs at least five
        // entries.
        UIEventListener.Get(petAddBtn[0]).onClick += (go =>
        {
            selIndex = 0;
            AddPetClick(go);
        });
        UIEventListener.Get(petAddBtn[1]).onClick += (go =>
        {
            selIndex = 1;
            AddPetClick(go);
        });
        UIEventListener.Get(petAddBtn[2]).onClick += (go =>
        {
            selIndex = 2;
            AddPetClick(go);
        });
        UIEventListener.Get(petAddBtn[3]).onClick += (go =>
        {
            selIndex = 3;
            AddPetClick(go);
        });
        UIEventListener.Get(petAddBtn[4]).onClick += (go =>
        {
            selIndex = 4;
            AddPetClick(go);
        });

        UIEventListener.Get(closeObj).onClick += (go =>
        {
            PanelManager.S.Remove(PanelID.PANEL_PET_MERGE);
        });
        RefreshUI();

    }

    // Closing the panel stops the merge coroutine, so the next opening may merge again.
    void OnDisable()
    {
        merging = false;
    }

    void MergeClick(GameObject go)
    {
        if (merging || !PetDataHelper.Instance.CheckIsValid())
        {
            return;
        }
        StartCoroutine(PlayEff());
    }
    public void RefreshUI()
    {
        PetDataHelper.Instance.Reset();
        PetDataHelper.Instance.UpdateTmpPet();
        // selectAddBtn is pointed at each button in turn so that UpdateMergePets(null) hides that
        // button's petGroup.
        for (int i = 0; i < petAddBtn.Length; i++)
        {
            selectAddBtn = petAddBtn[i];
            UpdateMergePets(null);
        }        
    }
    private void AddPetClick(GameObject go)
    {
        PetDataHelper.Instance.selIndex = selIndex;
        selectAddBtn = go;
        PetDataHelper.Instance.ResetPetSel();
        PetSelectPanel selectPanel = PanelManager.S.Load(PanelID.PANEL_SELECTPET,8,false).GetComponent<PetSelectPanel>();
        selectPanel.Refresh(false);
    }
    /// <summary>
    /// Writes the pick for slot selIndex into PetDataHelper: the pet id and inputCnt, or -1 and 0
    /// when pet is null. PetSelectPanel checks for -1 to decide whether to add a cancel card. Whole
    /// pets (collect 0) hide the chip icon and count, while fragments show inputCnt.
    /// </summary>
    public void UpdateMergePets(PetModel pet)
    {
        if (pet==null)
        {
            PetDataHelper.Instance.selMergePets[selIndex] = -1;
            PetDataHelper.Instance.selMergePetsCnt[selIndex] = 0;
            selectAddBtn.transform.FindChild("petGroup").gameObject.SetActive(false);
            return;
        }        
        PetDataHelper.Instance.selMergePets[selIndex] = pet.id;
        PetDataHelper.Instance.selMergePetsCnt[selIndex] = PetDataHelper.Instance.inputCnt;        
        selectAddBtn.transform.FindChild("petGroup").gameObject.SetActive(true);
        PetChipsItem item = selectAddBtn.GetComponent<PetChipsItem>();
        item.nameLabel.text = pet.name;
        item.petSprite.spriteName = pet.picture;
        item.petSprite.MakePixelPerfect();
        if (pet.collect == 0)//完整宠物
        {
            item.chipIcon.SetActive(false);
            item.chipsCntObj.SetActive(false);
        }
        else
        {
            item.chipsCntLabel.text = (PetDataHelper.Instance.inputCnt).ToString();
            item.chipIcon.SetActive(true);
            item.chipsCntObj.SetActive(true);
        }
    }

    IEnumerator PlayEff()
    {
        // checkDia deducts the diamonds itself. On failure the alert shows and merging stays
        // false, so another click can retry.
        if (!checkDia())
        {
            GameAlert.Show("钻石不足！");
            yield break;
        }
        // merging is set before any yield so that MergeClick ignores repeated clicks while the
        // effect plays.
        merging = true;
        int i = 0;
        while (i < petAddBtn.Length)
        {
            petAddBtn[i].GetComponent<TweenPosition>().enabled = true;
            GameObject t = petAddBtn[i].GetComponent<PetChipsItem>().nameLabel.gameObject;
            t.transform.parent.gameObject.SetActive(false);
            i++;
        }
        yield return new WaitForSeconds(1);
        backgroud.SetActive(true);
        backgroud.GetComponent<TweenAlpha>().enabled = true;
        yield return new WaitForSeconds(0.5f);
        PanelManager.S.DestroyPanel(PanelID.PANEL_PET_MERGE);
        int petId = PetDataHelper.Instance.GetMergePet();
        int[] ids = { petId };               
        GameObject go = PanelManager.S.Load(PanelID.PANEL_PET_RWD, 17, false);
        // The reward count is 10 when the merged result is a fragment (collect > 0) and 1 for a
        // whole pet.
        go.GetComponent<UIPetRwd>().Refresh(PetLotteryType.MERGE, ids, PetManager.S.dic[petId].collect > 0 ? 10 : 1);
        // Both panels are used directly from GetPanel, so they must be loaded here.
        GameObject goPanelPet = PanelManager.S.GetPanel(PanelID.PANEL_UI_PET);
        goPanelPet.GetComponent<UIPetPanel>().Refresh();
        GameObject goPanelSelect = PanelManager.S.GetPanel(PanelID.PANEL_SELECTPET);
        goPanelSelect.GetComponent<PetSelectPanel>().Refresh();

    }

    /// <summary>
    /// Checks and charges in one step. With diaPrice 10, a balance of 25 becomes 15, RefreshBase
    /// runs and true is returned; a balance of 5 returns false and stays unchanged.
    /// </summary>
    private bool checkDia()
    {
        UserData mData = UserData.Instance;
        if (mData.baseData.sumDiamondNum < diaPrice)
        {            
            return false;
        }
        else
        {
            mData.baseData.sumDiamondNum -= diaPrice;
            mData.RefreshBase();
            return true;
        }
    }
}
