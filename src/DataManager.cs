/*
 * Holds the player's money and per-store runtime data and advances them each frame. Init reads
 * saved values, loads the CSV tables, builds one StoreData per storebase row, attaches level rows
 * by store_id and hands employee, item and transpose rows to their static holders before
 * initialising any store. Update ticks stores and items every frame, runs a one-second countdown
 * for the ad-bought 3x multiplier and online time, and every half second credits production
 * buffered by AddProduce. Offline and fly rewards are paid straight into PlayerMoney, whose setter
 * notifies moneyChange.
 */
using CSVScriptList;
using DG.Tweening;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 数据管理器
/// </summary>
public class DataManager : MonoBehaviour
{
    public static DataManager _inst;

    public MoneyChange moneyChange;
    public TimeJumpGetCoin timeJumpGetCoin;
    public MulProduceLessTimeChange mulProduceLessTimeChange;
    public StoreUnlockAndCreateFly storeUnlockAndCreateFly;
    private int onlineTime;

    /// <summary>
    /// Stores keyed by storebase id. The fly reward may read ids 6 to 10 directly, so those must
    /// exist.
    /// </summary>
    private Dictionary<int, StoreData> Dic_StoreData = new Dictionary<int, StoreData>();
    private TimeSpan offlineTime;
    /// <summary>
    /// Store picked for an ad unlock, read back when the ad finishes.
    /// </summary>
    private int base_storeId;
    /// <summary>
    /// Total from the last TimeJump. It stays set until the next TimeJump, so GetOfflineProduce
    /// pays from the same base each time it is called.
    /// </summary>
    private double jump_produces;
    private double want_jump_produces;
    /// <summary>
    /// Seconds left of the 3x production multiplier, mirrored to SaveManager.
    /// </summary>
    private float RewardedVideoMulProduceLessTime;
    private float time;
    public int MoneyChangeNumber=0;
    private double playerMoney;
    private float moneyChangeTime;
    /// <summary>
    /// Production gathered by AddProduce and not yet added to PlayerMoney.
    /// </summary>
    private double later_money;
    private DoubleGradeType _doubleGradeType;

    private void Awake()
    {
        _inst = this;
    }
    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        //加载玩家存档
        PlayerMoney = SaveManager._inst.GetPlayerMoney();
        RewardedVideoMulProduceLessTime = SaveManager._inst.GetRVMulProduceLessTime();
        onlineTime = SaveManager._inst.OnlineTime;

        //加载数据
        CsvDataManager.Init();
        // 处理商店基础数据
        int storeDataLength = CsvDataManager.DIC_GetLength(Csv_List.storebase);
        foreach (KeyValuePair<string, object> keyValuePair in CsvDataManager.DIC_GetDic(Csv_List.storebase))
        {
            CSVScriptList.storebase _storebase = keyValuePair.Value as CSVScriptList.storebase;
            StoreData _storeData = new StoreData();
            _storeData.Init(_storebase);
            Dic_StoreData.Add(_storebase.id, _storeData);
        }
        //处理商店等级数据
        foreach (KeyValuePair<string, object> keyValuePair in CsvDataManager.DIC_GetDic(Csv_List.store_level))
        {
            CSVScriptList.store_level _store_level = keyValuePair.Value as CSVScriptList.store_level;
            // Level rows need their store from the loop above; a store_id with no storebase row
            // throws.
            Dic_StoreData[_store_level.store_id].StoreLevelListAdd(_store_level);
        }
        // 人员数据处理
        foreach (KeyValuePair<string, object> keyValuePair in CsvDataManager.DIC_GetDic(Csv_List.employee))
        {
            CSVScriptList.employee _employee = keyValuePair.Value as CSVScriptList.employee;
            // Employee rows are passed in table order, which PersonnelData uses as the level
            // index.
            PersonnelData.AddData(_employee);
        }
        //物品数据处理
        foreach (KeyValuePair<string, object> keyValuePair in CsvDataManager.DIC_GetDic(Csv_List.item))
        {
            CSVScriptList.item _item = keyValuePair.Value as CSVScriptList.item;
            ItemData.AddData(_item);
        }
        // 中转表数据加载
        foreach (KeyValuePair<string, object> keyValuePair in CsvDataManager.DIC_GetDic(Csv_List.transpose))
        {
            CSVScriptList.transpose _transpose = keyValuePair.Value as CSVScriptList.transpose;
            TransposeData.DataAdd(_transpose);
        }
        // Every table has been handed over before any store's Init runs.
        foreach (KeyValuePair<int, StoreData> keyValuePair in Dic_StoreData)
        {
            keyValuePair.Value.Init();
        }

