/*
 * Shows one pet's details in a popup and lets the player sell it or close the panel. The caller
 * assigns pet and then calls Refresh, which fills the labels and sprites and decides whether the
 * sell button is visible. Start wires both buttons once. A sale goes through a confirmation popup,
 * then credits the pet's price as coins, removes the pet from the owned items, saves both data
 * groups and refreshes the pet list panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PetDetailPanel : MonoBehaviour
{
    [SerializeField] private UILabel nameLabel;
    [SerializeField] private UILabel levelLabel;
    [SerializeField] private UILabel typeLabel;
    [SerializeField] private UILabel skillLabel;
    [SerializeField] private UISprite petSprite;
    [SerializeField] private UISprite typeIcon;
    [SerializeField] private GameObject sellBtn;
    [SerializeField] private GameObject closeBtn;

    public PetModel pet;
    // Use this for initialization
    void Start()
    {
        // A pet held in either the run slot or the fly slot is refused with an alert, before any
        // confirmation is offered.
        UIEventListener.Get(sellBtn).onClick += (GameObject go) =>
        {
            string content;
            if(pet.id == UserData.Instance.exData2.petIdFly || pet.id == UserData.Instance.exData2.petIdRun)
            {
                content = string.Format("已装备的宠物不能出售");

                GameAlert.Show(content);
                return;
            }
            
            content = string.Format("出售宠物{0}可获得{1}金币，是否确定出售？", pet.name, pet.price);
            // This callback runs only on confirm. The detail panel is removed before the list
            // panel is refreshed.
            MessagePopup.PopupMessage(content, true, () => {
                UserData.Instance.baseData.coinNum += pet.price;
                UserData.Instance.petItems.Remove(pet.id);
                UserData.Instance.RefreshBase();
                UserData.Instance.RefreshPet();
                PanelManager.S.Remove(PanelID.PANEL_PET_DETAIL);
                PanelManager.S.GetPanel(PanelID.PANEL_UI_PET).GetComponent<UIPetPanel>().Refresh();
            }, null);
        };
        UIEventListener.Get(closeBtn).onClick += (GameObject go) =>
        {
            PanelManager.S.Remove(PanelID.PANEL_PET_DETAIL);
        };
    }


    /// <summary>
    /// Requires pet to be set first. Any type other than 0 is shown as the flying kind.
    /// </summary>
    public void Refresh()
    {
        nameLabel.text = pet.name;
        levelLabel.text = string.Format("稀有度：{0}级", pet.rate);
        if (pet.type == 0)
        {
            typeLabel.text = string.Format("类型：{0}", "领跑宠物");
            typeIcon.spriteName = "lingpao";
        }
        else
        {
            typeLabel.text = string.Format("类型：{0}", "飞行宠物");
            typeIcon.spriteName = "feixing";
        }
        // Literal backslash-n pairs from the data become real line breaks, and the bracket codes
        // are NGUI color markup that makes the text black.
        skillLabel.text = string.Format("[000000]{0}[-]", pet.skilldes.Replace("\\n", "\n"));
        petSprite.spriteName = pet.picture;
        petSprite.MakePixelPerfect();

        // Selling is offered only for a pet the player owns whose collect value is 0.
        if (UserData.Instance.petItems.ContainsKey(pet.id) && pet.collect == 0)
            sellBtn.SetActive(true);
        else
            sellBtn.SetActive(false);
    }

    [ContextMenu("test")]
    public void Tst()
    {
        Debug.Log("pet id: " + pet.id + " key: " + UserData.Instance.petItems.ContainsKey(pet.id) + " coll;" + pet.collect);
    }
}
