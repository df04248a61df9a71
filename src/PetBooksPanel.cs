/*
 * Shows the pet collection book. SetPetItem writes "owned/total": owned is the pet panel's
 * All_List count, and total is half of PetManager.S.dic's entries, so 40 entries give "x/20". It
 * then rebuilds the grid with one PetChipsItem in "books" mode for each whole pet (collect 0) in
 * PetManager.S.dic.
 */
using UnityEngine;

public class PetBooksPanel : GameWindow {
    [SerializeField]
    private GameObject closeBtn;
    [SerializeField]
    private UIGrid petGrid;
    [SerializeField]
    private UIDraggablePanel petDraggablePanel;
    [SerializeField]
    private GameObject petItemObj;
    [SerializeField]
    private UILabel petCntLabel;

    protected override void Start()
    {
        base.Start();
        UIEventListener.Get(closeBtn).onClick += (go) =>
        {
            PanelManager.S.Remove(PanelID.PANEL_PET_BOOKS);
        };
    }

    public void SetPetItem()
    {
        int cnt = 0;
        // PANEL_UI_PET must be loaded; a null All_List counts as 0 owned.
        if (PanelManager.S.GetPanel(PanelID.PANEL_UI_PET).GetComponent<UIPetPanel>().All_List != null)
        {
            cnt = PanelManager.S.GetPanel(PanelID.PANEL_UI_PET).GetComponent<UIPetPanel>().All_List.Count;
        }
        petCntLabel.text = string.Format("{0}/{1}", cnt, PetManager.S.dic.Count / 2);
        NGUITools.RemoveAllChild(petGrid.gameObject);
        foreach (var v in PetManager.S.dic.Values)
        {
            if (v.collect == 0)
            {
                GameObject go = NGUITools.AddChild(petGrid.gameObject, petItemObj);
                go.name = string.Format("{0:00}", v.id);
                var pet = go.GetComponent<PetChipsItem>();
                pet.pet = v;
                pet.Refresh("books",false);
            }
        }
        // The scroll is reset and the grid laid out only after all children are added.
        petDraggablePanel.ResetPosition();
        petGrid.Reposition();
    }
}
