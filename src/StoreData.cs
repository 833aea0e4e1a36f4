/*
 * Holds one store's runtime state: level, staff level, milestone buffs, unlock cost and the
 * production timer. Init(storebase) must run first because it sets _storebase and GMUN_x.
 * StoreLevelListAdd then fills the milestones in ascending order, and Init() loads the saved state
 * and rebuilds the buffs. Update counts the timer down, and ProduceFinish pays
 * DataManager.PlayerMoney and either restarts or stops. Unlocking and upgrading spend that money,
 * rebuild buffs and notify listeners through the delegates. TimeJump advances the timer in bulk
 * for elapsed seconds.
 */
using CSVScriptList;
using System;
using System.Collections.Generic;
using UnityEngine;

public class StoreData
{
    private storebase _storebase;

    public delegate void Change();
    /// <summary>
    /// Raised after an unlock and after an upgrade.
    /// </summary>
    public Change change;
    /// <summary>
    /// 生產完成
    /// </summary>
    public delegate void Finish();
    /// <summary>
    /// Raised at the start of ProduceFinish, before the timer reset and the payout.
    /// </summary>
    public Finish finish;

    public delegate void Buff();
    public Buff buff;

    public delegate void StopProduce();
    /// <summary>
    /// Raised when a cycle ends with no staff to restart it, from ProduceFinish and TimeJump.
    /// </summary>
    public StopProduce stopProduce;

    public delegate void StoreUnlock();
    /// <summary>
    /// Raised first in UnlockStore, before money and level change.
    /// </summary>
    public StoreUnlock storeUnlock;

    //------------BUFF數值

    private int NowLevel;           //現在的等級
    private int NowPersonnelLevel;  //現在的員工等級
    private int NextBuffLevel;      //下一個增益所需等級
    private double ProduceAddBuff;   //等級增益
    private float UpgradeCostBuff;  //升級花費增益
    private float ProduceTimeBuff;  //生產時間增益
    /// <summary>
    /// Set by GetProduceTime_Max, which GetProduce reads to scale output.
    /// </summary>
    private bool ProduceExtremeSpeed;//極限時間增益，超過半秒時選擇性改變生產

    /// <summary>
    /// Staff level that personnalMul was computed for; -1 forces a recompute, and Init() resets it.
    /// </summary>
    private int basic_personnalLv = -1;
    private double personnalMul; //員工等級加成

    private List<store_level> StoreLevelList = new List<store_level>();
    private store_level storeLevel;
    /// <summary>
    /// The NextBuffLevel last seen, used to detect that a new milestone has been reached.
    /// </summary>
    private int basic_NextBuffLevel;


    #region BUFF
    public bool GetProduceExtremeSpeed()
    {
        return ProduceExtremeSpeed;
    }
    public void PersonnelUpgrade()
    {
        NowPersonnelLevel++;
        FirebaseManager._inst.SendEvent(FirebaseEventType.购买员工等级, GetID().ToString(), NowPersonnelLevel.ToString());
    }

    public double GetPersonnelMul()
    {
        if (basic_personnalLv != NowPersonnelLevel)
        {
            basic_personnalLv = NowPersonnelLevel;
            personnalMul = PersonnelData.PersonnelProduceMul(GetID(), NowPersonnelLevel);
        }
        return personnalMul;
    }

