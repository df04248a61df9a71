/*
 * Shows one reward entry from PetManager.S.dic. Fragments (collect > 0) show the sign sprite and a
 * "(碎片)" suffix, while whole pets show the rot object instead. The label ends with " X" and the
 * count, so _uiCnt 10 gives " X10".
 */
using UnityEngine;

public class PetRwdItem : MonoBehaviour {

    [SerializeField]
    private UILabel name;
    [SerializeField]
    private UISprite pic;
    [SerializeField]
    private UISprite sign;
    [SerializeField]
    private TweenRotation rot;
    
    [HideInInspector]
    public int petId;


    public void Refresh(int _id, int _uiCnt = 1)
    {
        petId = _id;
        PetModel pet = PetManager.S.dic[petId];
        if (pet != null)
        {
            pic.spriteName = pet.picture;
            pic.MakePixelPerfect();
            sign.enabled = pet.collect > 0;
            rot.gameObject.SetActive(pet.collect == 0);
            string str = pet.collect>0? "(碎片)":string.Empty;
            name.text = pet.name + str + " X"+_uiCnt;
        }
        else
        {
            Debug.LogError("pet config error " + petId);
        }

    }
}
