/*
 * Moves a dialog to the screen centre to show it and back to its starting position to hide it.
 * Also finds or loads the shared message popup.
 */
using UnityEngine;

public class PopupDlg : MonoBehaviour {
	private Vector3 org_pos;

	void Start() {
		org_pos = transform.position;
	}

	void Update()
	{
	}
	

	public void Show() {
		transform.position =  new Vector3(0f, 0f, org_pos.z);
	}
	
	public void Hide() {
		transform.position = org_pos;
	}

	public static MessagePopup GetMessagePopup(bool retry = true) {
		GameObject popup = GameObject.Find("Panel_Popup");
		if (popup == null)
		{
			if (!retry)
			{
				return null;
			}

			Application.LoadLevelAdditive("Popup");
			// With retry false there is no second load or further recursion, and null comes back
			// if the panel is still absent.
			return GetMessagePopup(false);
		}

		return popup.GetComponent<MessagePopup>();
	}
}