        // Callbacks are attached only when an AdsManager exists. The ready and used events just
        // refresh money listeners.
        if (AdsManager.inst)
        {
            AdsManager.inst.rewardedVideoUsed += RVRefresh;
            AdsManager.inst.rewardedVideoReady += RVRefresh;
            AdsManager.inst.rewardedVideoFinish += RVFinish;
        }
    }
    /// <summary>
    /// 离线获取收益
    /// </summary>
    public void OfflineTime(DateTime saveTime, DateTime nowTime)
    {
        Debug.Log("nowTime:" + nowTime);
        Debug.Log("saveTime:" + saveTime);
        // A save time later than nowTime gives a negative gap. The panel below then stays closed
        // because offtime is not above 0.
        offlineTime = nowTime - saveTime;
        double offtime = offlineTime.TotalSeconds;
        ItemData.Offline((float)offtime);
        TimeJump(offtime);
        // Example: 7200 s of multiplier left and 3000 s offline leave 4200 s. Longer absences
        // clamp to 0.
        RewardedVideoMulProduceLessTime = Mathf.Max(0f, (float)(RewardedVideoMulProduceLessTime - offtime));
        SaveManager._inst.SetRVMulProduceLessTime(RewardedVideoMulProduceLessTime);

        //离线大于0并且收益大于0，则打开离线界面
        if (offtime > 0 && GetTimeJumpProduce() > 0)
        {
           UIManager._inst.CreateUIPrefab(UIPrefab.UIOfflineProducePanel);
        }
    }

    public TimeSpan GetOfflineTime()
    {
        return offlineTime;
    }
    /// <summary>
    /// 获取飞机收益
    /// </summary>
    public double GetFlyRewardNumber()
    {
        double flyRewardNumber = 0;
        double storeProduce = 0;
        double watiProduce = 0;
        // Stores are ordered by current output, highest first. The loop keeps the first as
        // storeProduce and the third as watiProduce, which stays 0 with fewer than three stores.
        Dictionary<int, StoreData> dic = Dic_StoreData.OrderByDescending(o => o.Value.GetProduce()).ToDictionary(p => p.Key, o => o.Value);
        int length = 0;
        foreach (KeyValuePair<int, StoreData> keyValuePair in dic)
        {
            length++;
            if (length == 1)
            {
                storeProduce = keyValuePair.Value.GetProduce();
            }
            else if (length == 3)
            {
                watiProduce = keyValuePair.Value.GetProduce();
            }
        }
        float randomMul = 0;
        // Once store 9 or 10 is open, the reward is the smaller of 5% of the top output and a
        // random 5–20% of the third. Example: top 1000, third 400 and a roll of 0.1 give min(50,
        // 40) = 40.
        if (Dic_StoreData[9].GetLevel() > 0 || Dic_StoreData[10].GetLevel() > 0)
        {
            randomMul = UnityEngine.Random.Range(0.05f, 0.2f);
            storeProduce = BigNumber.Mul(storeProduce, 0.05);
            watiProduce = BigNumber.Mul(randomMul, watiProduce);
            flyRewardNumber = watiProduce > storeProduce ? storeProduce : watiProduce;
        }
        else if (Dic_StoreData[6].GetLevel() > 0 || Dic_StoreData[7].GetLevel() > 0 || Dic_StoreData[8].GetLevel() > 0)
        {
            randomMul = UnityEngine.Random.Range(0.15f,0.3f);
            flyRewardNumber = BigNumber.Mul(randomMul, storeProduce);
        }
        else
        {
            randomMul = UnityEngine.Random.Range(0.15f, 0.3f);
            flyRewardNumber = BigNumber.Mul(randomMul, storeProduce);
        }
        return flyRewardNumber;
    }
    /// <summary>
    /// 获取飞机的收益
    /// </summary>
    /// <param name="mul"></param>
    public void GetFlyProduce(int mul)
    {
        // Each call rolls a new random reward. The result goes into PlayerMoney directly, not
        // through the half-second buffer.
        double produce = BigNumber.Mul(GetFlyRewardNumber(), mul);
        PlayerMoney += produce;
        UIMainMenu._inst.CoinNumber = produce;
        if (timeJumpGetCoin != null)
        {
            timeJumpGetCoin();
        }
    }

    public bool IsHaveShopOpen()
    {
        foreach (KeyValuePair<int, StoreData> keyValuePair in Dic_StoreData)
        {
            if (keyValuePair.Value.GetLevel() > 0)
            {
                return true;
            }
        }
        return false;
    }
    public Dictionary<int, StoreData> GetDic_StoreData()
    {
        return Dic_StoreData;
    }
    public StoreData Get_StoreData(int id)
    {
        return Dic_StoreData[id];
    }

    public int Get_StoreDataLength()
    {
        return Dic_StoreData.Count;
    }
    /// <summary>
    /// 观看广告解锁店面
    /// </summary>
    public void WatchVideoForUnlockStore(int storeId)
    {
        // The id is stored even when no ad is shown; RVFinish unlocks whichever store was stored
        // last.
        base_storeId = storeId;
        if (AdsManager.inst && AdsManager.inst.IsRewardedVideoAdReady())
        {
            AdsManager.inst.ShowRewardedVideoAd(AdsManager.RVSource.StoreUnlock);
        }
    }

    //回调函数
    public void RVFinish(AdsManager.RVSource source)
    {
        Debug.Log("看完：" + source);
        // Only StoreUnlock ads unlock a store, but every finished ad refreshes money listeners.
        if (source == AdsManager.RVSource.StoreUnlock)
        {
            Dic_StoreData[base_storeId].UnlockByRVFinish();
        }
        RVRefresh();
    }
    private void RVRefresh()
    {
        if (moneyChange != null)
        {
            moneyChange();
        }
    }

    /// <summary>
    /// 时间跳转
    /// </summary>
    public void TimeJump(double jump_second)
    {
        // Sums each store's TimeJump result. Offline entry and the F3 key both come through here.
        jump_produces = 0;
        foreach (KeyValuePair<int, StoreData> keyValuePair in Dic_StoreData)
        {
            jump_produces += keyValuePair.Value.TimeJump(jump_second);
        }
    }
    /// <summary>
    /// 再度跳转
    /// </summary>
    public double WantTimeJump(double jump_second)
    {
        // Same sum with the second argument true, kept in its own field so jump_produces is left
        // untouched.
        want_jump_produces = 0;
        foreach (KeyValuePair<int, StoreData> keyValuePair in Dic_StoreData)
        {
            want_jump_produces += keyValuePair.Value.TimeJump(jump_second,true);
        }
        return want_jump_produces;
    }
    /// <summary>
    /// 获取离线收益
    /// </summary>
    public double GetTimeJumpProduce()
    {
        return jump_produces;
    }
    /// <summary>
    /// 获取离线收益的倍数
    /// </summary>
    public void GetOfflineProduce(int mul)
    {
        // Pays mul times the last TimeJump total straight into PlayerMoney, skipping the
        // half-second buffer.
        double produce = jump_produces * mul;
        PlayerMoney += produce;
        UIMainMenu._inst.CoinNumber = produce;
        if (timeJumpGetCoin != null)
        {
            timeJumpGetCoin();
        }
    }

    public float GetRewardedVideoMulProduce()
    {
        return RewardedVideoMulProduceLessTime>0? 3 : 1;
    }
    /// <summary>
    /// 获取看广告离线收益的时间
    /// </summary>
    public float GetRewardedVideoMulProduceLessTime()
    {
        // Truncated to whole seconds, e.g. 59.7 gives 59.
        return (int)RewardedVideoMulProduceLessTime;
    }
    /// <summary>
    /// 看广告触发此方法，增加广告离线收益时间
    /// </summary>
    public void RewardedVideoForMulProduce()
    {
        // Adds three hours (10800 s) and caps at 24 hours (86400 s). Example: 80000 s left becomes
        // 90800, then 86400.
        RewardedVideoMulProduceLessTime += 3600 * 3;
        RewardedVideoMulProduceLessTime = Mathf.Min(3600 * 24, RewardedVideoMulProduceLessTime);
        SaveManager._inst.SetRVMulProduceLessTime(RewardedVideoMulProduceLessTime);
    }

    private void Update()
    {
        // F1, F2 and F3 run DoubleMoney, clear the save and jump one hour ahead.
        if (Input.GetKeyDown(KeyCode.F1))
        {
            DoubleMoney();
        }
        if (Input.GetKeyDown(KeyCode.F2))
        {
            SaveManager._inst.ClearSaveData();
        }
        if (Input.GetKeyDown(KeyCode.F3))
        {
            TimeJump(3600);
        }
        foreach (KeyValuePair<int, StoreData> keyValuePair in Dic_StoreData)
        {
            keyValuePair.Value.Update(Time.deltaTime);
        }
        ItemData.Update();
        time += Time.deltaTime;
        if (time >= 1)
        {
            // Resetting to 0 instead of subtracting 1 drops the fractional overshoot, so each tick
            // takes at least one second of frame time.
            time = 0;
            RewardedVideoMulProduceLessTime = Mathf.Max(0f, RewardedVideoMulProduceLessTime - 1);
            if (mulProduceLessTimeChange != null)
            {
                mulProduceLessTimeChange();
            }

            onlineTime++;
            // onlineTime resumes from the saved count, so the save and both analytics events fall
            // on every multiple of 30 total seconds.
            if (onlineTime%30==0)
            {
                SaveManager._inst.OnlineTime = onlineTime;
                FirebaseManager._inst.SendEvent(FirebaseEventType.用户在线时长, string.Empty,
                onlineTime.ToString());
                FirebaseManager._inst.SendEvent(FirebaseEventType.用户货币库存量, string.Empty,
                _inst.PlayerMoney.ToString());
            }
        }
        moneyChangeTime += Time.deltaTime;
        if (moneyChangeTime>=0.5f)
        {
            moneyChangeTime = 0;
            // Runs every half second even when nothing was buffered, so moneyChange listeners are
            // called twice a second.
            PlayerMoney = BigNumber.Add(PlayerMoney, later_money);
            later_money = 0;
        }
    }

    public double PlayerMoney
    {
        get { return playerMoney; }
        // Every assignment, including += and -= from other classes, notifies moneyChange.
        set
        {
            playerMoney = value;
            if (moneyChange != null)
            {
                moneyChange();
            }
        }
    }

    public void AddProduce(double _money)
    {
         // Buffers the amount; PlayerMoney sees it at the next half-second flush in Update.
         later_money = BigNumber.Add(later_money, _money);
    }

    /// <summary>
    /// 秘籍加钱
    /// </summary>
    public void DoubleMoney()
    {
        // Raises money to at least 100, then multiplies by 10000: 50 becomes 1,000,000 and 500
        // becomes 5,000,000.
        if (PlayerMoney <= 100)
        {
            PlayerMoney = 100;
        }
        PlayerMoney = BigNumber.Mul(PlayerMoney, 10000d);
    }

    public DoubleGradeType _DoubleGradeType
    {
        set { _doubleGradeType = value; }
        get { return _doubleGradeType; }
    }

    public delegate void MoneyChange();
    public delegate void MulProduceLessTimeChange();
    public delegate void StoreUnlockAndCreateFly();
    public delegate void TimeJumpGetCoin();
}
