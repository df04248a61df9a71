/*
 * Opens the UI tutorial at the saved step unless it is already finished.
 */
using UnityEngine;

public class UITutor : MonoBehaviour
{ 
	// Use this for initialization
	void Start () {
        if (UserData.Instance.baseData.uiTutorialProgress < 1)
        {
            TutorialUI.Show(TutorialUI.tStep);
        }
	}

}
