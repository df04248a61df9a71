/*
 * Runs the pet's states as coroutines named after the PlayState values. FSM_Main starts the
 * coroutine that matches state and waits for it to finish, looping forever. Each state coroutine
 * waits a frame and exits at once when state_changed is set. Otherwise it runs its own logic until
 * state no longer matches. Renaming a PlayState value or one of these coroutines breaks the lookup
 * by name.
 */
using System.Collections;
using UnityEngine;

public partial class PetFSM
{
	private IEnumerator FSM_Main()
	{
		while (true)
		{
			GlobalFunctions.Log("[Play FSM] current state: " + state);
			if (state_changed)
			{
				// The flag is cleared before the next coroutine starts, so that coroutine does not
				// exit on the change that selected it.
				state_changed = false;
			}
			// The coroutine is found by name: PlayState.InAir starts InAir().
			yield return StartCoroutine(state.ToString());
		}
	}

	private IEnumerator Run()
	{
		do
		{
			yield return null;
			if (state_changed)
			{
				break;
			}
			ShowShadow(true);
			if (petType == PetType.FLY)
			{
				state = PlayState.InAir;
				break;
			}
			float x = cachedTransform.position.x;
			for (int j = 0; j < GlobalObjects.GameStage.petJumps.Count; j++)
			{
				// The jump window runs from 60 before to 40 after each jump x: a jump at 1000
				// triggers for 940 < x < 1040, with upward speed 900.
				float min_x2 = GlobalObjects.GameStage.petJumps[j] - 60f;
				float max_x2 = GlobalObjects.GameStage.petJumps[j] + 40f;
				if (x > min_x2 && x < max_x2)
				{
					Jump(900f);
					break;
				}
			}
			int i = 0;
			while (i < GlobalObjects.GameStage.bridges.Count)
			{
				if (GlobalObjects.GameStage.bridges[i] == null)
				{
					// i is not increased after a removal, so the element shifted into slot i is
					// checked next.
					GlobalObjects.GameStage.bridges.RemoveAt(i);
				}
				else
				{
					Collider collider = GlobalObjects.GameStage.bridges[i].collider;
					float min_x = collider.bounds.center.x - 60f;
					float max_x = collider.bounds.center.x + 40f;
					// The pet jumps only near bridges whose isVisible() returns false.
					if (x > min_x && x < max_x && !GlobalObjects.GameStage.bridges[i].isVisible())
					{
						Jump(900f);
						break;
					}
				}
				i++;
			}
		}
		while (state == PlayState.Run);
	}

	private IEnumerator InAir()
	{
		// A flying pet is kinematic and bobs in place; a running pet falls under gravity.
		SetUseGravity(PetType.RUN == petType);
		int centerY = 660;
		int moveY = -10;
		do
		{
			yield return null;
			if (state_changed)
			{
				break;
			}
			if (petType == PetType.FLY)
			{
				// The pet first drops 10 per frame, then bobs 1 per frame between 636 and 684.
				if (cachedTransform.position.y >= (float)(centerY + 24))
				{
					moveY = -1;
				}
				if (cachedTransform.position.y <= (float)(centerY - 24))
				{
					moveY = 1;
				}
				cachedTransform.Translate(0f, moveY, 0f);
			}
			else if (cachedTransform.position.y <= startJumpY)
			{
				state = PlayState.Run;
				break;
			}
		}
		while (state == PlayState.InAir);
	}

	private IEnumerator SaveChr()
	{
		// A running pet cannot carry the character, so it goes back to Run.
		if (petType == PetType.RUN)
		{
			state = PlayState.Run;
			yield break;
		}
		int endY = 610;
		int startY = 310;
		Vector3 pos = base.transform.position;
		PlayCharacterFSM chr = GlobalObjects.GameMain.playFSM;
		chr.SetUseGravity(false);
		BoxCollider coll = chr.GetComponent<BoxCollider>();
		Vector3 v = coll.size;
		// The collider size and interupt_jump are restored on both exit paths.
		coll.size = Vector3.zero;
		pos.y = startY;
		GamePlay.interupt_jump = true;
		base.transform.position = pos;
		do
		{
			yield return null;
			if (state_changed)
			{
				chr.transform.parent = null;
				chr.SetUseGravity();
				coll.size = v;
				GamePlay.interupt_jump = false;
				GamePlay.StartScroll();
				break;
			}
			if (petType == PetType.FLY)
			{
				GamePlay.StopScroll();
				chr.transform.localPosition = new Vector3(0f, -50f, 0f);
				pos = cachedTransform.position;
				if (pos.y < (float)endY)
				{
					// The pet rises 2 per frame from 310 to 610, about 150 frames, while scrolling
					// stays stopped and the character's local offset is held at (0, -50).
					cachedTransform.Translate(0f, 2f, 0f);
					continue;
				}
				// At the top, the pet drops the character back under physics at the camera's initX
				// and goes on flying.
				state = PlayState.InAir;
				GamePlay.StartScroll();
				chr.transform.localPosition = new Vector3(-200f, -50f, 0f);
				chr.transform.parent = null;
				chr.SetUseGravity();
				coll.size = v;
				pos = chr.transform.position;
				pos.x = GameCamera.S.initX;
				chr.transform.position = pos;
				GamePlay.interupt_jump = false;
				break;
			}
		}
		while (state == PlayState.SaveChr);
	}
}
