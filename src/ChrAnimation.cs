/*
 * Plays tk2d sprite animation clips by name, and skips a replay when the requested clip is already
 * current or when it only switches between the two run clips. ChangeBuriburi borrows the sprite
 * library of the scene object "BuriBuriSan".
 */
using UnityEngine;

public class ChrAnimation : MonoBehaviour
{
	public struct Ani_ID
	{
		public const string START = "Start";

		public const string RUN = "Run";

		public const string RUN2 = "Run2";

		public const string RUN_BOOST = "Run_Boost";

		public const string JUMP_UP = "JumpUp";

		public const string JUMP_DOWN = "JumpDown";

		public const string JUMP_ROLL = "JumpRoll";

		public const string JUMP_ROLL2 = "JumpRoll2";

		public const string JUMP_SPACE = "JumpSpace";

		public const string JUMP_FLY = "Fly";

		public const string DAMAGED = "damage";

		public const string SWIM = "swim";

		public const string SWIM_UP = "swimup";

		public const string SWIM_DOWN = "swimdown";

		/// <summary>
		/// Matches only the exact ids "Run" and "Run2", so "Run_Boost" does not count as a run
		/// clip.
		/// </summary>
		public static bool isRunAni(string ani_id)
		{
			return ani_id.Equals("Run") || ani_id.Equals("Run2");
		}
	}

	public tk2dSpriteAnimator ani;

	public string current_ani = string.Empty;

	public void ChangeAni(string ani_id)
	{
		if (ani == null)
		{
			ani = GetComponent<tk2dSpriteAnimator>();
		}
		// The animator is looked up lazily on first use; if it is still missing, or the id equals
		// current_ani, nothing plays.
		if (!(ani != null) || current_ani.Equals(ani_id))
		{
			return;
		}
		bool flag = Ani_ID.isRunAni(ani_id);
		// Run and Run2 count as one clip: requesting Run2 while Run is current keeps Run playing,
		// and current_ani stays "Run".
		if (flag && Ani_ID.isRunAni(current_ani))
		{
			return;
		}
		ani.Play(ani_id);
		current_ani = ani_id;
	}

	public void ChangeBuriburi()
	{
		if (ani == null)
		{
			ani = GetComponent<tk2dSpriteAnimator>();
		}
		tk2dSpriteAnimator component = GameObject.Find("BuriBuriSan").GetComponent<tk2dSpriteAnimator>();
		// current_ani is not updated here, so a later ChangeAni call with the id it still holds
		// returns early.
		ani.Library = component.Library;
		ani.Play("buriburi");
	}
}
