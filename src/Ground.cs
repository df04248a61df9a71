/*
 * Removes a stage cell once it scrolls to the camera's left edge, and turns raised or lowered
 * cells back into plain ground. A cell with a collider keeps its object but is hidden and loses
 * only this component. One without a collider goes back to GameObjPool or is destroyed. Reset
 * removes the GroundUp and GroundDown motion components before the cell is reused.
 */
using UnityEngine;

public class Ground : MonoBehaviour
{
	public bool is_bridge = false;
	private float limit_x;
	private Collider core_coll;
	private PlayCharacterFSM fsm;
	private Transform _cachedTransform;
	private Collider _cacheCollider;

	public StageLand.LandType cellType = StageLand.LandType.GROUND_T;
	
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
	
	void Start ()
	{
		if(GlobalObjects.GameMain != null && GlobalObjects.GameMain.playFSM != null)
		{
			core_coll = GlobalObjects.GameMain.playFSM.GetCoreCollider();
			fsm = GlobalObjects.GameMain.playFSM;
		}
		limit_x = Stage.limit_min_x;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if(cachedTransform.position.x <= GameCamera.S.left)
		{
			if(cacheCollider != null)
			{	
				renderer.enabled = false;
				Destroy(this);
			}
			else
			{
				// Enum values compare by their underlying numbers, so every LandType declared from
				// GROUND_T to BRIDGE_BOTTOM goes back to the pool.
				if(cellType >= StageLand.LandType.GROUND_T && cellType <= StageLand.LandType.BRIDGE_BOTTOM)
				{
					GameObjPool.S.DestroyGround(gameObject);
				}
				else
				{
					Destroy(gameObject);
				}
			}
		}
	}

	public void Reset()
	{
		GroundUp ground_up = GetComponent<GroundUp>();
		if(ground_up != null)
		{
			Destroy(ground_up);
		}
		if(cellType == StageLand.LandType.GROUND_UP)
		{
			Vector3 v = cachedTransform.localPosition;
			// Both moved cell types are put back at local y -10 and retyped as GROUND_T.
			v.y = -10;
			transform.localPosition = v;
			cellType = StageLand.LandType.GROUND_T;
		}
		else if(cellType == StageLand.LandType.GROUND_DOWN)
		{
			GroundDown ground_down = GetComponent<GroundDown>();
			if(ground_down != null)
			{
				Destroy(ground_down);
			}
			Vector3 v = cachedTransform.localPosition;
			v.y = -10;
			transform.localPosition = v;
			cellType = StageLand.LandType.GROUND_T;
		}
	}
}
