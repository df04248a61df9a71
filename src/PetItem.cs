/*
 * Shows the equipped pet on a button and opens the pet panel when clicked. pettype picks which id
 * is read from exData2: petIdFly for FLY, petIdRun otherwise. An id of 0 means nothing is
 * equipped, and the "petAdd2" sprite is shown instead; that sprite is hidden entirely when the
 * item sits under a GameQuasetEndUI.
 */
using UnityEngine;

public class PetItem : MonoBehaviour {
    private UISprite sp;
    public PetFSM.PetType pettype = PetFSM.PetType.FLY;
	// Use this for initialization
	void Start () {
        sp = GetComponentInChildren<UISprite>();
        RefreshPetUI();
	}

    public void RefreshPetUI()
    {
        // sp is found in Start, so calls made before Start return without changing anything.
        if (sp == null)
        {
            return;
        }
        ExterData2 data = UserData.Instance.exData2;
        if (pettype == PetFSM.PetType.FLY)
        {
            if (data.petIdFly != 0)
            {
                sp.spriteName = PetManager.S.dic[data.petIdFly].picture;
                // Only the fly slot toggles its TweenPosition: on with a pet, off when empty.
                sp.gameObject.GetComponent<TweenPosition>().enabled = true;
            }
            else
            {
                sp.spriteName = "petAdd2";
                sp.gameObject.GetComponent<TweenPosition>().enabled = false;
                if (NGUITools.FindInParents<GameQuasetEndUI>(gameObject) != null)
                {
                    sp.enabled = false;
                }
            }
            sp.MakePixelPerfect();
        }
        else
        {
            if (data.petIdRun != 0)
            {
                sp.spriteName = PetManager.S.dic[data.petIdRun].picture;
            }
            else
            {
                sp.spriteName = "petAdd2";
                if (NGUITools.FindInParents<GameQuasetEndUI>(gameObject) != null)
                {
                    sp.enabled = false;
                }
            }
            sp.MakePixelPerfect();
        }
    }

    void OnClick()
    {
        PanelManager.S.Load(PanelID.PANEL_UI_PET, 3, false);
    }
	
}
