/*
 * Runs the pet draw window, where each of the two gold draws and two diamond draws charges the
 * player, shakes an egg, rolls weighted pet ids and passes them to the reward panel. Init sums the
 * rarity weights into goldValueCnt and diaValueCnt, and GetGoldPet and GetDiaPet roll against
 * those totals. GetLotteryRst rerolls full pets the player already owns, saves the ids and
 * refreshes the ten-draw hint label. The shared type field tells CulCost and GetLotteryRst which
 * draw is running, and isPlaying turns away a second draw while one is in progress.
 */
using System.Collections.Generic;
using UnityEngine;

public class UIPetLottery : GameWindow
{    
    [SerializeField]
    GameObject goldBtn1;
    [SerializeField]
    GameObject goldBtn10;
    [SerializeField]
    UILabel[] goldPriceLbls;
    [SerializeField]
    TweenRotation goldEgg;
    [SerializeField]
    GameObject diaBtn1;
    [SerializeField]
    GameObject diaBtn10;
    [SerializeField]
    UILabel[] diaPriceLbls;
    [SerializeField]
    TweenRotation diaEgg;
    [SerializeField]
    UILabel dia10Label;
    [SerializeField]
    GameObject closeObj;

    /// <summary>
    /// These are single-draw prices. A ten-draw is charged nine times the price, which is 45000
    /// gold or 225 diamonds, as CulCost and the third price label show.
    /// </summary>
    int goldPrice = 5000;
    int diaPrice = 25;

    /// <summary>
    /// These are the totals that GetGoldPet and GetDiaPet roll against. Gold covers C, B and A
    /// pets, and diamonds cover B, A and S pets. They are only ever added to, in Init.
    /// </summary>
    int goldValueCnt = 0;//叠加权值
    int diaValueCnt = 0;

    /// <summary>
    /// Set by a click handler just before its effect coroutine starts, then read by CulCost,
    /// GetLotteryRst and the reward panel.
    /// </summary>
    private PetLotteryType type = PetLotteryType.DIA1;

    /// <summary>
    /// Stays true from the charge until the reward panel is filled. A click while it is set starts
    /// a coroutine that exits at once.
    /// </summary>
    private bool isPlaying = false;

    protected override void Start()
    {
        base.Start();
        Init();

        UIEventListener.Get(goldBtn1).onClick += Gold1Click;
        UIEventListener.Get(goldBtn10).onClick += Gold10Click;
        // The diamond buttons differ from the gold ones only in the type they set.
        UIEventListener.Get(diaBtn1).onClick += delegate(GameObject go)
        {
            type = PetLotteryType.DIA1;
            StartCoroutine(PlayDiaEff());
        };
        UIEventListener.Get(diaBtn10).onClick += delegate(GameObject go)
        {
            type = PetLotteryType.DIA10;
            StartCoroutine(PlayDiaEff());
        };

        UIEventListener.Get(closeObj).onClick += delegate(GameObject go)
        {
            PanelManager.S.Remove(PanelID.PANEL_PET_LOTTERY);
        };
    }

    void Gold1Click(GameObject go)
    {
        type = PetLotteryType.GOLD1;
        StartCoroutine(PlayGoldEff());
    }
    void Gold10Click(GameObject go)
    {
        type = PetLotteryType.GOLD10;
        StartCoroutine(PlayGoldEff());
    }

    void CloseSelf()
    {
        PanelManager.S.Remove(PanelID.PANEL_PET_LOTTERY);
    }


    #region 抽宠物

    void Init()
    {
        isPlaying = false;

        goldEgg.enabled = false;
        diaEgg.enabled = false;

        // Label 1 shows the plain ten-times price and label 2 the price actually charged for ten
        // draws, for example 50000 and 45000 gold.
        goldPriceLbls[0].text = goldPrice.ToString();
        goldPriceLbls[1].text = (goldPrice * 10).ToString();
        goldPriceLbls[2].text = (goldPrice * 9) + "(十次)";

        diaPriceLbls[0].text = diaPrice.ToString();
        diaPriceLbls[1].text = (diaPrice * 10).ToString();
        diaPriceLbls[2].text = (diaPrice * 9) + "(十次)";

        RefreshDia10Label();

        {
            // Weights are added per rarity, and a rate outside C, B, A and S adds to neither
            // total. For example, C 50, B 30, A 15 and S 5 give goldValueCnt 95 and diaValueCnt
            // 50.
            foreach (var item in PetManager.S.dic)
            {
                if (item.Value.rate.Equals("C"))
                {
                    goldValueCnt += item.Value.weight;
                }
                else if (item.Value.rate.Equals("B"))
                {
                    goldValueCnt += item.Value.weight;
                    diaValueCnt += item.Value.weight;
                }
                else if (item.Value.rate.Equals("A"))
                {
                    goldValueCnt += item.Value.weight;
                    diaValueCnt += item.Value.weight;
                }
                else if (item.Value.rate.Equals("S"))
                {
                    diaValueCnt += item.Value.weight;
                }
            }
        }
        
    }

