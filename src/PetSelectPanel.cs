/*
 * Lists the pets that can be put into the current merge slot. UpdatePetList sorts
 * PetDataHelper.TmpPetItems into lists: whole pets (collect 0) go into All_List and one level list
 * chosen by rate, and fragments go into Others_List. RefreshUI clears both grids and fills the one
 * for SelectedTab, using pet cards for ALL and the levels and chip items for OTHERS. Closing calls
 * RecoverPetSel before the panel is removed.
 */
using UnityEngine;
using System.Collections.Generic;


public class PetSelectPanel : GameWindow {

    /// <summary>
    /// The order matches tabs: tabs[i] selects the member at position i, so tabs needs six entries.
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
	private GameObject closeBtn;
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
	public TabType SelectedTab;
	
	public List<PetModel> All_List;
    public List<PetModel> Level1_List;
	public List<PetModel> Level2_List;
	public List<PetModel> Level3_List;
    public List<PetModel> Level4_List;
    public List<PetModel> Others_List;
		
	protected override void Start()
	{
		base.Start();
		UIEventListener.Get(tabs[0].gameObject).onClick += (go =>
		{
			SelectedTab = TabType.ALL;
			RefreshUI();
		});
		UIEventListener.Get(tabs[1].gameObject).onClick += (go =>
		{
			SelectedTab = TabType.LEVEL1;
			RefreshUI();
		});
		UIEventListener.Get(tabs[2].gameObject).onClick += (go =>
		{
			SelectedTab = TabType.LEVEL2;
			RefreshUI();
		});
		UIEventListener.Get(tabs[3].gameObject).onClick += (go =>
		{
			SelectedTab = TabType.LEVEL3;
			RefreshUI();
		});
        UIEventListener.Get(tabs[4].gameObject).onClick += (go =>
        {
            SelectedTab = TabType.LEVEL4;
            RefreshUI();
        });
		UIEventListener.Get(tabs[5].gameObject).onClick += (go =>
		{
			SelectedTab = TabType.OTHERS;
			RefreshUI();
		});

        UIEventListener.Get(closeBtn).onClick += (go =>
		{
			PetDataHelper.Instance.RecoverPetSel();
            PanelManager.S.Remove(PanelID.PANEL_SELECTPET);
		});

        // The first opening rebuilds the temporary pet data before listing.
        Refresh(true);

	}

    /// <summary>
    /// Refresh(false) skips UpdateTmpPet and lists the data as it stands; PetMergePanel opens the
    /// panel this way.
    /// </summary>
    public void Refresh(bool update = true)
    {
        if (update)
        {
            PetDataHelper.Instance.UpdateTmpPet();
        }
        UpdatePetList();
        RefreshUI();
    }
	
	//刷新界面 petGrid/chipGrid
	public void RefreshUI()
	{
		// Both grids are emptied on every call, so switching tabs never mixes old and new entries.
		NGUITools.RemoveAllChild (petGrid.gameObject);
		NGUITools.RemoveAllChild (chipGrid.gameObject);
        // A null or empty list leaves the grids empty without toggling the scroll views, so the
        // last shown view stays visible.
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
		   default:
			break;

		}
	}
    /// <summary>
    /// 显示宠物UI界面，并隐藏碎片界面
    /// </summary>
    /// <param name="petList"></param>
	private void SetPetCard(List<PetModel> petList)
	{
		// Pet tabs show the pet scroll view and hide the chip one; SetChipItem does the opposite.
		petDraggablePanel.gameObject.SetActive(true);
		chipDraggablePanel.gameObject.SetActive(false);
        // A filled slot (any id other than -1, as written by PetMergePanel.UpdateMergePets) gets a
        // cancel card placed before the pets.
        if (PetDataHelper.Instance.selMergePets[PetDataHelper.Instance.selIndex] != -1)
        {
            GameObject go_cancel = NGUITools.AddChild(petGrid.gameObject, petItem);
            go_cancel.name = "cancel";
            PetInfoCard pet = go_cancel.GetComponent<PetInfoCard>();
            pet.Refresh(true);
        }
		
		foreach(PetModel pet in petList)
		{
			GameObject go = NGUITools.AddChild(petGrid.gameObject, petItem);
			// The name is the id zero-padded to two digits, so id 7 gives "07".
			go.name = string.Format("{0:00}",pet.id);
			PetInfoCard petCard = go.GetComponent<PetInfoCard>();
            petCard.pet = pet;
            petCard.Refresh(false);
		}

		petDraggablePanel.ResetPosition();
		petGrid.Reposition();
	}
    /// <summary>
    /// 显示碎片UI界面，并隐藏宠物界面
    /// </summary>
    /// <param name="chipList"></param>
	private void SetChipItem(List<PetModel> chipList)
	{
		petDraggablePanel.gameObject.SetActive(false);
		chipDraggablePanel.gameObject.SetActive(true);
        if (PetDataHelper.Instance.selMergePets[PetDataHelper.Instance.selIndex] != -1)
        {
            GameObject go_cancel = NGUITools.AddChild(chipGrid.gameObject, chipItem);
            go_cancel.name = "cancel";
            PetChipsItem chip = go_cancel.GetComponent<PetChipsItem>();
            chip.Refresh(null, true);
        }
        // Fragments are ordered by PetDataHelper.SortChipList before their items are created,
        // whereas pet cards keep list order.
        chipList = PetDataHelper.Instance.SortChipList(chipList);
		foreach(PetModel pet in chipList)
		{
			GameObject go = NGUITools.AddChild(chipGrid.gameObject, chipItem);
            go.name = string.Format("{0:00}", pet.id);
            PetChipsItem chip = go.GetComponent<PetChipsItem>();
            chip.pet = pet;
            chip.Refresh("chips", false);
		}

		chipDraggablePanel.ResetPosition();
		chipGrid.Reposition();
	}

	public void UpdatePetList()
	{
		// Lists are cleared and reused rather than replaced. Each is created only when its first
		// pet arrives, so a list may stay null.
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
        foreach (PetData petData in PetDataHelper.Instance.TmpPetItems.Values)
        {
            // Ids with no config entry are logged and skipped.
            PetModel pet = PetManager.S.Get(petData.petid);
            if (pet == null)
            {
                Debug.Log("dev====>null: petId =" + petData.petid);
                continue;
            }
            if (pet.collect == 0)//完整宠物
            {
                if (All_List == null)
                    All_List = new List<PetModel>();
                All_List.Add(pet);
                // Rate maps to tab: "S" to LEVEL4, "A" to LEVEL3, "B" to LEVEL2, and any other
                // rate to LEVEL1, so a pet rated "C" lands in Level1_List.
                if (pet.rate == "S")
                {
                    if (Level4_List == null)
                        Level4_List = new List<PetModel>();
                    Level4_List.Add(pet);
                }
                else if (pet.rate == "A")
                {
                    if (Level3_List == null)
                        Level3_List = new List<PetModel>();
                    Level3_List.Add(pet);
                }
                else if (pet.rate == "B")
                {
                    if (Level2_List == null)
                        Level2_List = new List<PetModel>();
                    Level2_List.Add(pet);
                }
                else
                {
                    if (Level1_List == null)
                        Level1_List = new List<PetModel>();
                    Level1_List.Add(pet);
                }
            }
            else
            {
                if (Others_List == null)
                    Others_List = new List<PetModel>();
                Others_List.Add(pet);
            }
        }
	}
   
}
