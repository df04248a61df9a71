/*
 * Sets the attached label from TextResManager by text_id at Start, skipping null or empty ids.
 */
using UnityEngine;

public class TextLoader : MonoBehaviour {

	public string text_id;

	void Start()
	{
		if(text_id!=null && text_id.Length>=1)
		{
			UILabel ui_tmp = gameObject.GetComponent<UILabel>();
			ui_tmp.text = TextResManager.instance.Get(text_id);
		}
	}
}
