/*
 * Keeps a sky block non-solid until the player's core collider is at least two cell heights above
 * it and within reach on x. It then turns this block, and every other SkyBlock with the same
 * positive group_id, into a solid Block cell. The conversion adds a Ground component of type
 * BLOCK, registers the object with the stage's top ground, and removes the SkyBlock component.
 */
using UnityEngine;

public class SkyBlock : MonoBehaviour 
{
	public int group_id = 0;
	private float cell_h;
	private float cell_w;
	private Transform _cachedTransform;
	private Collider _cacheCollider;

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
	
	public Collider cacheCollider
	{
		get
		{
			if(_cacheCollider == null)
			{
				_cacheCollider = collider;
			}
			return _cacheCollider;
		}
	}

	private PlayCharacterFSM _fsm;
	private Collider _coll;

	void Start () 
	{
		cacheCollider.material = GameObjPool.S.groundMat;
		cacheCollider.enabled = false;
		cell_h = GlobalObjects.GameStage.GetCellUnitHeight() ;
		cell_w = GlobalObjects.GameStage.GetCellUnitWidth();
	}

	private PlayCharacterFSM fsm
	{
		get
		{
			if(_fsm == null)
			{
				_fsm = GlobalObjects.GameMain.playFSM;
			}
			return _fsm;
		}
	}

	private Collider core_coll
	{
		get
		{
			if(_coll == null)
			{
				_coll = fsm.GetCoreCollider();
			}
			return _coll;
		}
	}

	void Update () 
	{
		// The disabled-collider test also stops a group member that was already enabled this frame
		// from running again before its deferred Destroy takes effect.
		if(!cacheCollider.enabled && fsm != null && fsm.state != PlayCharacterFSM.PlayState.BuriburiRun)
		{
			float char_y = core_coll.transform.position.y;
			float block_y = cachedTransform.position.y;
			float char_x = core_coll.transform.position.x + cell_w;
			// Example with cell_w 10 and a block at x 100: block_x is 80, so a character at x 70
			// or more passes the x test.
			float block_x = cachedTransform.position.x - cell_w * 2;
			
			if(char_y - block_y >= cell_h * 2 && char_x >= block_x)
			{
				fsm.fadein_end = true;
				EnableGroupBlock();
			}
		}
	}
	
	private void EnableGroupBlock()
	{
		if(group_id > 0)
		{
			SkyBlock[] sb_objs = FindObjectsOfType<SkyBlock>();
			for(int i=0; i<sb_objs.Length; i++)
			{
				if(sb_objs[i].group_id > 0 && sb_objs[i].group_id == group_id && sb_objs[i] != this)
				{
					sb_objs[i].EnableBlock();
				}
			}
		}
		EnableBlock();
	}
	public void EnableBlock()
	{
		cacheCollider.enabled = true;
		cacheCollider.isTrigger = false;
		gameObject.tag = "Block";
		Ground ground = gameObject.AddComponent<Ground>();
		ground.cellType = StageLand.LandType.BLOCK;
		GlobalObjects.GameStage.PushFrontToTopGround(gameObject);
		Destroy(this);
	}
}
