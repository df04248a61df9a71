/*
 * Plays the character's attack sound and slides its action banner across the screen while time is
 * frozen. When the banner has left, it unfreezes the game and removes the GAME_ACTION panel.
 */
using UnityEngine;

public class GameActionUI : IgnoreTimeScale
{
    [SerializeField] UITexture uiTexture;

    public void Refresh( PlayerCharacter chr )
    {

        var sndsystem = ChrSoundManager.S;
        sndsystem.Play( chr, ChrSndType.SND_ATTACK );

        string imgName = CharacterManager.S.dic[(int)chr].namepre;
        uiTexture.material.mainTexture = Resources.Load( "Items/ACTION/" + imgName, typeof( Texture2D ) ) as Texture;
        uiTexture.MakePixelPerfect();
        uiTexture.transform.localPosition = new Vector3( -740, 0, 0 );
        // The tweens ignore time scale because StopTime runs at the end of Refresh. The banner
        // enters from x = -740 in 0.2 s, holds for 1.5 s, then leaves to x = 800 in 0.2 s, about
        // 1.9 s in all.
        var tween = TweenPosition.Begin( uiTexture.gameObject, 0.2f, new Vector3( 0, 0, -1 ) );
        tween.ignoreTimeScale = true;
        tween.delay = 0;
        tween.method = UITweener.Method.EaseOut;
        tween.onFinished =
            ( UITweener ut ) =>
            {
                GamePlay.StopScroll();
                var tween2 = TweenPosition.Begin( uiTexture.gameObject, 0.2f, new Vector3( 800, 0, -1 ) );
                tween2.ignoreTimeScale = true;
                tween2.delay = 1.5f;
                tween2.method = UITweener.Method.EaseIn;
                tween2.onFinished =
                    ( UITweener ut2 ) =>
                    {
                        GameApp.Resume();
                        GameApp.ResumeTime();
                        GamePlay.StartScroll();
                        PanelManager.S.Remove( PanelID.GAME_ACTION );
                        uiTexture.material.mainTexture = null;
                    };
            };
        GamePlay.StopScroll();
        GameApp.StopTime();
    }
}
