/*
 * Manages a middle background block made of two child sprites. Create builds them, Drop hides them
 * and returns the object to its parent StageMiddleBG's recycle list, and Get reactivates them for
 * reuse.
 */
using UnityEngine;

public class StageMiddleObject : MonoBehaviour 
{
	public GameObject blockUp;
	public GameObject blockDown;

	public void Create(bool enable_down_bg)
	{
		name = "middle_bg_block";
		blockUp = new GameObject("middle_bg_block_up");
		tk2dSprite sp_up = blockUp.AddComponent<tk2dSprite>();
		blockUp.transform.parent = transform;
		blockUp.transform.localPosition = new Vector3(0, 0, 10f);
		
		blockDown = new GameObject("middle_bg_block_down");
		tk2dSprite sp_down = blockDown.AddComponent<tk2dSprite>();
		blockDown.transform.parent = transform;
		blockDown.transform.localPosition = new Vector3(0, 1, 10f);

		blockDown.SetActive(enable_down_bg);
	}
	
	public void Drop()
	{
		if(blockUp!=null)
		{
			blockUp.gameObject.SetActive(false);
		}
		if(blockDown != null)
		{
			blockDown.gameObject.SetActive(false);
		}
		StageMiddleBG mgr = NGUITools.FindInParents<StageMiddleBG>(gameObject);
		if(mgr != null)
		{
			// The list is capped at four entries, so a fifth dropped object is destroyed instead.
			// With no StageMiddleBG ancestor, the object just stays hidden.
			if(mgr.recycles.Count > 3)
			{
				Debug.LogError("recycle pool override");
				Destroy(gameObject);
			}
			else
			{
				mgr.recycles.Add(this);
			}
		}
	}
	
	public GameObject Get(bool enable_down_bg)
	{
		if(blockUp!=null)
		{
			blockUp.gameObject.SetActive(true);
		}
		if(blockDown != null)
		{
			blockDown.gameObject.SetActive(enable_down_bg);
		}
		return gameObject;
	}
}
