/*
 * Shows the item-effect values of the character in deck slot slot_no on five child labels and
 * refreshes them every frame. Start must run first because it looks up the labels by child name.
 */
using UnityEngine;

public class PanelItems : MonoBehaviour {
	
	UILabel chr_item_robo;
	UILabel chr_item_barria;
	UILabel chr_item_action_mask;
	UILabel chr_item_magnet;
	UILabel chr_item_hunmar;
	
	[SerializeField]
	public int slot_no = 0;
	

	// Use this for initialization
	void Start () {
		// Each child must exist under these exact names, or the lookup fails before any label is
		// cached.
		chr_item_robo = transform.FindChild("Label_item1_effect").GetComponent<UILabel>();
		chr_item_barria = transform.FindChild("Label_item2_effect").GetComponent<UILabel>();
		chr_item_action_mask = transform.FindChild("Label_item3_effect").GetComponent<UILabel>();
		chr_item_magnet = transform.FindChild("Label_item4_effect").GetComponent<UILabel>();
		chr_item_hunmar = transform.FindChild("Label_item5_effect").GetComponent<UILabel>();
	}
	
	// Update is called once per frame
	void Update () {
		chrItemsLabel();
	}
	
	public void chrItemsLabel() {
		
		PlayDeckData deck = GameApp.player_deck[slot_no];
		
		// If no character in allCharacterArray matches the deck slot, index stays 0 and the first
		// character's values are shown.
		int index = 0;
		for( int i = 0; i < UserData.Instance.allCharacterArray.Count; i++ )
		{
			CharacterData d = UserData.Instance.allCharacterArray[i];
			if( deck.chr == d.characterID )
			{
				index = i;
				break;
			}
		}
		
		CharacterData charData = UserData.Instance.allCharacterArray[index];
		
		// Each label is the numeric value followed by the localized TEXT_ITEMTIMES suffix.
		chr_item_robo.text = charData.kantamRoboTime.ToString() + TextResManager.instance.Get("TEXT_ITEMTIMES");
		chr_item_barria.text = charData.barrierTime.ToString() + TextResManager.instance.Get("TEXT_ITEMTIMES");
		chr_item_action_mask.text = charData.actionKamenTime.ToString() + TextResManager.instance.Get("TEXT_ITEMTIMES");
		chr_item_magnet.text = charData.magnetTime.ToString() + TextResManager.instance.Get("TEXT_ITEMTIMES");
		chr_item_hunmar.text = charData.hammerTime.ToString() + TextResManager.instance.Get("TEXT_ITEMTIMES");
		
	}
}
