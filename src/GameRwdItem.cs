/*
 * One selectable card on the GameRwdUI reward panel. Refresh sets its icon and count, gray and
 * without the count when not selected. A click plays the card animation; after it ends the parent
 * distributes the cards and this card's item is granted to the player.
 */
using UnityEngine;

public class GameRwdItem : IgnoreTimeScale
{
    [SerializeField]
    private UISprite iconSpr;
    [SerializeField]
    private UISprite signSpr;
    [SerializeField]
    private UISpriteAnimation anim;
    [SerializeField]
    private UILabel countLabel;

    private RewardModel rModel;

    void Start()
    {
        countLabel.enabled = false;
        iconSpr.enabled = false;
        signSpr.enabled = false;
    }

    /// <summary>
    /// Maps the reward id to a sprite: 102, 780 and 791 first, then pets above 2000, then item
    /// icons. A null reward only logs an error.
    /// </summary>
    public void Refresh(RewardModel rm, bool isSel, int rwdNumb)
    {
        if (rm != null)
        {
            rModel = rm;
            iconSpr.enabled = true;
            iconSpr.color = isSel ? Color.white : Color.gray;
            countLabel.enabled = isSel;
            countLabel.text = "X" + rwdNumb;
            signSpr.enabled = false;
            // coins
            if (rm.item == 102)
            {
                iconSpr.spriteName = "item_coin";
            }
            // energies
            else if (rm.item == 780)
            {
                iconSpr.spriteName = "item_energy";
            }
            // diamonds
            else if (rm.item == 791)
            {
                iconSpr.spriteName = "item_dia";
            }
            // pets
            else if (rm.item > 2000)
            {
                signSpr.enabled = PetManager.S.dic[rm.item - 2000].collect > 0;
                iconSpr.spriteName = "pet_" + PetManager.S.dic[rm.item - 2000].picture;
            }
            // items
            else if (ItemManager.S.dic.ContainsKey(rm.item))
            {
                ItemModel item = ItemManager.S.dic[rm.item];
                iconSpr.spriteName = item.icon;
            }
            iconSpr.MakePixelPerfect();
        }
        else
        {
            Debug.LogError("Item is null!");
        }
    }

    /// <summary>
    /// NGUI click handler. The parent GameRwdUI is found up the hierarchy and must exist. The grant
    /// happens in the animation end callback and uses the parent's selCount, not the count shown by
    /// Refresh. Example: item 2003 saves selCount of pet 3.
    /// </summary>
    void OnClick()
    {
        GameRwdUI gw = NGUITools.FindInParents<GameRwdUI>(gameObject);
        gw.ShieldScreen();
        anim.PlaySingle();
        anim.playComeEnd = () => {
            gw.DispacherItems(this);
            if (rModel == null)
            {
                Debug.LogError("reward is null!");
                return;
            }
            if (rModel.item == 102)
            {
                UserData.Instance.baseData.coinNum += gw.selCount;
            }
            else if (rModel.item == 780)
            {
                UserData.Instance.baseData.crayonNum += gw.selCount;
            }
            else if (rModel.item == 791)
            {
                UserData.Instance.baseData.sumDiamondNum += gw.selCount;
            }
            else if (rModel.item > 2000)
            {
                GlobalFunctions.SavePetsData(rModel.item - 2000, gw.selCount);
            }
            else
            {
                UserData.Instance.AddItemCnt(rModel.item, gw.selCount);
            }

            UserData.Instance.RefreshBase();

            // Enlarges the icon by half after the grant.
            Vector3 temp = iconSpr.transform.localScale;
            iconSpr.transform.localScale = 1.5f * temp;
        };
    }
}
