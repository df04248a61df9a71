/*
 * Shows one daily task row with its name, progress, point value and a go button. Refresh stores
 * the task type and target step, reads the point-scaled progress from the parent ActiveUI, and
 * divides it back into a completion count. The click handler either alerts that the task is done
 * or asks that ActiveUI to open the step.
 */
using UnityEngine;

public class ActiveItem : MonoBehaviour {

    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel perLabel;
    [SerializeField]
    private GameObject goBtn;
    [SerializeField]
    private UISprite btnSpr;

    [HideInInspector]
    public int currPrograss = 0;
    [HideInInspector]
    public int needProgress = int.MaxValue;
    
    private bool isFinish = false;

    private ActiveStep aStep = ActiveStep.NONE;
    private ActiveType aType = ActiveType.NONE;

    void Start()
    {
		UIEventListener.Get (goBtn).onClick += (GameObject go) => {
			if (isFinish)
			{
				GameAlert.Show ("已达今日最大次数");
			}
			else
			{
				ActiveUI main = NGUITools.FindInParents<ActiveUI>(gameObject);//结均 可以拿到父物体
				if (main != null)
				{
					main.GoUIStep(aStep);
				}
			}
		};
    }

    public void Refresh()
    {
        // Only a row that has already been given a type can re-run, and it reuses the stored step.
        if (aType != ActiveType.NONE)
        {
            Refresh(aType, aStep);
        }
    }

    public void Refresh(ActiveType _type, ActiveStep _step)
    {
        aType = _type;
        aStep = _step;
        ParseCurrGress();
        LivenessquestModel model = LivenessquestManager.S.dic[(int)aType];
        if (model != null)
        {
            nameLabel.text = model.name;
            if (model.maxnum != 0)
            {
                // ParseGress returns the count times point, capped at maxnum, so dividing by point
                // gives the count back: point 10, maxnum 3 and progress 20 show (2/3), and
                // isFinish stays false.
                nameLabel.text += "(" + currPrograss / model.point + "/" + model.maxnum + ")";
                isFinish = (currPrograss / model.point) >= model.maxnum;
                btnSpr.spriteName = isFinish ? "act_finish" : "act_qianwang";
            }
            else
            {
                nameLabel.text += "(" + currPrograss / model.point + "次)";
                btnSpr.spriteName = "act_qianwang";
                isFinish = false;
            }
            btnSpr.MakePixelPerfect();
            perLabel.text = "+" + model.point;
        }
        else
        {
            Debug.LogError("type is null, " + (int)_type);
        }
    }

    private void ParseCurrGress()
    {
        currPrograss = NGUITools.FindInParents<ActiveUI>(gameObject).ParseGress(aType);
    }
}
