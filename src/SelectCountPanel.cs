/*
 * Lets the player pick how many copies of the current merge pet to use. OnEnable reads the count
 * for PetDataHelper.curPet and resets the input to 1. The plus and minus buttons step the value
 * between 1 and that count. Confirming with the OK button or by submitting the field closes this
 * panel and the pet selection panel and stores the chosen count. It then removes the pet from the
 * temporary items or lowers its count there, and updates the merge panel.
 */
using UnityEngine;
using System.Text.RegularExpressions;

public class SelectCountPanel : MonoBehaviour 
{
    [SerializeField] private UIInput input;
    [SerializeField] private GameObject okBtn;
    [SerializeField] private GameObject cancelBtn;
    [SerializeField] private GameObject addBtn;
    [SerializeField] private GameObject subBtn;

    /// <summary>
    /// Upper bound for the input. It is reloaded on each enable, before any button can be clicked.
    /// </summary>
    private int petCnt;
	// Use this for initialization
	void Start () 
    {
        UIEventListener.Get(okBtn).onClick += (GameObject go) =>
            {
                if(!CheckInputValue())
                {
                    string str1 = string.Format("请输入1-{0}范围内的值", petCnt);
                    GameAlert.Show(str1);
                    return;
                }

                PanelManager.S.Remove(PanelID.PANEL_SELECT_COUNT);
                PanelManager.S.Remove(PanelID.PANEL_SELECTPET);
                // Parsing follows the check above, which already limited the text to digits with a
                // value from 1 to petCnt.
                PetDataHelper.Instance.inputCnt = int.Parse(input.text);
                // Choosing every copy removes the entry. Otherwise the rest stays; for example, 5
                // owned and 2 chosen leaves a count of 3.
                if (PetDataHelper.Instance.inputCnt == petCnt)
                {
                    PetDataHelper.Instance.TmpPetItems.Remove(PetDataHelper.Instance.curPet.id);
                }
                else
                {
                    PetDataHelper.Instance.TmpPetItems[PetDataHelper.Instance.curPet.id].count = petCnt - PetDataHelper.Instance.inputCnt;
                }
                PanelManager.S.GetPanel(PanelID.PANEL_PET_MERGE).GetComponent<PetMergePanel>().UpdateMergePets(PetDataHelper.Instance.curPet);
            };

        UIEventListener.Get(cancelBtn).onClick += (GameObject go) =>
            {
                PanelManager.S.Remove(PanelID.PANEL_SELECT_COUNT);
            };

        // Runs the same steps as the OK button when the input field is submitted.
        UIEventListener.Get(input.gameObject).onSubmit += (GameObject go) =>
            {
                if (!CheckInputValue())
                {
                    string str1 = string.Format("请输入1-{0}范围内的值", petCnt);
                    GameAlert.Show(str1);
                    return;
                }
                PanelManager.S.Remove(PanelID.PANEL_SELECT_COUNT);
                PanelManager.S.Remove(PanelID.PANEL_SELECTPET);
                PetDataHelper.Instance.inputCnt = int.Parse(input.text);
                if (PetDataHelper.Instance.inputCnt == petCnt)
                {
                    PetDataHelper.Instance.TmpPetItems.Remove(PetDataHelper.Instance.curPet.id);
                }
                else
                {
                    PetDataHelper.Instance.TmpPetItems[PetDataHelper.Instance.curPet.id].count = petCnt - PetDataHelper.Instance.inputCnt;
                }
                PanelManager.S.GetPanel(PanelID.PANEL_PET_MERGE).GetComponent<PetMergePanel>().UpdateMergePets(PetDataHelper.Instance.curPet);
            
            };

        UIEventListener.Get(subBtn).onClick += (GameObject go) =>
            {
                if(!CheckInputValue())
                {
                    string str = string.Format("请输入1-{0}范围内的值", petCnt);
                    GameAlert.Show(str);
                    return;
                }

                // The lower limit of 1 is kept here with a message, and the button stays
                // clickable.
                if(int.Parse(input.text)==1)
                {
                    GameAlert.Show(string.Format("至少要选择1个宠物碎片"));
                    return;
                }
                input.text = (int.Parse(input.text) - 1).ToString();
            };

        UIEventListener.Get(addBtn).onClick += (GameObject go) =>
            {
                if(!CheckInputValue())
                {
                    string str = string.Format("请输入1-{0}范围内的值", petCnt);
                    GameAlert.Show(str);
                    return;
                }
                // The upper limit is checked against the count loaded in OnEnable.
                if(int.Parse(input.text) == petCnt)
                {
                    GameAlert.Show(string.Format("最多可选择的宠物数量为{0}", petCnt));
                    return;
                }
                input.text = (int.Parse(input.text) + 1).ToString();
            };
	}

    void OnEnable()
    {
        // Requires PetDataHelper.curPet to be set before this panel is enabled.
        petCnt = PetDataHelper.Instance.GetSelectPetCnt(PetDataHelper.Instance.curPet.id);
        input.text = "1";
    }

    /// <summary>
    /// Accepts only ASCII digits, with no sign or spaces, and a value from 1 to petCnt. Empty text
    /// fails the pattern.
    /// </summary>
    private bool CheckInputValue()
    {
        Regex reg = new Regex(@"^[0-9]+$");
        Match match = reg.Match(input.text);
        if (match.Success)
        {
            if (int.Parse(input.text) <= petCnt && int.Parse(input.text) > 0)
                return true;
            else
                return false;
        }
        else
        {
            return false;
        }
    }

}
