/*
 * Drops a ground cell under gravity once the player is within 300 units of it on x. The cell is
 * then destroyed when it falls below y -200, or at once on any stage change.
 */
using UnityEngine;

public class GroundDown : MonoBehaviour 
{
	private bool down = false;
	private float range = 300;
	// Use this for initialization
	void Start () 
	{
		down = false;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(GlobalObjects.GameStage.isStageChanging())
		{
			Destroy(gameObject);
			return;
		}
		if(down)
		{
			if(transform.position.y < -200)
			{
				Destroy(gameObject);
			}
			return;
		}
		
		PlayCharacterFSM player = GlobalObjects.GameMain.playFSM;
		if(player != null)
		{
			float dis = transform.position.x - player.transform.position.x;
			// A negative distance, meaning the player is already past the cell, also starts the
			// fall.
			if(dis <= range)
			{
				StartDown();
			}
		}
	}
	void StartDown()
	{
		down = true;
		rigidbody.useGravity = true;
		rigidbody.isKinematic = false;
	}
}
