/*
 * Persists game state in PlayerPrefs under string keys, many of them suffixed with a store or item
 * id. Getters read one key each with a default. SaveData snapshots DataManager's money, upgrade
 * mode, per-store level, progress and staff level, the rewarded-video timer and the current time.
 * Update saves every 10 s of scaled time, and losing focus, pausing or quitting forces an
 * immediate save. ClearSaveData sets a flag that turns every later SaveData into DeleteAll.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    public static SaveManager _inst;

    private void Awake()
    {
        _inst = this;
    }
    #region Get/Set
    /// <summary>
    /// 獲取玩家總金額
    /// </summary>
    public double GetPlayerMoney()
    {
        return double.Parse(PlayerPrefs.GetString("PlayerMoney", "0"), CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// 獲取商店升级按钮類型
    /// </summary>
    public DoubleGradeType GetyDoubleGradeType()
    {
        return (DoubleGradeType)PlayerPrefs.GetInt("DoubleGradeType", 0);
    }
    /// <summary>
    /// 獲取商店等級
    /// </summary>
    public int GetStoreLevel(int storeId)
    {
        // Store 1 defaults to level 1 and every other store to level 0, the level StoreData treats
        // as not running.
        return PlayerPrefs.GetInt("StoreLevel" + storeId, storeId == 1 ? 1 : 0);
    }
    public int GetPersonnelLevel(int storeId)
    {
        return PlayerPrefs.GetInt("PersonnelLevel" + storeId, 0);
    }
    public float GetProduceTimeLess(int storeId)
    {
        return PlayerPrefs.GetFloat("StoreProduceTimeLess" + storeId, 0);
    }

    public int GetStoreUnlockByRVLess(int storeId)
    {
        // -1 means no count has been saved; StoreData.Init replaces it with the full number of
        // ads.
        return PlayerPrefs.GetInt("StoreUnlockByRVLess" + storeId, -1);
    }

    public void SetStoreUnlockByRVLess(int storeId, int less)
    {
        PlayerPrefs.SetInt("StoreUnlockByRVLess" + storeId, less);
    }

    public void SetCoureseId(int id, int type = 0)
    {
        PlayerPrefs.SetInt("CoureseId" + type, id);
    }

    public int GetCoureseId(int type)
    {
        return PlayerPrefs.GetInt("CoureseId" + type, 1);
    }
    public bool Setting_Music
    {
        get { return PlayerPrefs.GetInt("Setting_Music", 1) == 1 ? true : false; }
        set
        {
            PlayerPrefs.SetInt("Setting_Music", value ? 1 : 0);
            // The same delegate fires for music and sound changes, so a listener must read both
            // settings.
            if (soundSetChange != null)
                soundSetChange();
        }
    }
    public bool Setting_Sound
    {
        get { return PlayerPrefs.GetInt("Setting_Sound", 1) == 1 ? true : false; }
        set
        {
            PlayerPrefs.SetInt("Setting_Sound", value ? 1 : 0);
            if (soundSetChange != null)
                soundSetChange();
        }
    }

    public int OnlineTime
    {
        get { return PlayerPrefs.GetInt("OnlineTime", 0); }
        set { PlayerPrefs.SetInt("OnlineTime", value); }
    }

    public delegate void SoundSetChange();
    public SoundSetChange soundSetChange;

    

    #endregion

    private bool Clearing = false;
    public void ClearSaveData()
    {
        // The flag is never reset. The quit-time saves that follow, and any periodic save if the
        // app keeps running, delete everything instead of writing.
        Clearing = true;
        SaveData();
        Application.Quit();
    }

    private float time = 0;
    private void Update()
    {
        // deltaTime is scaled, so periodic saves stop while timeScale is 0, for example during
        // FacebookManager's hidden state.
        time += Time.deltaTime;
        if (time >= 10)
        {
            time = 0;
            this.SaveData();
        }
    }
    /// <summary>
    /// Stays true from the start of a save until 5 s after its writes, and drops non-forced
    /// SaveData calls in that window.
    /// </summary>
    private bool saving;

    /// <summary>
    /// With now set (the app is pausing or quitting, and no later frame may come) the values are
    /// written at once, even while another save is in flight.
    /// </summary>
    public void SaveData(bool now = false)
    {
        if (Clearing)
        {
            PlayerPrefs.DeleteAll();
            return;
        }
        if (saving && !now)
            return;

        // StartCoroutine runs the coroutine up to its first yield. With now set, every write
        // therefore finishes before this call returns.
        StartCoroutine(IE_SaveData(now));
    }
    IEnumerator IE_SaveData(bool now)
    {
        saving = true;
        // Otherwise waits for the end of the frame so the values written reflect that frame's updates.
        if (!now)
            yield return new WaitForEndOfFrame();
        // Money is stored as a string because PlayerPrefs has no double setter, and a float would
        // lose precision on large amounts; it is written and read in the invariant culture.
        PlayerPrefs.SetString("PlayerMoney", DataManager._inst.PlayerMoney.ToString(CultureInfo.InvariantCulture));
        PlayerPrefs.SetInt("DoubleGradeType", (int)DataManager._inst._DoubleGradeType);
        foreach (var item in DataManager._inst.GetDic_StoreData())
        {
            PlayerPrefs.SetInt("StoreLevel" + item.Value.GetID(), item.Value.GetLevel());
            // The progress fraction from ProduceTimeLine is stored, not seconds. For example, 3 s
            // left of a 4 s cycle saves 0.25, and StoreData.Init restores 4 × (1 − 0.25) = 3 s.
            PlayerPrefs.SetFloat("StoreProduceTimeLess" + item.Value.GetID(), (float)item.Value.ProduceTimeLine());
            PlayerPrefs.SetInt("PersonnelLevel"+ item.Value.GetID(), item.Value.GetNowPersonnelLevel());
        }

        SetRVMulProduceLessTime(DataManager._inst.GetRewardedVideoMulProduceLessTime());

        // LoadTime reads this value back.
        _inst.SaveTime(MainManager._inst.GetDateTime());
        // This is scaled time, so the lockout lasts 5 game seconds.
        yield return new WaitForSeconds(5.0f);
        saving = false;
    }
    /// <summary>
    /// The float id is turned into text for the key; for example, id 3 gives ItemState_CDTime3.
    /// </summary>
    public void SaveItemState(float item_id,float cd_time,float effective_time)
    {
        PlayerPrefs.SetFloat("ItemState_CDTime"+item_id, cd_time);
        PlayerPrefs.SetFloat("ItemState_EffectiveTime" + item_id, effective_time);
    }
    public float GetItemState_CDTime(float item_id)
    {
        return PlayerPrefs.GetFloat("ItemState_CDTime" + item_id, 0);
    }
    public float GetItemState_EffectiveTime(float item_id)
    {
        return PlayerPrefs.GetFloat("ItemState_EffectiveTime" + item_id, 0);
    }

    public void SaveTime(System.DateTime dateTime)
    {
        PlayerPrefs.SetString("SaveTime",dateTime.ToString(CultureInfo.InvariantCulture));
    }

    public System.DateTime LoadTime()
    {
        // Before the first save, MainManager's current time is returned.
        if (string.IsNullOrEmpty(PlayerPrefs.GetString("SaveTime")))
        {
             return MainManager._inst.GetDateTime();

        }
        // Parses with the invariant culture that SaveTime wrote it in, whatever the device's locale.
        return System.DateTime.Parse(PlayerPrefs.GetString("SaveTime"), CultureInfo.InvariantCulture);
    }

    public float GetRVMulProduceLessTime()
    {
        return PlayerPrefs.GetFloat("RVMulProduceLessTime", 0);
    }
    public void SetRVMulProduceLessTime(float time)
    {
        PlayerPrefs.SetFloat("RVMulProduceLessTime", time);
    }
    private void OnApplicationFocus(bool isFocus)
    {
        if (isFocus)
        {
           
        }
        else
        {
            // A save is forced only when focus is lost; regaining focus does nothing.
            SaveData(true);
        }
    }

    private void OnApplicationQuit()
    {
        SaveData(true);
    }
    private void OnApplicationPause(bool isPause)
    {
        if (isPause)
        {
            SaveData(true);
        }
        else
        {
           
        }
    }
}
