/*
 * Destroys its game object; when show_effect is set, it first plays one of two destroy animations,
 * chosen by byAttack.
 */
using UnityEngine;

public class Destroyable : MonoBehaviour {
    public void DestroySelf(bool byAttack = false, bool show_effect = true) {
        
        if (show_effect) {
		    if (byAttack) {
		        Effect.PlayEffect_Destroy2(gameObject);
		    } else {
		        Effect.PlayEffect_Destroy(gameObject);
		    }
        }
        Destroy(gameObject);
    }
}
