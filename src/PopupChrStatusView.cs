/*
 * Fills a label with the deck leader's current level, score rate and coin rate beside the values
 * for the next level. It also stores that level-up's coin cost in the static lv_coin. Nothing
 * changes until TextResManager exists and the deck has a leader.
 */
using UnityEngine;

public class PopupChrStatusView : MonoBehaviour {
	public static int lv_coin = 0;
	private UILabel txtDesc;
	[SerializeField]
	private UILabel txtLvCoin;

	void Awake() {
		txtDesc = this.GetComponent<UILabel>();
		UpdateDesc();
	}

	public void UpdateDesc() {
		if (TextResManager.instance != null) {
			if (GameApp.player_deck != null && GameApp.player_deck.Count > 0) {
				PlayerCharacter pc = GameApp.player_deck[0].chr;
				CharacterData data = UserData.Instance.FindCharacter(pc);
				string charname = string.Empty;

				GlobalFunctions.Log("--- PopupChrStatusView::UpdateDesc() ---");

				if (data != null) {
					CharacterStatusItem item;
                    // The lookup level is capped at 20: level 7 looks up 8, and level 20 looks up
                    // 20 again.
                    int level = (data.characterLevel < 20) ? data.characterLevel + 1 : 20;

					if (CharacterMasterData.Instance.Find(data.characterID, level, out item)) {
                        string textYajirusi = TextResManager.instance.Get("TEXT_YAJIRUSI");
                        charname += string.Format("LV.{0} " + textYajirusi + " {1}", data.characterLevel, item.level);
                        // Rates are fractions shown as percentages with one decimal, so 0.125
                        // shows as 12.5%.
                        charname += string.Format("\n" + TextResManager.instance.Get("TEXT_SCORE") + "{0:0.0}% " + textYajirusi + " {1:0.0}%", data.scorePersent * 100.0f, item.scorePercent * 100.0f);
                        charname += string.Format("\n" + TextResManager.instance.Get("TEXT_COIN") + "{0:0.0}% " + textYajirusi + " {1:0.0}%", data.coinPersent * 100.0f, item.coinPersent * 100.0f);
						lv_coin = item.levelupCoin;

                        // At level 20 the coin label keeps its previous text.
                        if (data.characterLevel < 20)
                        {
							txtLvCoin.text = lv_coin.ToString();
						}
					} else {
						GlobalFunctions.Log("--- Not Found ---");
					}
				} else {
					GlobalFunctions.Log("Character Data is null.");
				}

				if (txtDesc == null) {
					txtDesc = this.GetComponent<UILabel>();
				}

				// If the leader's data or the master entry is missing, the label is set to empty.
				txtDesc.text = charname;
			}
		}
	}
}