    System.Collections.IEnumerator PlayDiaEff()
    {
        if (isPlaying)
        {
            yield break;
        }
        // The type is captured before charging because a click during the waits below overwrites
        // the shared field, even though that click's coroutine exits on isPlaying. It is restored
        // after the waits so the reward matches what was paid.
        PetLotteryType paidType = type;
        // CulCost both checks and deducts. On false nothing has been spent and isPlaying stays
        // false, so the player can try again.
        if (!CulCost())
        {
            GameAlert.Show("钻石不足！");
            yield break;
        }
        isPlaying = true;
        // The rotation tween shakes the egg for 0.4 s. Zeroing the angles afterwards leaves the
        // egg upright for the next draw.
        diaEgg.enabled = true;
        yield return new WaitForSeconds(0.4f);
        diaEgg.enabled = false;
        diaEgg.transform.localEulerAngles = Vector3.zero;

        yield return new WaitForSeconds(0.1f);
        type = paidType;
        // GetLotteryRst runs only after the reward panel is loaded, and it also saves the pets and
        // refreshes the hint label.
        GameObject go = PanelManager.S.Load(PanelID.PANEL_PET_RWD, 17, false);
        go.GetComponent<UIPetRwd>().Refresh(type, this.GetLotteryRst());

        isPlaying = false;
    }

    /// <summary>
    /// Follows the same sequence as PlayDiaEff, using the gold egg and the gold shortage alert.
    /// </summary>
    System.Collections.IEnumerator PlayGoldEff()
    {
        if (isPlaying)
        {
            yield break;
        }
        PetLotteryType paidType = type;
        if (!CulCost())
        {
            GameAlert.Show("金币不足");
            yield break;
        }
        isPlaying = true;
        goldEgg.enabled = true;
        yield return new WaitForSeconds(0.4f);
        goldEgg.enabled = false;
        goldEgg.transform.localEulerAngles = Vector3.zero;

        yield return new WaitForSeconds(0.1f);
        type = paidType;
        GameObject go = PanelManager.S.Load(PanelID.PANEL_PET_RWD, 17, false);
        go.GetComponent<UIPetRwd>().Refresh(type, this.GetLotteryRst());

        isPlaying = false;
    }

    /// <summary>
    /// Deducts only when the balance covers the current type's cost. Any type other than the first
    /// three is charged as a diamond ten-draw. Example: with 40000 coins, GOLD10 needs 5000 × 9 =
    /// 45000, so it returns false and coins are untouched.
    /// </summary>
    bool CulCost()
    {
        UserData data = UserData.Instance;
        if (type == PetLotteryType.GOLD1)
        {
            if (data.baseData.coinNum < goldPrice)
            {
                return false;
            }
            data.baseData.coinNum -= goldPrice;
        }
        else if (type == PetLotteryType.GOLD10)
        {
            if (data.baseData.coinNum < goldPrice * 9)
            {
                return false;
            }
            data.baseData.coinNum -= goldPrice * 9;
        }
        else if (type == PetLotteryType.DIA1)
        {
            if (data.baseData.sumDiamondNum < diaPrice)
            {
                return false;
            }
            data.baseData.sumDiamondNum -= diaPrice;
        }
        else
        {
            if (data.baseData.sumDiamondNum < diaPrice * 9)
            {
                return false;
            }
            data.baseData.sumDiamondNum -= diaPrice * 9;
        }
        data.RefreshBase();
        return true;
    }

