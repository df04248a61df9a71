/*
 * Shows a boss health bar as a slider and swaps it with a separate group of UI objects called
 * others. Boss scripts fill the bar with ChangeSliderTo and change it with UpdateBlood, passing
 * negative values for damage. When a change would push the value below zero, UpdateBlood leaves
 * the bar as it is and calls OnBossKilled on whichever boss singleton exists. The static S points
 * at the live instance and is cleared in OnDestroy.
 */
using UnityEngine;

public class BloodUI : MonoBehaviour
{
    public static BloodUI S = null;

    [SerializeField]
    private UISlider bloodSlider;

    [SerializeField]
    private GameObject others;

    void Awake()
    {
        S = this;
    }

    // Use this for initialization
    void Start()
    {
        Hide();
        // If the current level has no entry in the LevelManager dictionary, the whole bar object
        // is destroyed, and OnDestroy then clears S.
        if (!LevelManager.S.dic.ContainsKey(GameApp.levelId))
        {
            Destroy(gameObject);
            return;
        }
        if (GameApp.gameMode == GameMode.LevelModel)
        {
            LevelModel levelmodel = LevelManager.S.dic[GameApp.levelId];
            others.SetActive(levelmodel.isbonustime == 1);
        }
    }

    void OnDestroy()
    {
        S = null;
    }

    public void ChangeSliderTo(float changeValue)
    {
        if (!bloodSlider.gameObject.active)
        {
            bloodSlider.gameObject.SetActive(true);
            others.gameObject.SetActive(false);
        }
        bloodSlider.sliderValue = changeValue;
    }

    public float UpdateBlood(float addValue)
    {
        if (!bloodSlider.gameObject.active)
        {
            bloodSlider.gameObject.SetActive(true);
        }
        float curValue = bloodSlider.sliderValue;
        curValue += addValue;
        // For example, a value of 0.1 plus -0.25 gives -0.15, so the slider stays at 0.1, the
        // bosses are notified and the method returns 0.
        if (curValue >= 0)
        {
            bloodSlider.sliderValue = curValue;
            return curValue;
        }
        
        if (BossAI.S != null)
            BossAI.S.OnBossKilled();
        if (StreetBossAI.S != null)
            StreetBossAI.S.OnBossKilled();
        return 0f;
    }

    public float GetPercent()
    {
        return bloodSlider.sliderValue;
    }

    public void Hide()
    {
        bloodSlider.gameObject.SetActive(false);
        others.gameObject.SetActive(true);
    }
}
