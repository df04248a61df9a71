/*
 * Shows pet rewards. Refresh clones the off-screen template once per pet id into group and lays
 * the clones out. Both buttons close the panel, and share also posts a message through the SDK.
 */
using UnityEngine;

public class GamePetRwd : MonoBehaviour {

	[SerializeField] PetRwdItem tempItem; 

	[SerializeField] GameObject shareObj;
	[SerializeField] GameObject certainObj;
	[SerializeField] Transform group;

	// Use this for initialization
	void Start () {
		
		UIEventListener.Get( shareObj ).onClick += ( GameObject go ) => {
	
			string msg = "哇，我居然获得这么多宠物和碎片！";
			PanelManager.S.Remove(PanelID.GAME_PETRWD);

			SdkUtils.Instance.WeixinWebPageShare(msg);

		};

		UIEventListener.Get( certainObj ).onClick += ( GameObject go ) => {
			PanelManager.S.Remove(PanelID.GAME_PETRWD);
		};

		tempItem.transform.localPosition = new Vector3(-1000,0,0);
	}

	public void Refresh( int[] petids  )
	{
		PlayShakeEff ();
		// petids must hold at least one id, since the first is read before the loop.
		tempItem.Refresh(petids[0],1);
		PetModel md = PetManager.S.dic[petids[0]];

		int len = petids.Length;

		for (int i = 0; i < petids.Length; i++) {



			GameObject go = Instantiate(tempItem.gameObject) as GameObject;
			go.transform.parent = group;
			go.transform.localScale = Vector3.one * 0.7f;
			go.transform.localEulerAngles = Vector3.zero;

			int x;
			int y;

			if (len <= 5)
			{
				y = 0;
				Debug.Log("cnt: " + len);
				// Single row centered on 0. Two items sit at ±120. Other even counts alternate
				// right then left at ±75, ±225. Odd counts put the first at 0, then -150, 150,
				// -300, 300.
				if (len == 2)
				{
					x = i % 2 == 1 ? (i / 2) * -240 -120 : (i / 2) * 240 + 120;
				}
				else if (len % 2 == 0)
				{
					x = i % 2 == 1 ? (i / 2) * -150 -75 : (i / 2) * 150 + 75;
				}
				else
				{
					x = i % 2 == 1 ? ((i + 1) / 2) * -150 : ((i + 1) / 2) * 150;
				}
			}
			else
			{
				// Six or more items use five columns from x = -300 to 300 and rows 160 apart from
				// y = 100; i = 7 lands at (0, -60).
				var row = i / 5;
				var col = i % 5;

				x = -300 + 150 * col;
				y = 100 - 160 * row;
			}

			go.transform.localPosition = new Vector3(x,y,0);

			go.GetComponent<PetRwdItem>().Refresh(petids[i],1);
		}
	}
	

	void PlayShakeEff()
	{
		var originS = Vector3.one;
		transform.localScale = originS * 1.1f;
		var pos = TweenScale.Begin(gameObject, 0.2f, originS);
		pos.method = UITweener.Method.BounceIn;
	}
}
