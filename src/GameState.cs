/*
 * Holds the main-menu state to restore and the main state, exposed through static S.
 */
using UnityEngine;

public class GameState : MonoBehaviour {

    public MainMenuState mainmuenuState;
    public MainState mainState = MainState.NORMAL;

    public static GameState S = null;

    void Awake() 
    {
        S = this;
    }

    void OnDestroy() 
    {
        S = null;
    }
}
