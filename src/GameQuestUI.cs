/*
 * Shows a level's three quest descriptions, the stars already earned on it and its rewards, while
 * play is paused. Tapping the background removes the panel and resumes play. In the Main scene it
 * fills itself from GameApp.levelId on Start; elsewhere a caller must call Refresh.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameQuestUI : GameWindow
{
    [SerializeField]
    private UISprite backBg;
    [SerializeField]
    private UILabel[] questLabels;
    [SerializeField]
    private UISprite[] starSprs;
    [SerializeField]
    private UISprite[] rwdSpr;
    [SerializeField]
    private UILabel[] rwdLbl;
    [SerializeField]
    private UISprite[] signSpr;
    float ready_time;
    protected override void Start()
    {
        base.Start();

        UIEventListener.Get(backBg.gameObject).onClick += (GameObject go) => {
            OnFadeOut();
        };

        if(Application.loadedLevelName.Equals("Main"))
            Refresh();
    }

    void OnFadeOut()
    {
        PanelManager.S.Remove(PanelID.GAME_QUEST);
        GameApp.Resume();
        GamePlay.Play();
    }

    void Refresh()
    {
        Refresh(GameApp.levelId);
    }

    /// <summary>
    /// Stops scrolling and game time first so the level waits behind the panel, then fills labels,
    /// stars and rewards. The quest text comes from levelId, while stars and rewards read
    /// GameApp.levelId.
    /// </summary>
    public void Refresh(int levelId, bool _autoFade = true)
    {
        GamePlay.StopScroll();
        GameApp.StopTime();
        ready_time = Time.fixedTime;
        LevelModel lvl = LevelManager.S.dic[levelId];
        if (lvl != null)
        {
            questLabels[0].text = lvl.des1;
            questLabels[1].text = lvl.des2;
            questLabels[2].text = lvl.des3;
        }
        RefreshStar();
        RereshRwd();
    }

    void RefreshStar()
    {
        UserData userData = UserData.Instance;
        // A level with no saved record shows three empty stars.
        if (userData.levelItems.ContainsKey(GameApp.levelId))
        {
            LevelData level = userData.levelItems[GameApp.levelId];
            starSprs[0].spriteName = level.star1 == 1 ? "star" : "star2";
            starSprs[1].spriteName = level.star2 == 1 ? "star" : "star2";
            starSprs[2].spriteName = level.star3 == 1 ? "star" : "star2";
        }
        else
        {
            starSprs[0].spriteName = "star2";
            starSprs[1].spriteName = "star2";
            starSprs[2].spriteName = "star2";
        }

    }

    /// <summary>
    /// Collects every reward whose levelid matches the current level, in dictionary order, and
    /// fills slot i with the i-th one; each slot array must be at least as long as that list.
    /// </summary>
    void RereshRwd()
    {
        List<RewardModel> rewards = new List<RewardModel>();
        foreach (KeyValuePair<int, RewardModel> item in RewardManager.S.dic)
        {
            if (item.Value.levelid == GameApp.levelId)
            {
                rewards.Add(item.Value);
            }
        }
        for (int i = 0; i < rewards.Count; i++)
        {
            RewardModel reward = rewards[i];
            rwdLbl[i].text = "X" + reward.number;
            signSpr[i].enabled = false;
            // coins
            if (reward.item == 102)
            {
                rwdSpr[i].spriteName = "item_coin";
            }
            // energies
            else if (reward.item == 780)
            {
                rwdSpr[i].spriteName = "item_energy";
            }
            // diamonds
            else if (reward.item == 791)
            {
                rwdSpr[i].spriteName = "item_dia";
            }
            // pets
            else if (reward.item > 2000)
            {
                // Pet ids are reward ids minus 2000, so 2005 looks up pet 5; the sign shows when
                // that pet's collect count is above zero.
                signSpr[i].enabled = PetManager.S.dic[reward.item - 2000].collect > 0;
                rwdSpr[i].spriteName = "pet_" + PetManager.S.dic[reward.item - 2000].picture;
            }
            // items
            else if (ItemManager.S.dic.ContainsKey(reward.item))
            {
                ItemModel item = ItemManager.S.dic[reward.item];
                rwdSpr[i].spriteName = item.icon;
            }

            // An id that matches none of the cases keeps the previous sprite name but is still
            // resized.
            rwdSpr[i].MakePixelPerfect();
        }
    }
}
