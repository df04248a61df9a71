/*
 * Raises a ground cell to the height of row tar_row-1 once the player is within 600 units on x. It
 * also lifts the player or pet onto the cell when they push against its side. The rise speeds up
 * by 0.8 per frame up to 60, is scaled by GamePlay.GetSpeedMultiply, and snaps to the target
 * height when it reaches it.
 */
using UnityEngine;

public class GroundUp : MonoBehaviour 
{
	private bool up = false;
	private float range = 600;
	public int tar_row = 0;
	private float tar_y = 0f;
	private float accl = 0.8f;
	private float spd = 0f;
	private float max_spd = 60;
	private Transform _cachedTransform;
	private bool jumped = false;
	public Transform cachedTransform
	{
		get
		{
			if(_cachedTransform == null)
			{
				_cachedTransform = transform;
			}
			return _cachedTransform;
		}
	}

	// Use this for initialization
	void Start () 
	{
		up = false;
		tar_y = GlobalObjects.GameStage.GetCellUnitPos(0, tar_row-1).y;
		collider.material = GameObjPool.S.groundMat;
	}
	void OnCollisionStay(Collision collision) 
	{
		if(collision.gameObject.tag.Equals("Player"))
		{
			PlayCharacterFSM player = collision.gameObject.GetComponent<PlayCharacterFSM>();
			if(player == null)
			{
				return;
			}
			if(GameTools.isTouchedDown_JumpArea () && !jumped)
			{
				player.SetUseGravity(false);
				Vector3 pos = player.transform.position;
				// Sets the player's y to the block's y plus 40. Gravity is off during the move,
				// and jumped limits this to once per block.
				pos.y += transform.position.y - pos.y + 40;
				player.transform.position = pos;
				player.SetUseGravity(true);
				jumped = true;
			}
		}
		else if(collision.gameObject.tag.Equals("Pet"))
		{
			GameObject petRun = GlobalObjects.GameMain.playPetObj_Run;
			if(petRun == null)
			{
				return;
			}
			Vector3 pos = petRun.transform.position;
			// Lifts the pet to the block's y plus 23, but only when the block is more than 20
			// above the pet and to its right.
			if(transform.position.y - pos.y > 20)
			{
				if(transform.position.x > pos.x)
				{
					PetFSM pet = petRun.GetComponent<PetFSM>();
					if(pet == null)
					{
						return;
					}
					pet.SetUseGravity(false);
					pos.y += transform.position.y - pos.y + 23;
					petRun.transform.position = pos;
					pet.SetUseGravity(true);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if(up)
		{
			spd += accl;
			// Starting from zero, speed reaches the 60 cap after 75 frames (0.8 × 75).
			if(spd >= max_spd)
			{
				spd = max_spd;
			}
			cachedTransform.Translate(0, spd * GamePlay.GetSpeedMultiply(), 0);
			if(cachedTransform.position.y >= tar_y)
			{
				cachedTransform.position = new Vector3(cachedTransform.position.x, tar_y, cachedTransform.position.z);
				up = false;
			}
			return;
		}

		PlayCharacterFSM player = GlobalObjects.GameMain.playFSM;
		if(player != null)
		{
			float dis = cachedTransform.position.x - player.transform.position.x;
			if(dis <= range)
			{
				up = true;
			}
		}
	}
}
