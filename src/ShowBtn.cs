/*
 * Start always calls Show(false), so androidObj is shown and iosObj stays inactive.
 */
using UnityEngine;

public class ShowBtn : MonoBehaviour {

    [SerializeField] private GameObject androidObj;
    [SerializeField] private GameObject iosObj;
	// Use this for initialization
	void Start () {
        Show(false);
	}

    void Show(bool ios)
    {
        androidObj.SetActive(!ios);
        iosObj.SetActive(ios);
    }
	
}
