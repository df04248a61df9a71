/*
 * Spawns moving hazards relative to the camera's right edge and parents them under this manager so
 * they can be cleared together. Each AddTrap variant loads its template through
 * GameMain.LoadTrapAsset and enables the trap component. It then places the trap at the given y
 * and a fixed z, parents it here and fires it. S is set in Awake, so these static methods need a
 * live manager in the scene.
 */
using UnityEngine;

public class MissileTrapManager : MonoBehaviour {
	private static MissileTrapManager S = null;
	
	/// <summary>
	/// Only z is read from this vector, as the depth of every spawned trap.
	/// </summary>
	static Vector3 org_pos = new Vector3(1276f, 537, -16f);
	
	void Awake() {
		S = this;
	}
	
	void OnDestroy() {
		S = null;	
	}
	
	public static void AddTrap(float y) {
		GameObject go = GlobalObjects.GameMain.LoadTrapAsset("Trap_ORG");
		MissileTrap trap = go.GetComponent<MissileTrap>();
		
		trap.enabled = true;
		// Missiles start 1100 units right of the camera edge, moto traps 600 and meteorites 360.
		// Boss bullets and boss missiles start 160 and 140 units left of that edge.
		trap.init(new Vector3(GameCamera.S.right + 1100f
			, y, org_pos.z));
		
		
		trap.transform.parent = S.transform;
		
		
		trap.Fire();		
	}
	
	public static void AddTrap_Moto(float y) {
		GameObject go = GlobalObjects.GameMain.LoadTrapAsset("Trap_ORG_Moto");
		MotoTrap trap = go.GetComponent<MotoTrap>();
		
		trap.enabled = true;
		trap.init(new Vector3(GameCamera.S.right + 600f
			, y, org_pos.z));
		
		
		trap.transform.parent = S.transform;
		
		
		trap.Fire();
	}
	
	public static void AddTrap_Meteorite(float y) {
		GameObject go = GlobalObjects.GameMain.LoadTrapAsset("Trap_ORG_METEORITE");
		MeteoriteTrap trap = go.GetComponent<MeteoriteTrap>();
		
		trap.enabled = true;
		trap.init(new Vector3(GameCamera.S.right + 360f
			, y, org_pos.z));
		
		
		trap.transform.parent = S.transform;
		
		
		trap.Fire();
	}
	
	public static void AddTrap_BossBullet(float x, float y) {
		GameObject go = GlobalObjects.GameMain.LoadTrapAsset("Trap_ORG_BOSS");
		BossTrap trap = go.GetComponent<BossTrap>();
		
		trap.enabled = true;
		trap.init(new Vector3(GameCamera.S.right - 160f
			, y, org_pos.z));
		
		
		trap.transform.parent = S.transform;
		
		
		trap.Fire();
	}
	
	public static void AddTrap_BossMissile(float y, float deltaY) {
		GameObject go = GlobalObjects.GameMain.LoadTrapAsset("Trap_ORG_BOSS_Missile");
		BossMissileTrap trap = go.GetComponent<BossMissileTrap>();
		
		trap.enabled = true;
		trap.init(new Vector3(GameCamera.S.right - 140f
			, y, org_pos.z));
		
		
		trap.transform.parent = S.transform;
		
		
		trap.Fire(deltaY);
	}
	
	public static void ClearAllBossTrap() {
		// GetComponentsInChildren skips inactive children by default, so only active boss traps
		// are examined.
		BossMissileTrap[] missiles = S.transform.GetComponentsInChildren<BossMissileTrap>();
		
		
		foreach (BossMissileTrap missile in missiles) {
			if(null != missile) {
				// Only traps whose local x is below 500 are hidden; those further right keep
				// going.
				if(missile.transform.localPosition.x < 500) {
					missile.Hide();
				}
			}
		}
		
		BossTrap[] boss = S.transform.GetComponentsInChildren<BossTrap>();
		foreach (BossTrap b in boss) {
			if(null != b) {
				if(b.transform.localPosition.x < 500) {
					b.Hide();
				}
			}
		}
		Resources.UnloadUnusedAssets();
	}
}
