/*
 * Recycles four kinds of scene objects so gameplay can reuse deactivated instances instead of
 * creating new ones: effects, stage objects, traps and ground tiles. Each kind has a list used as
 * a queue. Get* reactivates and takes the front entry, or instantiates a fresh one when the list
 * is empty. Destroy* deactivates an object, appends it, and destroys the oldest entry once the
 * list passes its cap. Start prefills the effect and stage lists by game mode, and Awake sets the
 * static S so other code can reach the pool before Start runs.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameObjPool : MonoBehaviour {
	/// <summary>
	/// Singleton handle, assigned in Awake and set back to null in OnDestroy, so it is null once
	/// the pool is gone.
	/// </summary>
	public static GameObjPool S = null;
	public PhysicMaterial groundMat;
	List<GameObject> stageObjList = new List<GameObject>();
	/// <summary>
	/// Zero, so InitMassTrapObjs creates no trap objects up front.
	/// </summary>
	const int trapInitCnt = 0;
	int stageObjInitCnt = 100;
	/// <summary>
	/// Cap on pooled stage objects; it is also the prefill count in endless mode.
	/// </summary>
	const int stageObjCnt = 150;
	
	
	List<GameObject> trapObjList = new List<GameObject>();
	const int trapObjCnt = 0;
	
	List<GameObject> groundList = new List<GameObject>();
	const int groundCnt = 13;
	
	List<GameObject> effObjList = new List<GameObject>();
	const int effObjCnt = 40;
	int effInitCnt = 10;
	
	private Vector3 init_pos = new Vector3(2000f, 0f, 0f);
	
	void Awake() {
		S = this;
	}
	
	
	void Start() {
		// Endless mode prefills 150 stage objects and 16 effects; other modes prefill 80 and 8.
		stageObjInitCnt = GameApp.gameMode == GameMode.EndlessMode ? stageObjCnt : 80;
		
		effInitCnt = GameApp.gameMode == GameMode.EndlessMode ? 16 : 8;
		
		// Each prefilled object is parented under the pool and left inactive.
		InitMassEffObjs();
		InitMassStageObjs();
		InitMassTrapObjs();
	}
	
	void OnDestroy() {
		// Pooled stage and trap objects are destroyed and memory is reclaimed before the singleton
		// is cleared.
		ClearAllObj();
		S = null;
	}
	
	public int GetObjCnt() {
		return stageObjList.Count;
	}
	
	public int GetEffCnt() {
		return effObjList.Count;
	}
	
	/// <summary>
	/// A pooled effect is reactivated and has static_effect reset to false. A new instance is made
	/// from Effect.FindOriginalAni only when the pool is empty, and isInstantiate tells the caller
	/// which case happened. New instances are not parented under the pool.
	/// </summary>
	public Effect GetEffObj(out bool isInstantiate) {
		Effect comp;
		
		if(effObjList != null && effObjList.Count > 0) {
			comp = effObjList[0].GetComponent<Effect>();
			effObjList[0].SetActive(true);
			effObjList.RemoveAt(0);
			comp.static_effect = false;
			isInstantiate = false;
		} else {
			GameObject go = Effect.FindOriginalAni();
			comp = (Instantiate(go) as GameObject).GetComponent<Effect>();
			isInstantiate = true;
		}
		
		return comp;
	}
	
	void InitMassEffObjs() {
		GameObject go = Effect.FindOriginalAni();
		
		for(int i = 0; i < effInitCnt; i++) {
			GameObject comp = Instantiate(go) as GameObject;
			comp.transform.parent = transform;
			comp.SetActive(false);
			effObjList.Add(comp);
		}
	}
	
	public void DestroyEffObj(GameObject effObj) {
		effObjList.Add(effObj);
		effObj.transform.parent = transform;
		effObj.SetActive(false);
		
		// With the cap of 40, appending a 41st entry destroys the front entry, the one returned
		// longest ago, which leaves 40.
		if(effObjList.Count > effObjCnt) {
			Destroy(effObjList[0]);
			effObjList[0] = null;
			effObjList.RemoveAt(0);
		}
	}
	
	public GameObject GetStageObj() {
		GameObject curObj;
		
		// Same queue rule as effects: the object returned longest ago is reused first.
		if(stageObjList != null && stageObjList.Count > 0) {
			curObj = stageObjList[0];
			curObj.SetActive(true);
			stageObjList.RemoveAt(0);
		} else {
			curObj = Instantiate(GlobalObjects.ORG_StageObject) as GameObject;
		}
		
		return curObj;
	}
	
	void InitMassStageObjs() {
		for(int i = 0; i < stageObjInitCnt; i++) {
			GameObject curObj = Instantiate(GlobalObjects.ORG_StageObject) as GameObject;
			
			curObj.transform.parent = transform;
			curObj.SetActive(false);
			
			stageObjList.Add(curObj);
		}
	}
	
	public void DestroyStageObj(StageObject obj) {
		// The type is reset here, so a stage object later taken from the pool carries NOTDESTROY
		// rather than the type it had when it was returned.
		obj.objType = StageObjectType.NOTDESTROY;
		DestroyStageObj(obj.gameObject);
	}
	
	public void DestroyStageObj(GameObject stageObj) {
		stageObjList.Add(stageObj);

		stageObj.transform.parent = transform;
		// GetStageObj only calls SetActive, so a reused stage object comes back with this collider
		// still disabled.
		stageObj.collider.enabled = false;
		stageObj.gameObject.SetActive(false);
		
		PlayCharacterFSM play = GlobalObjects.GameMain.playFSM;
		// The returned object is removed from the player's centerG targets; the null checks cover
		// the case where there is no play FSM or no centerG.
		if(play != null && play.centerG != null) {
			play.centerG.RemoveTarget(stageObj);	
		}
		
		if(stageObjList.Count > stageObjCnt) {
			Destroy(stageObjList[0]);
			stageObjList[0] = null;
			stageObjList.RemoveAt(0);
		}
	}
	
	public GameObject GetTrapObj(StageObjectType objType) {
		GameObject curObj;
		
		if(trapObjList != null && trapObjList.Count > 0) {
			curObj = trapObjList[0];
			curObj.SetActive(true);
			trapObjList.RemoveAt(0);
		} else {
			curObj = Instantiate(GlobalObjects.ORG_TrapObject) as GameObject;
		}
		
		// Renderer, collider and animator are switched on for every trap handed out, because
		// DestroyTrapObj turns the renderer and collider off.
		curObj.renderer.enabled = true;
		curObj.collider.enabled = true;
		
		curObj.GetComponent<tk2dSpriteAnimator>().enabled = true;
		
		// For types that GamePlay.isTrap accepts, the TrapTrigger component is stripped from the
		// object.
		if(GamePlay.isTrap(objType)) {
			RemoveComp(curObj);
		}
		
		return curObj;
	}
	
	public void InitMassTrapObjs() {
		for(int i = 0; i < trapInitCnt; i++) {
			GameObject curObj = Instantiate(GlobalObjects.ORG_TrapObject) as GameObject;
			
			curObj.transform.parent = transform;
			curObj.SetActive(false);
			
			trapObjList.Add(curObj);
		}
	}
	
	public void DestroyTrapObj(GameObject trapObj) {
		// Collider and renderer are disabled, and the object is moved to the pool's origin before
		// it is queued.
		trapObj.collider.enabled = false;
		trapObj.renderer.enabled = false;
		trapObj.transform.parent = transform;
		trapObj.transform.localPosition = Vector3.zero;
        
		trapObjList.Add(trapObj);
		
		if(trapObjList.Count > 0) {
			Destroy(trapObjList[0]);
			trapObjList[0] = null;
			trapObjList.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Destroy removes the component at the end of the current frame, not immediately.
	/// </summary>
	private void RemoveComp(GameObject go) {
		TrapTrigger trigger = go.GetComponent<TrapTrigger>();
		if(trigger != null) {
			Destroy(trigger);
		}
	}
	
	public GameObject GetStageGround() {
		GameObject newGround;
		
		if(groundList != null && groundList.Count > 0) {
			// Skips entries that were destroyed elsewhere; if every entry was null, a new tile is
			// made instead.
			while(groundList.Count > 0 && groundList[0] == null) {
				groundList.RemoveAt(0);
			}
			if(groundList.Count == 0) {
				return GetStageGround();
			}
			
			newGround = groundList[0];
			groundList.RemoveAt(0);
			
			if(newGround != null && !newGround.activeSelf) {
				newGround.SetActive(true);
			}
		} else {
			// A new tile is built from scratch rather than from a template: a GameObject named
			// Ground on layer 8, with Ground and tk2dSprite components.
			newGround = new GameObject(GlobalObjects.ObjectNames.Ground);
			newGround.layer = 8;
			newGround.AddComponent<Ground>();
			newGround.AddComponent<tk2dSprite>();
		}
				

		return newGround;
	}
	
	public void DestroyGround(GameObject ground) {
		ground.gameObject.SetActive(false);
		groundList.Add(ground);
		
		// At most 13 tiles are kept. Unlike stage objects, returned tiles are not reparented under
		// the pool.
		if(groundList.Count > groundCnt) {
			Destroy(groundList[0]);
			groundList[0] = null;
			groundList.RemoveAt(0);
		}
	}
	
	/// <summary>
	/// Only the stage and trap lists are emptied; the effect and ground pools are left as they are.
	/// UnloadUnusedAssets and a forced GC then run, which can stall the frame.
	/// </summary>
	public void ClearAllObj() {
		for(int i = 0; i < stageObjList.Count; i++) {
			Destroy(stageObjList[i]);
			stageObjList[i] = null;
		}
		
		for(int i = 0; i < trapObjList.Count; i++) {
			Destroy(trapObjList[i]);
			trapObjList[i] = null;
		}
		
		stageObjList.Clear();
		trapObjList.Clear();
		
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
		
		Debug.LogWarning("GC CALLED");
	}
}
