/*
 * An invisible trigger: when the player's core collider reaches its x, it spawns the trap named by
 * obj_type at its own y through MissileTrapManager.
 */
using UnityEngine;

public class TrapTrigger : MonoBehaviour {

	private Transform _cachedTransform;  
	public Transform cachedTransform  
	{  
		get  
		{  
			if (_cachedTransform == null)  
			{  
				_cachedTransform = this.transform;  
			}  
			
			return _cachedTransform;  
		}  
	}  

    public StageObjectType obj_type = StageObjectType.FIRE_TRAP;
	
	void FixedUpdate()
	{
		if (GameApp.isPaused() || GamePlay.isGameOver()){
			return ;
		}

		Collider col = GlobalObjects.GameMain.playFSM.GetCoreCollider();
		if (col != null)
		{
			if ( col.transform.position.x >= cachedTransform.position.x){
				// Fires only once. In action-mask or fever mode the trigger is used up without
				// spawning a trap.
				this.enabled = false;
                if (!GlobalObjects.GameMain.isActionMask() && !GlobalObjects.GameMain.isFeverMode()) {
                    ActiveTrap();
                }
                
                Destroy(this.gameObject);
                Destroy(this);
            }
		}


		
	}
	
	void ActiveTrap()
	{
		float y = cachedTransform.position.y;
		switch (obj_type)
		{
		case StageObjectType.MOTO_TRAP:
            MissileTrapManager.AddTrap_Moto(y);
			break;
		case StageObjectType.METEORITE_TRAP:
            MissileTrapManager.AddTrap_Meteorite(y);
			break;
		// FIRE_TRAP, the default, and every unlisted type use the plain AddTrap.
		default:
            MissileTrapManager.AddTrap(y);
			break;
		}
	}

	
}
