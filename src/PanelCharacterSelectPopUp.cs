/*
 * Shows a character-select panel by moving it to the origin, and hides it by moving it back to the
 * position recorded in Start. Before showing, it has the linked PanelCharacterList build its edit,
 * add or leader button row.
 */
using UnityEngine;

public class PanelCharacterSelectPopUp : MonoBehaviour
{
    private Vector3 org_pos;

    public PanelCharacterList chrList;

	void Start ()
    {
        org_pos = this.transform.position;
	}

    /**
    * キャラ選択画面表示
    */
    public void ShowCharaSelect()
    {
        chrList.addChrCheck = false;

        chrList.charaSelectsList();

        this.transform.position = new Vector3(0, 0, org_pos.z);
    }

    public void ShowCharaAddSelect()
    {
        chrList.addChrCheck = false;

        chrList.charaSelectsAddList();
        
        this.transform.position = new Vector3(0, 0, org_pos.z);
    }

    /**
    * リーダー選択画面表示
    */
    public void ShowLeaderSelect()
    {
        chrList.selectChrInit();

        chrList.addChrCheck = false;

        // Half the row width: three deck characters give x = 170 * 2 / 2 = 170, so the row starts
        // at -170.
        float x = (170 * (chrList.selectChrData.Count - 1f) / 2f);
        chrList.leaderSelectList(-x);

        this.transform.position = new Vector3(0, 0, org_pos.z);
    }

    public void Hide()
    {
        this.transform.position = org_pos;
        chrList.resetButton();
        chrList.reset();
        chrList.resetArray();
    }
}
