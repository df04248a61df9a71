/*
 * Holds a receiver object, message text and OK/Cancel flag set in the inspector.
 */
using UnityEngine;

public class ShowPopupMessage : MonoBehaviour {
	public GameObject eventReceiverObj;
	public string message = string.Empty;
	public bool is_ok_cancel = true;
	
	void Start () {
	
	}
}