    /// <summary>
    /// Builds the ids for the current type. A drawn full pet (collect 0) that is already owned, or
    /// already in this ten-draw, is redrawn. Entries with nonzero collect are kept as drawn, even
    /// when repeated.
    /// </summary>
    int[] GetLotteryRst()
    {
        List<int> rstList = new List<int>();

        if (type == PetLotteryType.DIA1)
        {
            int failCnt = 0;
            int lotteryId = GetDiaPet();
            while (PetManager.S.dic[lotteryId].collect == 0 && UserData.Instance.petItems.ContainsKey(lotteryId))
            {
                failCnt++;
                // Example: the first draw is owned (miss 1), the redraw is owned (miss 2), and the
                // next redraw is owned (miss 3), so that last entry's collectid replaces it. This
                // gives at most three draws per slot.
                if (failCnt >= 3)
                {
                    lotteryId = PetManager.S.dic[lotteryId].collectid;
                    break;
                }
                lotteryId = GetDiaPet();
            }
            rstList.Add(lotteryId);
        }
        else if (type == PetLotteryType.DIA10)
        {
            for (int i = 0; i < 10; i++)
            {
                int lotteryId = GetDiaPet();
                int failCnt = 0;
                while (PetManager.S.dic[lotteryId].collect == 0 && (rstList.Contains(lotteryId) || UserData.Instance.petItems.ContainsKey(lotteryId)))
                {
                    failCnt++;
                    if (failCnt >= 3)
                    {
                        lotteryId = PetManager.S.dic[lotteryId].collectid;
                        break;
                    }
                    lotteryId = GetDiaPet();
                }
                rstList.Add(lotteryId);
            }

            // Only the diamond ten-draw gets the A-or-S top-up; the gold ten-draw has none.
            rstList = this.CheckLotteryS(rstList);
        }
        else if (type == PetLotteryType.GOLD1)
        {
            int failCnt = 0;
            int lotteryId = GetGoldPet();
            while (PetManager.S.dic[lotteryId].collect == 0 && UserData.Instance.petItems.ContainsKey(lotteryId))
            {
                failCnt++;
                if (failCnt >= 3)
                {
                    lotteryId = PetManager.S.dic[lotteryId].collectid;
                    break;
                }
                lotteryId = GetGoldPet();
            }
            rstList.Add(lotteryId);
        }
        else if (type == PetLotteryType.GOLD10)
        {
            for (int i = 0; i < 10; i++)
            {
                int lotteryId = GetGoldPet();
                int failCnt = 0;
                while (PetManager.S.dic[lotteryId].collect == 0 && (rstList.Contains(lotteryId) || UserData.Instance.petItems.ContainsKey(lotteryId)))
                {

                    failCnt++;
                    if (failCnt >= 3)
                    {
                        lotteryId = PetManager.S.dic[lotteryId].collectid;
                        break;
                    }
                    lotteryId = GetGoldPet();
                }
                rstList.Add(lotteryId);
            }
        }

        // Saving happens here, so every caller records the drawn pets, and the label is
        // re-evaluated after the save.
        GlobalFunctions.SavePetsData(rstList.ToArray());
        this.RefreshDia10Label();

        return rstList.ToArray();
    }

    /// <summary>
    /// Leaves the list unchanged if it already holds an S or A full pet. Otherwise it overwrites
    /// one random slot with a weighted pick from the S and A full pets the player does not own.
    /// </summary>
    List<int> CheckLotteryS(List<int> list)
    {
        bool bl = false;
        for (int i = 0; i < list.Count; i++)
        {
            PetModel model = PetManager.S.dic[list[i]];
            if (model.rate.Equals("S") || model.rate.Equals("A"))
            {
                if (model.collect <= 0)
                {
                    bl = true;
                    break;
                }
            }
        }
        if (!bl)
        {
            int index = UnityEngine.Random.Range(0, list.Count);
            int id = this.GetAorS();
            // GetAorS returns 0 when no unowned S or A full pet is left. The loop below then
            // assigns on every S or A entry with collect above zero, so the last one in dictionary
            // order wins, and the slot keeps its drawn id if there are none.
            if (id == 0)
            {
                foreach (var item in PetManager.S.dic)
                {
                    if (item.Value.rate.Equals("S") || item.Value.rate.Equals("A"))
                    {
                        if (item.Value.collect > 0)
                        {
                            list[index] = item.Key;
                        }
                    }
                }
            }
            else
            {
                list[index] = id;
            }
        }
        return list;
    }

    /// <summary>
    /// Shows the guarantee text while any S or A full pet is unowned, and the B-to-S text once all
    /// are owned, matching the two outcomes of CheckLotteryS.
    /// </summary>
    private void RefreshDia10Label()
    {
        bool isAllCollect = true;
        foreach (var item in PetManager.S.dic)
        {
            if (item.Value.rate.Equals("S") || item.Value.rate.Equals("A"))
            {
                if (item.Value.collect <= 0)
                {
                    if (!UserData.Instance.petItems.ContainsKey(item.Key))
                    {
                        isAllCollect = false;
                        break;
                    }
                }
            }
        }

        dia10Label.text = isAllCollect ? "随机获得B级~S级宠物一个" : "十连抽必定获得A级以上宠物一个";
    }