    /// <summary>
    /// Rebuilds the buffs from 1 by walking the milestone list in order until the first level not
    /// yet reached; that index becomes NextBuffLevel, or the list's count once all are reached.
    /// The list must be sorted by store_levelup ascending.
    /// </summary>
    public void SetBuff(bool init = false)
    {
        // UpgradeCostBuff is set to 1 here and nowhere else, so the multiplier in GetUpgradeCost
        // leaves costs unchanged.
        ProduceAddBuff = 1;
        UpgradeCostBuff = 1;
        ProduceTimeBuff = 1;

        NextBuffLevel = StoreLevelList.Count;

        for (int i = 0; i < StoreLevelList.Count; i++)
        {
            storeLevel = StoreLevelList[i];
            if (NowLevel < int.Parse(storeLevel.store_levelup))
            {
                NextBuffLevel = i;
                break;
            }
                

            switch (storeLevel.attribute_type)
            {
                case 1:
                    // Type 1 divides the cycle time and type 2 multiplies output; other types are
                    // ignored. For example, two type-1 milestones of 2 give a time buff of 0.25,
                    // which turns a storecd of 4 s into 1 s.
                    ProduceTimeBuff /= storeLevel.attribute_num;
                    break;
                case 2:
                    ProduceAddBuff = BigNumber.Mul(ProduceAddBuff,storeLevel.attribute_num);
                    break;
            }
        }

        if (!init)
        {
            if (basic_NextBuffLevel != NextBuffLevel)
            {

                basic_NextBuffLevel = NextBuffLevel;
                // Shows the milestone just reached, at index NextBuffLevel − 1. When all are
                // reached, NextBuffLevel equals Count and the last one is shown.
                UIStoreManager._inst.ShowMilestoneMessage(_storebase, StoreLevelList[NextBuffLevel - 1]);
            }
        }
        else
        {
            // On load the value is only synced, so no milestone message appears.
            basic_NextBuffLevel = NextBuffLevel;
        }

    }
    public int GetNowBuffNeedLevel()
    {
        // 0 means no milestone has been reached yet.
        if (NextBuffLevel == 0)
            return 0;

        return int.Parse( StoreLevelList[NextBuffLevel - 1].store_levelup);
    }
    public int GetNextBuffNeedLevel()
    {
        // Past the last milestone the last one stands as the next; this throws when the list is
        // empty.
        return int.Parse(GetNextStoreBuff().store_levelup);
    }

    public List<store_level> GetStoreBuffList()
    {
        return StoreLevelList;
    }
    
