/*
 * Pet collection window that files the player's owned pet records into full pets by rarity and
 * chips, then fills a card grid or a chip grid for the selected tab. Refresh rebuilds the lists,
 * redraws the grid, shows the equipped fly and run pets and lights tab red points from
 * PetDataHelper.PetNewAdd. Tab clicks change SelectedTab and redraw from the lists already built.
 * The merge, draw and book buttons open other panels, and closing removes the panel and broadcasts
 * RefreshPetUI.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPetPanel : GameWindow
{

    /// <summary>
    /// ALL and LEVEL1 to LEVEL4 use the card grid, and OTHERS uses the chip grid. LEVEL1 to LEVEL4
    /// hold C or other rates, then B, A and S.
    /// </summary>
    public enum TabType
    {
        ALL,
        LEVEL1,
        LEVEL2,
        LEVEL3,
        LEVEL4,
        OTHERS
    }

    [SerializeField]
    private UISprite flySprite;
    [SerializeField]
    private UISprite runSprite;

    [SerializeField]
    private GameObject mergeBtn;
    [SerializeField]
    private GameObject lotteryBtn;
    [SerializeField]
    private GameObject booksBtn;
    [SerializeField]
    private GameObject closeBtn;

    /// <summary>
    /// Tab order must follow TabType. Tabs 1 to 5 each need a child named redpoint, tied to
    /// PetNewAdd indexes 0 to 4.
    /// </summary>
    [SerializeField]
    private UITab[] tabs;
    [SerializeField]
    private UIGrid petGrid;
    [SerializeField]
    private UIGrid chipGrid;
    [SerializeField]
    private UIDraggablePanel petDraggablePanel;
    [SerializeField]
    private UIDraggablePanel chipDraggablePanel;

    [SerializeField]
    private GameObject petItem;
    [SerializeField]
    private GameObject chipItem;

    [HideInInspector]
    public TabType SelectedTab = TabType.ALL;

    [HideInInspector]
    public PetInfoCard SelectFlyPet = null;
    [HideInInspector]
    public PetInfoCard SelectRunPet = null;

    //宠物列表
    public List<PetModel> All_List;
    /// <summary>
    /// Filled by UpdatePetList. A list may be null until it first receives a pet, which is why
    /// RefreshUI tests for null.
    /// </summary>
    public List<PetModel> Level1_List;
    public List<PetModel> Level2_List;
    public List<PetModel> Level3_List;
    public List<PetModel> Level4_List;
    public List<PetModel> Others_List;


    protected override void Start()
    {
        base.Start();

        PetDataHelper helper = PetDataHelper.Instance;

        UIEventListener.Get(mergeBtn).onClick += MergeClick;
        UIEventListener.Get(lotteryBtn).onClick += LotteryClick;
        UIEventListener.Get(booksBtn).onClick += BooksClick;

        // The ALL tab only redraws, since it has no red point to clear.
        UIEventListener.Get(tabs[0].gameObject).onClick += delegate(GameObject go)
        {
            SelectedTab = TabType.ALL;
            RefreshUI();
        };
        // Clears the tab's red point in three places: the sprite, the in-memory PetNewAdd flag and
        // the saved flag. Clearing all three stops UpdateRedPoint from relighting it on the next
        // Refresh.
        UIEventListener.Get(tabs[1].gameObject).onClick += delegate(GameObject go)
        {
            SelectedTab = TabType.LEVEL1;
            tabs[1].transform.FindChild("redpoint").gameObject.SetActive(false);
            PetDataHelper.Instance.PetNewAdd[0] = false;
            UserData.Instance.exData2.SetPetRedPoint(0, 0);
            RefreshUI();
        };
        UIEventListener.Get(tabs[2].gameObject).onClick += delegate(GameObject go)
        {
            SelectedTab = TabType.LEVEL2;
            tabs[2].transform.FindChild("redpoint").gameObject.SetActive(false);
            PetDataHelper.Instance.PetNewAdd[1] = false;
            UserData.Instance.exData2.SetPetRedPoint(1, 0);
            RefreshUI();
        };
        UIEventListener.Get(tabs[3].gameObject).onClick += delegate(GameObject go)
        {
            SelectedTab = TabType.LEVEL3;
            tabs[3].transform.FindChild("redpoint").gameObject.SetActive(false);
            PetDataHelper.Instance.PetNewAdd[2] = false;
            UserData.Instance.exData2.SetPetRedPoint(2, 0);
            RefreshUI();
        };
        UIEventListener.Get(tabs[4].gameObject).onClick += delegate(GameObject go)
        {
            SelectedTab = TabType.LEVEL4;
            tabs[4].transform.FindChild("redpoint").gameObject.SetActive(false);
            PetDataHelper.Instance.PetNewAdd[3] = false;
            UserData.Instance.exData2.SetPetRedPoint(3, 0);
            RefreshUI();
        };
        UIEventListener.Get(tabs[5].gameObject).onClick += delegate(GameObject go)
        {
            SelectedTab = TabType.OTHERS;
            tabs[5].transform.FindChild("redpoint").gameObject.SetActive(false);
            PetDataHelper.Instance.PetNewAdd[4] = false;
            UserData.Instance.exData2.SetPetRedPoint(4, 0);
            RefreshUI();
        };
        UIEventListener.Get(closeBtn).onClick += CloseSelf;


        // Builds the lists for the default ALL tab once the handlers are attached.
        Refresh();
    }

    void CloseSelf()
    {
        this.CloseSelf(closeBtn.gameObject);
    }

    /// <summary>
    /// Both close paths end here. The broadcast lets other windows redraw their pet display after
    /// this panel is removed.
    /// </summary>
    void CloseSelf(GameObject go)
    {
        PanelManager.S.Remove(PanelID.PANEL_UI_PET);
        UIRoot.Broadcast("RefreshPetUI");
    }


    /// <summary>
    /// UpdatePetList must run first, because RefreshUI only reads the lists it builds.
    /// </summary>
    public void Refresh()
    {
        UpdatePetList();
        RefreshUI();
        InitUserPet();
        UpdateRedPoint();
    }

    /// <summary>
    /// Only turns red points on: PetNewAdd index i lights tab i + 1, and tabs whose flag is false
    /// keep their current state. PetNewAdd must not have more entries than there are tabs after the
    /// first.
    /// </summary>
    private void UpdateRedPoint()
    {
        for (int i = 0; i < PetDataHelper.Instance.PetNewAdd.Length; ++i)
        {
            if (PetDataHelper.Instance.PetNewAdd[i])
            {
                tabs[i + 1].transform.FindChild("redpoint").gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// The merge panel is refreshed right after it loads.
    /// </summary>
    void MergeClick(GameObject go)
    {
        GameObject tmp = PanelManager.S.Load(PanelID.PANEL_PET_MERGE, 5, false);
        var merge = tmp.GetComponent<PetMergePanel>();
        merge.RefreshUI();
    }

    void LotteryClick()
    {
        LotteryClick(base.gameObject);
    }

    void LotteryClick(GameObject go)
    {
        PanelManager.S.Load(PanelID.PANEL_PET_LOTTERY, 5, false);
    }

    void BooksClick(GameObject go)
    {
        GameObject go2 = PanelManager.S.Load(PanelID.PANEL_PET_BOOKS, 10, false);
        go2.GetComponent<PetBooksPanel>().SetPetItem();
    }

    /// <summary>
    /// Acts as a click on the first PetInfoCard found under this panel, if there is one.
    /// </summary>
    void FirstCardClick()
    {
        PetInfoCard card = base.GetComponentInChildren<PetInfoCard>();
        if (card != null)
        {
            card.CardClick(card.gameObject);
        }
    }


    /// <summary>
    /// Destroys every child of both grids first, so each call starts empty. For an empty or null
    /// list both grids stay empty and the draggable panels keep their last visibility.
    /// </summary>
    void RefreshUI()
    {
        NGUITools.RemoveAllChild(petGrid.gameObject);
        NGUITools.RemoveAllChild(chipGrid.gameObject);
        switch (SelectedTab)
        {
            case TabType.ALL:
                if (All_List != null && All_List.Count > 0)
                {
                    SetPetCard(All_List);
                }
                break;
            case TabType.LEVEL1:
                if (Level1_List != null && Level1_List.Count > 0)
                {
                    SetPetCard(Level1_List);
                }
                break;
            case TabType.LEVEL2:
                if (Level2_List != null && Level2_List.Count > 0)
                {
                    SetPetCard(Level2_List);
                }
                break;
            case TabType.LEVEL3:
                if (Level3_List != null && Level3_List.Count > 0)
                {
                    SetPetCard(Level3_List);
                }
                break;
            case TabType.LEVEL4:
                if (Level4_List != null && Level4_List.Count > 0)
                {
                    SetPetCard(Level4_List);
                }
                break;
            case TabType.OTHERS:
                if (Others_List != null && Others_List.Count > 0)
                {
                    SetChipItem(Others_List);
                }
                break;
        }
    }

    /// <summary>
    /// A pet id of 0 means the slot is empty and hides its sprite. Otherwise the sprite shows that
    /// pet's picture at native size.
    /// </summary>
    void InitUserPet()
    {
        if (UserData.Instance.exData2.petIdFly == 0)
        {
			flySprite.gameObject.SetActive (false);
        }
        else
        {
            this.flySprite.spriteName = PetManager.S.Get(UserData.Instance.exData2.petIdFly).picture;
            this.flySprite.MakePixelPerfect();
			flySprite.gameObject.SetActive (true);
        }

        if (UserData.Instance.exData2.petIdRun == 0)
        {
			runSprite.gameObject.SetActive(false);
        }
        else
        {
            this.runSprite.spriteName = PetManager.S.Get(UserData.Instance.exData2.petIdRun).picture;
            this.runSprite.MakePixelPerfect();
			runSprite.gameObject.SetActive (true);
        }
    }

	/// <summary>
	/// Works like InitUserPet but also sends InitSelect to this panel's children once per filled
	/// slot, so it is sent twice when both slots are filled.
	/// </summary>
	public void UpdateUserPet()
	{
		if (UserData.Instance.exData2.petIdFly == 0)
		{
			flySprite.gameObject.SetActive (false);
		}
		else
		{
			this.flySprite.spriteName = PetManager.S.Get(UserData.Instance.exData2.petIdFly).picture;
			this.flySprite.MakePixelPerfect();
			flySprite.gameObject.SetActive (true);
			this.BroadcastMessage("InitSelect");
		}

		if (UserData.Instance.exData2.petIdRun == 0)
		{
			runSprite.gameObject.SetActive(false);
		}
		else
		{
			this.runSprite.spriteName = PetManager.S.Get(UserData.Instance.exData2.petIdRun).picture;
			this.runSprite.MakePixelPerfect();
			runSprite.gameObject.SetActive (true);
			this.BroadcastMessage("InitSelect");
		}
	}


    #region 

    /// <summary>
    /// Shows the card scroll area, hides the chip one and adds one PetInfoCard per pet. Each card
    /// is named after its pet id padded to two digits, so id 7 becomes 07.
    /// </summary>
    private void SetPetCard(List<PetModel> petList)
    {
        petDraggablePanel.gameObject.SetActive(true);
        chipDraggablePanel.gameObject.SetActive(false);
        foreach (PetModel pet in petList)
        {
            GameObject go = NGUITools.AddChild(petGrid.gameObject, petItem);
            go.name = string.Format("{0:00}", pet.id);
            PetInfoCard card = go.GetComponent<PetInfoCard>();
            card.pet = pet;
            card.Refresh(false);
        }
        // The scroll position is reset before the grid lays out the new cards.
        petDraggablePanel.ResetPosition();
        petGrid.Reposition();
    }

    /// <summary>
    /// 宠物碎片
    /// </summary>
    private void SetChipItem(List<PetModel> chipList)
    {
        petDraggablePanel.gameObject.SetActive(false);
        chipDraggablePanel.gameObject.SetActive(true);
        // PetDataHelper reorders the chips before the items are created.
        chipList = PetDataHelper.Instance.SortChipList(chipList);
        foreach (PetModel pet in chipList)
        {
            GameObject go = NGUITools.AddChild(chipGrid.gameObject, chipItem);
            go.name = string.Format("{0:00}", pet.id);
            PetChipsItem chips = go.GetComponent<PetChipsItem>();
            chips.pet = pet;
            chips.Refresh("chips", false);
        }
        chipGrid.Reposition();
    }

    /// <summary>
    /// Clears each existing list in place, then files each owned record. Unknown ids are logged and
    /// skipped, collect 0 pets go to All_List and their rate's list, and any other collect value
    /// goes to Others_List.
    /// </summary>
    private void UpdatePetList()
    {
        if (All_List != null)
        {
            All_List.Clear();
        }
        if (Level1_List != null)
        {
            Level1_List.Clear();
        }
        if (Level2_List != null)
        {
            Level2_List.Clear();
        }
        if (Level3_List != null)
        {
            Level3_List.Clear();
        }
        if (Level4_List != null)
        {
            Level4_List.Clear();
        }
        if (Others_List != null)
        {
            Others_List.Clear();
        }

        foreach (var item in UserData.Instance.petItems.Values)
        {
            PetModel pet = PetManager.S.Get(item.petid);
            if (pet == null)
            {
                Debug.Log("pet====>null: petId =" + item.petid);
                continue;
            }
            if (pet.collect == 0)
            {
                if (All_List == null)
                {
                    All_List = new List<PetModel>();
                }
                All_List.Add(pet);

                // Rate S maps to LEVEL4, A to LEVEL3 and B to LEVEL2, while every other rate, C
                // included, maps to LEVEL1.
                if (pet.rate == "S")
                {
                    if (Level4_List == null)
                    {
                        Level4_List = new List<PetModel>();
                    }
                    Level4_List.Add(pet);
                }
                else if (pet.rate == "A")
                {
                    if (Level3_List == null)
                    {
                        Level3_List = new List<PetModel>();
                    }
                    Level3_List.Add(pet);
                }
                else if (pet.rate == "B")
                {
                    if (Level2_List == null)
                    {
                        Level2_List = new List<PetModel>();
                    }
                    Level2_List.Add(pet);
                }
                else
                {
                    if (Level1_List == null)
                    {
                        Level1_List = new List<PetModel>();
                    }
                    Level1_List.Add(pet);
                }
            }
            else
            {
                if (Others_List == null)
                {
                    Others_List = new List<PetModel>();
                }
                Others_List.Add(pet);
            }
        }
    }

    #endregion
}
