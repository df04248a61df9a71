/*
 * Fills the attached label with a random tip, using text ids 1 through tip_count inclusive, since
 * Random.Range excludes its int maximum.
 */
using UnityEngine;

public class ShowTips : MonoBehaviour 
{
	private UILabel textHint;
	public int tip_count = 4;

	void Start () 
	{
		textHint=GetComponent<UILabel>();
		textHint.text=string.Empty;
		textHint.text=LoadHint();
	}
	
	string LoadHint()
	{
		int random=Random.Range(1,tip_count+1);
		return TextResManager.instance.Get(random.ToString());
	}
}