    /// <summary>
    /// 對應店面是否開啟里程碑
    /// </summary>
    public bool OpenMilestone()
    {
        // This needs at least one milestone, and index 0 must be the lowest.
        if (NowLevel >= int.Parse(StoreLevelList[0].store_levelup))
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 獲取下個增益
    /// </summary>
    public store_level GetNextStoreBuff()
    {
        // Clamped; for example, with 5 milestones and all reached (NextBuffLevel 5), index 4 is
        // returned.
        return StoreLevelList[Math.Min(NextBuffLevel, StoreLevelList.Count - 1)];
    }
    public void StoreLevelListAdd(store_level _store_level)
    {
        StoreLevelList.Add(_store_level);
    }

    #endregion

    public void Init(storebase _Storebase)
    {
        this._storebase = _Storebase;
        // Dividing money by the base cost expresses it in base-cost units. For example, a base of
        // "10" with money 100 gives 10.
        GMUN_x = 1 / double.Parse(_storebase.storeupdatebase);
    }
    
    public void Init()
    {
        // This runs before loading so that UnlockCostByRV_Max is known for the −1 fallback below.
        SetUnlockCost(_storebase.unlocktype);
        basic_personnalLv = -1;
        NowLevel = SaveManager._inst.GetStoreLevel(_storebase.id);
        NowPersonnelLevel = SaveManager._inst.GetPersonnelLevel(_storebase.id);
        UnlockCostByRV_Mow = SaveManager._inst.GetStoreUnlockByRVLess(_storebase.id);
        if (UnlockCostByRV_Mow == -1)
            UnlockCostByRV_Mow = UnlockCostByRV_Max;
        SetBuff(true);
        float produceTimeLessMul = SaveManager._inst.GetProduceTimeLess(_storebase.id);
        // The saved value is the fraction done, so the remaining time is max × (1 − fraction).
        ProduceTimeLess = GetProduceTime_Max() * (1-SaveManager._inst.GetProduceTimeLess(_storebase.id));
        Working = true;
        // Update sets Working again whenever staff level is above 0.
        if (produceTimeLessMul == 0 && NowPersonnelLevel == 0)//装载时無人清洗&&停止生產
            Working = false;
    }

    #region UPGRADE

    private void SetUnlockCost(string str)
    {
        // The expected format is "1_<money>|2_<ads>"; for example, "1_500|2_3" gives 500 money and
        // 3 ads. With a single part, the ad maximum keeps its previous value.
        string[] strArray = str.Split('|');
        if (strArray.Length == 2)
        {
            UnlockCostByRV_Max = int.Parse(strArray[1].Replace("2_", string.Empty));
        }
          
        UnlockCostByMoney = double.Parse(strArray[0].Replace("1_", string.Empty));
    }


    /// <summary>
    /// 解鎖所需金額
    /// </summary>
    private double UnlockCostByMoney;

    /// <summary>
    /// 解鎖店面看廣告的次數
    /// </summary>
    private int UnlockCostByRV_Max;

    /// <summary>
    /// 當前解鎖所需次數
    /// </summary>
    private int UnlockCostByRV_Mow;

    /// <summary>
    /// 取得店面解鎖價格
    /// </summary>
    public double GetUnlockCost()
    {
        return UnlockCostByMoney;
    }

    public int GetUnlockCostByRV_Max()
    {
        return UnlockCostByRV_Max;
    }
    public int GetUnlockCostByRV_Now()
    {
        return UnlockCostByRV_Mow;
    }

    public void UnlockByRVFinish()
    {
        // Each finished ad counts down. At 0 or below the store unlocks without charging money,
        // and the count is saved either way.
        UnlockCostByRV_Mow--;
        if (UnlockCostByRV_Mow <= 0)
        {
            UnlockStore(true);
        }

        SaveManager._inst.SetStoreUnlockByRVLess(GetID(),UnlockCostByRV_Mow);
    }

    /// <summary>
    /// 解鎖店面
    /// </summary>
    /// <param name="rv">是否為看廣告解鎖</param>
    public void UnlockStore(bool rv = false)
    {
        if (storeUnlock != null)
            storeUnlock();

        if (!rv)
            DataManager._inst.PlayerMoney = BigNumber.Sub(DataManager._inst.PlayerMoney, GetUnlockCost());
        NowLevel++;
        if (change != null)//執行開啟對應迴面GameObject
            change();
        SetBuff();

        //飄入動畫
        if (GetID() == 5)
        {
            if (DataManager._inst.storeUnlockAndCreateFly != null)
            {
                DataManager._inst.storeUnlockAndCreateFly();
            }
        }
        SoundManager._inst.CreateSound(SoundType.商店升级);

        FirebaseManager._inst.SendEvent(FirebaseEventType.对应店面等级,GetID().ToString(),GetLevel().ToString());
    }
    #endregion

    public void Update(float time)
    {
        // Level-0 stores never run. A staffed store is set working on every call, so it never
        // stays stopped.
        if (GetLevel() > 0)
        {
            if (NowPersonnelLevel > 0)
                Working = true;

            if (Working)
            {
                // At most one finish happens per call. ProduceFinish resets to a full cycle, so
                // any overshoot beyond zero is dropped.
                ProduceTimeLess -= time;
                if(ProduceTimeLess <= 0)
                    ProduceFinish();
            }
        }
    }
    public int GetUpgradeNumber()
    {
        switch (DataManager._inst._DoubleGradeType)
        {
            case DoubleGradeType.DoubleGrade_1:
                return 1;
            case DoubleGradeType.DoubleGrade_10:
                return 10;
            case DoubleGradeType.DoubleGrade_100:
                return 100;
            case DoubleGradeType.DoubleGrade_Max:
                return GetMaxUpgradeNumber();
        }
        // An unlisted mode yields 0 levels.
        return 0;
    }

    /// <summary>
    /// max and the GMUN fields are shared state. GetMaxUpgradeNumber leaves the cost of the
    /// affordable levels, in base-cost units, in GMUN_y for GetUpgradeCost.
    /// </summary>
    private int max;

    private double GMUN_x;
    private double GMUN_y;
    private double GMUN_z;
    private double GMUN_a;

    /// <summary>
    /// Sums the series growth^(L−1), growth^L and so on while the total stays within money/base.
    /// For example, at level 1 with growth 2, base 10 and money 70 (z = 7), the sum goes 1, 3, 7,
    /// 15 and stops. max ends at 3, and GMUN_y becomes 15 − 8 = 7, a cost of 70.
    /// </summary>
    public int GetMaxUpgradeNumber()
    {
        max = 1;
        double sum = 0;
        GMUN_z = GMUN_x * DataManager._inst.PlayerMoney;
        if (NowLevel == 1)
        {
            GMUN_y = 1;
            sum = GMUN_y;
            GMUN_a = GMUN_y;
            while (sum <= GMUN_z)
            {
                max++;
                GMUN_y = GMUN_y * _storebase.storegrowth;
                sum += GMUN_y;
            }
        }
        else
        {
            // Beyond level 1 the series starts at growth^(NowLevel-1), as GetDoubleGradeCost does.
            GMUN_y = BigNumber.Pow((float)_storebase.storegrowth,(NowLevel - max));
            sum = GMUN_y;
            GMUN_a = GMUN_y;
            while (sum <= GMUN_z)
            {
                max++;
                GMUN_y = GMUN_y * _storebase.storegrowth;
                sum += GMUN_y;
            }
        }
        max = max - 1;
        GMUN_y = sum - GMUN_y;
        // When not even one level is affordable, the cost of one level is kept, and the method
        // still returns 1.
        if (max == 0)
        {
            GMUN_y = GMUN_a;
        }

        return Mathf.Max(1, max);
    }


    private double GDGC_x;
    private double GDGC_y;
    private double GDGC_z;

    /// <summary>
    /// Sums growth^(i−1) for each level bought, then multiplies by the base cost. For example, at
    /// level 3 buying 2 levels with growth 2 and base 10, the cost is (4 + 8) × 10 = 120, which
    /// matches the Max-mode series.
    /// </summary>
    public double GetDoubleGradeCost(int doubleLevel)
    {
        doubleLevel = NowLevel + doubleLevel;

        GDGC_y = 0;

        for (int i = this.NowLevel; i < doubleLevel; i++)
        {
            GDGC_x = BigNumber.Pow(_storebase.storegrowth, i - 1);
            GDGC_y += GDGC_x;
        }

        GDGC_y = GDGC_y * double.Parse(_storebase.storeupdatebase);

        return GDGC_y;
    }

    public double GetUpgradeCost()
    {
        GDGC_z = 0;

        switch (DataManager._inst._DoubleGradeType)
        {
            case DoubleGradeType.DoubleGrade_1:
                GDGC_z = GetDoubleGradeCost(1);
                break;
            case DoubleGradeType.DoubleGrade_10:
                GDGC_z = GetDoubleGradeCost(10);
                break;
            case DoubleGradeType.DoubleGrade_100:
                GDGC_z = GetDoubleGradeCost(100);
                break;
            case DoubleGradeType.DoubleGrade_Max:
                GetMaxUpgradeNumber();
                // This reads GMUN_y as set by the call above, so that call must come first.
                GDGC_z = GMUN_y * double.Parse(_storebase.storeupdatebase);
                break;
            default:
                return 0;
        }
        return BigNumber.Mul(UpgradeCostBuff , GDGC_z);
    }

    public void UpgradeStore()
    {
        // In Max mode the count and the cost are both computed from the same money, because the
        // subtraction happens after both.
        int upNum = GetUpgradeNumber();
        DataManager._inst.PlayerMoney = BigNumber.Sub(DataManager._inst.PlayerMoney, GetUpgradeCost());
        // Keeps progress as a fraction across the new cycle length. For example, 2 s left of 4 s
        // is 0.5; if the new maximum is 2 s, 1 s is left.
        float producePer = (float)ProduceTimeLess / GetProduceTime_Max();
        NowLevel += upNum;
        SetBuff();
        ProduceTimeLess = producePer * GetProduceTime_Max();

        SoundManager._inst.CreateSound(SoundType.商店升级);
        change();
        FirebaseManager._inst.SendEvent(FirebaseEventType.对应店面等级,this.GetID().ToString(),this.GetLevel().ToString());
    }

    public int GetID()
    {
        return _storebase.id;
    }
    public string GetName()
    {
        return _storebase.stroename;
    }
    public int GetLevel()
    {
        return NowLevel;
    }
    /// <summary>
    /// 基礎生產價格
    /// </summary>
    public double produce;
    public double GetProduce()
    {
        // Output is buff × base capacity × level; for example, capacity "5" at level 10 with buff
        // 2 gives 100.
        produce = BigNumber.Mul(ProduceAddBuff, BigNumber.Mul(double.Parse(_storebase.storebasecapacity), NowLevel));

        if (ProduceExtremeSpeed)
        {
            // The cycle is held at 0.5 s, so output is scaled up to keep the real rate. For
            // example, a buffed time of 0.25 s doubles the output.
            produce *= 0.5f / GetProduceTime_Base();
        }

        return produce;
    }
    private float produceTime_Max;
    /// <summary>
    /// 生產需要時間
    /// </summary>
    public float GetProduceTime_Max()
    {
        // This also sets ProduceExtremeSpeed; ProduceFinish calls this method just before
        // GetProduce, which reads that flag.
        produceTime_Max = float.Parse(_storebase.storecd) * ProduceTimeBuff;

        if (produceTime_Max >= 0.5f)
            ProduceExtremeSpeed = false;
        else
        {
            produceTime_Max = 0.5f;
            ProduceExtremeSpeed = true;
        }
        return produceTime_Max;
    }
    public float GetProduceTime_Base()
    {
        return float.Parse(_storebase.storecd) * ProduceTimeBuff;
    }
    /// <summary>
    /// 生產剩餘時間
    /// </summary>
    public double ProduceTimeLess;
    public double GetProduceTime_Less()
    {
        return ProduceTimeLess;
    }

    /// <summary>
    /// 生產流程比率
    /// </summary>
    public double ProduceTimeLine()
    {
        // Ranges from 0 at the start of a cycle to 1 when it is done.
        return 1 - (ProduceTimeLess / GetProduceTime_Max());
    }

    /// <summary>
    /// 生產完成
    /// </summary>
    public void ProduceFinish()
    {
        if (finish != null)
            finish();

        Working = false;
        ProduceTimeLess = GetProduceTime_Max();

        double pro = GetProduce();
        pro = BigNumber.Mul(pro,GetPersonnelMul());
        // The payout is base output × staff multiplier × DataManager's rewarded-video multiplier.
        pro = BigNumber.Mul(pro,DataManager._inst.GetRewardedVideoMulProduce());

        DataManager._inst.PlayerMoney = BigNumber.Add(DataManager._inst.PlayerMoney, pro);
        // Staff restart the cycle at once; without staff the store stops and listeners are told.
        if (AutoClickStart())
            ClickToStart();
        else
        {
            if (stopProduce != null)
                stopProduce();
        }
    }

  
    /// <summary>
    /// 檢查總金幣足夠解鎖
    /// </summary>
    public bool CanUnlock()
    {
        if (BigNumber.Sub(DataManager._inst.PlayerMoney, GetUnlockCost()) >= 0)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 檢查總金幣足夠升級
    /// </summary>
    public bool CanUpgrade()
    {
        if (BigNumber.Sub(DataManager._inst.PlayerMoney, GetUpgradeCost()) >= 0)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// 開啟自動運作 (有自動時，最後會切換成自動、手動合一)
    /// </summary>
    public bool AutoClickStart()
    {
        if (NowPersonnelLevel > 0)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// 正在生產
    /// </summary>
    private bool Working;
    public bool IsWorking()
    {
        return Working;
    }
    /// <summary>
    /// 點擊啟動
    /// </summary>
    public void ClickToStart()
    {

        Working = true;
    }

    //可以調整顯示店面生產狀態(但回歸遊戲時用此邏輯，而不是帶入update)
    private double time_jump_produce = 0;
    private int time_jump_prodeceNumber = 0;
    /// <summary>
    /// Returns the money earned over jump_seconds without adding it to PlayerMoney. With Wanting
    /// set it only computes and leaves the timer and Working unchanged. For example, with staff, 1
    /// s left, a 4 s cycle and 10 s jumped: 9 s remain, 1 + 2 = 3 cycles finish, 1 s carries over,
    /// and 3 s are left.
    /// </summary>
    public double TimeJump(double jump_seconds,bool Wanting = false)
    {
        if (NowLevel == 0)
            return 0;

        time_jump_produce = 0;
        time_jump_prodeceNumber = 0;
        if (ProduceTimeLess > jump_seconds)
        {
            // An idle shop without staff does not run, as in Update.
            if (!Wanting && (Working || NowPersonnelLevel > 0))
                ProduceTimeLess -= jump_seconds;
        }
        else
        {
            if (NowPersonnelLevel > 0)
            {
                jump_seconds -= ProduceTimeLess;//移除進度秒數
                time_jump_prodeceNumber = 1 + (int)(jump_seconds / GetProduceTime_Max());//計算生產完成次數(多生產一次)，余數作為下次進度
                jump_seconds -= (time_jump_prodeceNumber - 1) * GetProduceTime_Max();//移除已生產次數(保留進度中的秒數)
                if (!Wanting)
                    ProduceTimeLess = GetProduceTime_Max() - jump_seconds;//進度秒數=最大時間-剩餘秒數
                // Only GetProduce is used here, without the staff and rewarded-video multipliers
                // that ProduceFinish applies.
                time_jump_produce = time_jump_prodeceNumber * GetProduce();
            }
            else if (Working)
            {
                // A store working without staff finishes at most one cycle and then stops.
                time_jump_prodeceNumber = 1;
                if (!Wanting)
                {
                    ProduceTimeLess = GetProduceTime_Max();
                    Working = false;
                    //現實時間連貫修改執行方塊
                    if (stopProduce != null)
                        stopProduce();
                }
                time_jump_produce = time_jump_prodeceNumber * GetProduce();
            }
            else
            {
                time_jump_prodeceNumber = 0;
                time_jump_produce = 0;
            }
        }
        return time_jump_produce;
    }
    public int GetNowPersonnelLevel()
    {
        return NowPersonnelLevel;
    }

}
