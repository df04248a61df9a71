/*
 * Trap that reacts when a player touches it outside the fade-in and buriburi-run states. It plays
 * its jump animation, and on the animation event with index 1 it launches that player with a jump
 * and removes this component.
 */
using UnityEngine;

public class Spring : MonoBehaviour {
    private tk2dSpriteAnimator ani;
    private PlayCharacterFSM chr;

    // Use this for initialization
    void Start () {
        gameObject.name = "spring";
        ani = GetComponent<tk2dSpriteAnimator>();
    }

    void OnTriggerEnter(Collider other) {
        if(other.CompareTag("Player")) {
            PlayCharacterFSM chr = other.GetComponent<PlayCharacterFSM>();
            if(chr != null && chr.state != PlayCharacterFSM.PlayState.FadeIN && chr.state != PlayCharacterFSM.PlayState.BuriburiRun) {
                //仅仅in the range of attack不有效
                if(!chr.attack_mode || chr.chrInfo.chr_code != PlayerCharacter.CHR_Himawari) {
                    Action();
                    this.chr = other.GetComponent<PlayCharacterFSM>();
                }
            }
        }
    }

    public void Action() {
        ani.AnimationEventTriggered += OnAniTrigger;
        ani.Play("trap_jump_action");
    }

    private void OnAniTrigger(tk2dSpriteAnimator a, tk2dSpriteAnimationClip c, int i) {
        if(i == 1 && chr != null) {
            chr.Jump(1500f, false);
            Destroy(this);
        }
        else {
            // An event with any other index, or one that arrives with no player recorded, is
            // logged as an error.
            Debug.LogError("i: " + i + " chr: " + (chr != null));
        }
    }
}