    /// <summary>
    /// Grants the first C pet with type 1 found, or the fixed id 21 if none is found. It does this
    /// without charging or rerolling, saves the id and plays the gold egg effect.
    /// </summary>
    void LotteryTypeC()
    {
        int id = 21;
        foreach (var item in PetManager.S.dic)
        {
            if (item.Value.rate.Equals("C"))
            {
                if (item.Value.type == 1)
                {
                    id = item.Key;
                    break;
                }
            }
        }
        this.type = PetLotteryType.GOLD1;
        GlobalFunctions.SavePetsData(new int[] { id });
        StartCoroutine(PlayTutorEff(id));
    }

    /// <summary>
    /// Uses the same egg timing as PlayGoldEff, but has no cost check and shows the given id
    /// instead of drawing one.
    /// </summary>
    System.Collections.IEnumerator PlayTutorEff(int id)
    {
        if (isPlaying)
        {
            yield break;
        }
        isPlaying = true;
        goldEgg.enabled = true;
        yield return new WaitForSeconds(0.4f);
        goldEgg.enabled = false;
        goldEgg.transform.localEulerAngles = Vector3.zero;

        yield return new WaitForSeconds(0.1f);
        GameObject go = PanelManager.S.Load(PanelID.PANEL_PET_RWD, 17, false);
        go.GetComponent<UIPetRwd>().Refresh(type, new int[] { id });

        isPlaying = false;
    }

    /// <summary>
    /// Rolls a value in [0, goldValueCnt) and returns the first C, A or B entry whose running
    /// weight exceeds it. Example: with C 10 then B 20 and a roll of 15, the running weight 10 is
    /// not above 15 but 30 is, so the B entry wins. Returns 0 if no entry is reached.
    /// </summary>
    int GetGoldPet()
    {
        int resultValue = UnityEngine.Random.Range(0, goldValueCnt);
        int id = 0;
        int tmp = 0;
        foreach (var item in PetManager.S.dic)
        {
            if (item.Value.rate.Equals("C") || item.Value.rate.Equals("A") || item.Value.rate.Equals("B"))
            {
                tmp += item.Value.weight;
                if (tmp > resultValue)
                {
                    id = item.Key;
                    break;
                }
            }
        }
        return id;
    }

    /// <summary>
    /// Uses the same running-weight roll as GetGoldPet, over B, A and S entries against
    /// diaValueCnt.
    /// </summary>
    int GetDiaPet()
    {
        int resultValue = UnityEngine.Random.Range(0, diaValueCnt);
        int id = 0;
        int tmp = 0;
        foreach (var item in PetManager.S.dic)
        {
            if (item.Value.rate.Equals("S") || item.Value.rate.Equals("A") || item.Value.rate.Equals("B"))
            {
                tmp += item.Value.weight;
                if (tmp > resultValue)
                {
                    id = item.Key;
                    break;
                }
            }
        }
        return id;
    }

    /// <summary>
    /// Totals the weights of S and A full pets the player does not own, then rolls against that
    /// total the same way. With no such pets the total and the roll are both 0, nothing exceeds it,
    /// and 0 is returned.
    /// </summary>
    int GetAorS()
    {
        int valueCnt = 0;

        UserData data = UserData.Instance;
        foreach (var item in PetManager.S.dic)
        {
            if (item.Value.rate.Equals("S") || item.Value.rate.Equals("A"))
            {
                if (item.Value.collect <= 0)
                {
                    if (!data.petItems.ContainsKey(item.Key))
                    {
                        valueCnt += item.Value.weight;
                    }
                }
            }
        }
        int resultValue = UnityEngine.Random.Range(0, valueCnt);
        int id = 0;
        int tmp = 0;
        foreach (var item in PetManager.S.dic)
        {
            if (item.Value.rate.Equals("S") || item.Value.rate.Equals("A"))
            {
                if (item.Value.collect <= 0)
                {
                    if (!UserData.Instance.petItems.ContainsKey(item.Key))
                    {
                        tmp += item.Value.weight;
                        if (tmp > resultValue)
                        {
                            id = item.Key;
                            break;
                        }
                    }
                }
            }
        }
        return id;
    }


    #endregion

}
