/*
 * Shows one tutorial chat bubble. Refresh looks up the step's model and sets its text with a
 * typewriter effect. It shows the left or right face by align and places the label and pointer to
 * match. DestroyEff removes the effect.
 */
using UnityEngine;

public class TutorChatUI : MonoBehaviour {
	[SerializeField]
	private UISprite leftSpr;
	[SerializeField]
	private UISprite rightSpr;
	[SerializeField]
	private GameObject pointObj;
	[SerializeField]
	private UILabel label;
	private UitutorModel model;
	
	public void Refresh (int step) {
		model = UitutorManager.S.dic[step];
		label.text = model.desc;
		label.gameObject.AddComponent<TypewriterEffect>();
		// align 0 shows the left face and 1 the right; any other value hides both but still uses
		// the right-side layout.
		leftSpr.enabled = (model.align == 0);
		rightSpr.enabled = (model.align == 1);
		transform.localPosition = new Vector3(model.chatX, model.chatY, 0);
		if(model.align == 0){		//左
			leftSpr.spriteName = model.face;
			leftSpr.MakePixelPerfect();
			label.transform.localPosition = new Vector3(-200, 40, -1);
			pointObj.transform.localPosition = new Vector3(320, -64, -2);
		}
		else{
			rightSpr.spriteName = model.face;
			rightSpr.MakePixelPerfect();
			label.transform.localPosition = new Vector3(-320, 40, -1);
			pointObj.transform.localPosition = new Vector3(-300, -64, -2);
		}
	}

	public void DestroyEff(){
		TypewriterEffect te = label.gameObject.GetComponent<TypewriterEffect>();
		if(te != null){
			Destroy(te);
		}
	}
}
