/*
 * Shows a warp point as a bobbing down-arrow 50 units above it and a spinning wormhole behind it.
 * When the player enters its trigger, it starts the player's warp.
 */
using UnityEngine;
using System.Runtime.CompilerServices;

public class Portal : MonoBehaviour 
{
	public bool to_water = false;
	private Effect arrow;
	public static bool jumpping = false;
	// Use this for initialization
	void Start () 
	{
		arrow = Effect.MakeAni();
		arrow.PlayEffect(transform.position, "arrow_down", false);
		arrow.transform.parent = transform;
		arrow.transform.localPosition = new Vector3(0, 50, -1);
		arrow.gameObject.AddComponent<TweenUpDown>().start_local_pos = new Vector3(0, 50, -1);

		Effect ef = Effect.MakeAni();
		ef.PlayEffect(transform.position, "wormhole_ani", false);
		ef.transform.parent = transform;
		ef.transform.localPosition = new Vector3(0, 0, 1);
		ef.gameObject.AddComponent<Rotator>().rotate_z = -4;
	}

	// Update is called once per frame
	void Update () 
	{
	
	}

	[MethodImpl(MethodImplOptions.Synchronized)]
	void OnTriggerEnter(Collider other) 
	{
		try
		{
			if(other.tag != null && other.CompareTag("Player"))
			{	
				// The player's body is made kinematic. Then the static jumpping flag, which all
				// portals share and which is not cleared here, is set before the state switches to
				// Warp.
				other.rigidbody.isKinematic = true;
				JumpStage();
			}
		}
		catch(System.Exception)
		{
		}
	}
	void JumpStage()
	{
		jumpping = true;
		GlobalObjects.GameMain.playFSM.state = PlayCharacterFSM.PlayState.Warp;
	}
}
