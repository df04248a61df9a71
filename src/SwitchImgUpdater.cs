/*
 * Watches the play deck and removes the whole switch button, by destroying its parent object, once
 * the deck holds one character or none. UpdateImg maps curr_chr to a button sprite, taking the
 * change_off set when gray_img is set and the change_on set otherwise.
 */
using UnityEngine;


public class SwitchImgUpdater : MonoBehaviour {

    private PlayerCharacter curr_chr;
    /// <summary>
    /// Serialized flag that makes UpdateImg pick the change_off sprites.
    /// </summary>
    [SerializeField] public bool gray_img;
    UISprite sp;

    // Use this for initialization
    void Start () {
        sp = GetComponent<UISprite>();
	}
	
	// Update is called once per frame
	void Update () {
        // Checked every frame. Destroy takes effect at the end of the frame, so the return stops
        // any further work in this one.
        if (GlobalObjects.GameMain.play_deck.Count() <= 1)
        {
            Destroy(transform.parent.gameObject);
            return;
        }
	}

    PlayerCharacter GetNextChr()
    {
        return PlayerCharacter.NONE;
    }

    void UpdateImg()
    {
        // Characters missing from both switches leave spriteName as it was. CHR_Shin_Musasabi gets
        // change_on_musasabi in both sets, so gray_img does not change its sprite.
        if (gray_img)
        {
            switch (curr_chr)
            {
                case PlayerCharacter.CHR_DEFAULT:
                    sp.spriteName = "change_off_shinchan";
                    break;
                case PlayerCharacter.CHR_Bochan:
                    sp.spriteName = "change_off_bochan";
                    break;
                case PlayerCharacter.CHR_Himawari:
                    sp.spriteName = "change_off_himawari";
                    break;
                case PlayerCharacter.CHR_Nene:
                    sp.spriteName = "change_off_nene";
                    break;
                case PlayerCharacter.CHR_Masao:
                    sp.spriteName = "change_off_masao";
                    break;
                case PlayerCharacter.CHR_Kazama:
                    sp.spriteName = "change_off_kazama";
                    break;
                case PlayerCharacter.CHR_Shin_Action:
                    sp.spriteName = "change_off_actionshinchan";
                    break;
                case PlayerCharacter.CHR_Shin_Musasabi:
                    sp.spriteName = "change_on_musasabi";
                    break;
            }
        }
        else
        {
            switch (curr_chr)
            {
                case PlayerCharacter.CHR_DEFAULT:
                    sp.spriteName = "change_on_shinchan";
                    break;
                case PlayerCharacter.CHR_Bochan:
                    sp.spriteName = "change_on_bochan";
                    break;
                case PlayerCharacter.CHR_Himawari:
                    sp.spriteName = "change_on_himawari";
                    break;
                case PlayerCharacter.CHR_Nene:
                    sp.spriteName = "change_on_nene";
                    break;
                case PlayerCharacter.CHR_Masao:
                    sp.spriteName = "change_on_masao";
                    break;
                case PlayerCharacter.CHR_Kazama:
                    sp.spriteName = "change_on_kazama";
                    break;
                case PlayerCharacter.CHR_Shin_Action:
                    sp.spriteName = "change_on_actionshinchan";
                    break;
                case PlayerCharacter.CHR_Shin_Musasabi:
                    sp.spriteName = "change_on_musasabi";
                    break;
            }
        }
    }
}
