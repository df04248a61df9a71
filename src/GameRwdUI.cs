using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;


/// <summary>
/// Picks one reward at random for the current level, shows it on the chosen card and fills the
/// other cards with the rest, then closes after a delay.
/// </summary>
public class GameRwdUI : GameWindow {
	public delegate void Close();
	public Close close;

	[SerializeField]
	private UISprite blackBg;
   
	[SerializeField]
	private GameRwdItem[] items;

	private RewardModel sel;
    private List<RewardModel> list = new List<RewardModel>();

    public int selCount = 1;

	void Start() {
		base.Start();

		blackBg.GetComponent<BoxCollider>().center = new Vector3(0, 0, -3);
	}

    public void Refresh() {
        int sum = 0;
        list.Clear();

        foreach (var kv in RewardManager.S.dic) {
            if (kv.Value.levelid == GameApp.levelId) {
                sum += kv.Value.probability;
                list.Add(kv.Value);
            }
        }

        // Weighted pick over the level's rewards, e.g. weights 50, 30, 20 give rnd in 0..99, so
        // 0-49 picks the first, 50-79 the second and 80-99 the third. Anything past the first two
        // falls to index 2, so it assumes at least three rewards for the level.
        int rnd = UnityEngine.Random.Range(0, sum);
        int index = 2;
        if (rnd < list[0].probability) {
            index = 0;
        } else if (rnd < (list[0].probability + list[1].probability)) {
            index = 1;
        }

        sel = list[index];
        // The amount is a random percent of the base number, e.g. number 200 at 35% gives 70,
        // truncated toward zero. Gold VIP doubles it to 140.
        float selPer = NGUITools.RandomRange(sel.percent_min, sel.percent_max) / 100f;
        selCount = (int)(sel.number * selPer);
        if (UserData.Instance.exData1.isGoldVip) {
            selCount = selCount * 2;
        }

        // Leaves only the unpicked rewards so DispacherItems can hand them to the other cards in
        // order.
        list.Remove(sel);

        UserData.Instance.baseData.AddActivePara(ActivePara.STAR3);
    }

    public void ShieldScreen() {
        blackBg.GetComponent<BoxCollider>().center = new Vector3(0, 0, -120);        
    }

	/// <summary>
	/// The tapped card gets the picked reward. The others take the leftovers one by one; once the
	/// leftovers run out the rest stay as they are.
	/// </summary>
	public void DispacherItems(GameRwdItem item) {
		for (int i = 0; i < items.Length;++i) { 
			if (items[i] == item) {
				items[i].Refresh(sel, true, selCount);
			} else {
				if (list.Count <= 0) continue;

				items[i].Refresh(list[0], false, selCount);

                list.RemoveAt(0);
			}
		}

		
		StartCoroutine(YieldToBack());
	}

	private void RefreshDB() {
		UserData inst = UserData.Instance;
		// Ids 100-104 are coins, 791 diamonds, 780 and 781 the two other currencies, and ids above
		// 2000 are pets offset by 2000. Any other id is an inventory item.
		if (sel.item >= 100 && sel.item <= 104) {
			inst.baseData.coinNum += selCount;
			inst.RefreshBase();
		} else if (sel.item == 791) {
			inst.baseData.sumDiamondNum += selCount;
			inst.RefreshBase();
        } else if (sel.item == 780) {
            inst.baseData.crayonNum += selCount;
            inst.RefreshBase();
        } else if(sel.item == 781){
            inst.baseData.entrainceNum += selCount;
            inst.RefreshBase();
        } else if (sel.item > 2000) {
            GlobalFunctions.SavePetsData(sel.item - 2000, selCount);
        } else {
			inst.AddItemCnt(sel.item, selCount);
			inst.RefreshItem();
		}
    }
	
	/// <summary>
	/// Waits 2 seconds so the revealed cards stay visible before the panel closes. The tapped card
	/// has already credited the reward (GameRwdItem.OnClick).
	/// </summary>
	IEnumerator YieldToBack() {
		yield return new WaitForSeconds(2f);
		close();

        PanelManager.S.Remove(PanelID.GAME_REWARD);
    }
}
