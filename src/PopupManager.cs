/*
 * Clears GameApp.popup_loaded when the popup object is destroyed.
 */
using UnityEngine;

public class PopupManager : MonoBehaviour {
	void OnDestroy() {
		GameApp.popup_loaded = false;
	}
}
