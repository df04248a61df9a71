/*
 * Shows a short notice popup. Show loads the notice panel, sets the text, and sizes the background
 * to fit the message. The popup then slides up and fades out, and the panel is removed when the
 * fade ends. isPop is true from the first Show until the fade finishes.
 */
using UnityEngine;

public class GameAlert : MonoBehaviour {
	public static GameAlert instance = null;
	
	[SerializeField] public UILabel label;
	[SerializeField] public UISprite spr;
	private static bool isPop = false;
	
	void Awake () 
	{
		instance = this;

	}
	
	void OnDestroy () 
	{
		instance = null;
	}
	
	//==============================================================
	public static void Show(string message)
	{

		if(isPop)
		{
			if(instance!=null && instance.label!=null && instance.spr!=null)
			{
				instance.label.text = message;
				instance.spr.transform.localScale = new Vector3(100 + 32 * message.Length, 72, 1);
			}
		}else 
		{
			isPop = true;
		}
		PanelManager.S.Load(PanelID.POPUP_NOTICE,50,false);
		instance.AddEff();
		instance.GetComponent<UIPanel>().alpha = 1;
		instance.label.text = message;
		// The width grows with the message length; 10 characters give 100 + 30 × 10 = 400.
		instance.spr.transform.localScale = new Vector3(100 + 30 * message.Length, 72, 1);
		instance.FadeOut();
	}

	void FadeOut()
	{
		UITweener t = TweenAlpha.Begin(gameObject,0.4f,0);
		t.onFinished = delegate(UITweener uu) 
		{
			isPop = false;
			PanelManager.S.Remove(PanelID.POPUP_NOTICE);
		};
		// The fade waits 1.5 seconds, then runs over 0.4 seconds.
		t.delay = 1.5f;
	}

	void AddEff()
	{
		// It starts 50 units below center and eases up to center in 0.4 seconds, keeping z at
		// -500.
		transform.localPosition = new Vector3(0, -50, -500);
		UITweener t = TweenPosition.Begin(gameObject,0.4f,new Vector3(0, 0, -500));
		t.method = UITweener.Method.EaseOut;
	}
}
