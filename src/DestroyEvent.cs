/*
 * Calls a named method on a chosen object when this component is destroyed, but not while the game
 * is paused or the application is not playing.
 */
using UnityEngine;

public class DestroyEvent : MonoBehaviour {

	private GameObject callbackObj;//当destroy时回调得对象
	private string	   callbackFunc;//对象方法名

	void OnDestroy () {
		
		if(!GameApp.isPaused() && Application.isPlaying)//Application.isPlaying为了防止运行停止时摧毁对象
		{
			// Nothing is sent until setCallback has given both an object and a method name.
			if(callbackObj!=null && callbackFunc!=null)
			{
				callbackObj.SendMessage(callbackFunc);
			}
		}
	}

	public void setCallback ( GameObject obj,string func)
	{
		callbackObj = obj;
		callbackFunc = func;
	}
}
