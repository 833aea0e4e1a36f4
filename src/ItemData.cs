/*
 * Keeps one ItemState per item row, keyed by item_id, with remaining cooldown and effect seconds
 * restored from the save. UseItem starts an item's effect and cooldown. Update lowers both by one
 * per one-second tick, and Offline lowers them by the time away. Each of these saves every state
 * it changes, and Update and Offline then notify timeChange.
 */
using CSVScriptList;
using System.Collections.Generic;
using UnityEngine;

public class ItemState
{
    public item _item;
    public float LessCDTime;
    public float EffectiveTime;
}

public static class ItemData
{
    public static Dictionary<int, ItemState> Dic_ItemData = new Dictionary<int, ItemState>();
    public static TimeChange timeChange;
    private static float time;

    public static void AddData(item _item)
    {
        ItemState itemState = new ItemState();
        itemState._item = _item;
        // Saved values are truncated to whole seconds.
        itemState.LessCDTime = (int)SaveManager._inst.GetItemState_CDTime(_item.item_id);
        itemState.EffectiveTime = (int)SaveManager._inst.GetItemState_EffectiveTime(_item.item_id);
        // A repeated item_id makes Add throw.
        Dic_ItemData.Add(_item.item_id, itemState);
    }

    public static Dictionary<int, ItemState> GetDic_ItmeData()
    {
        return Dic_ItemData;
    }

    public static void UseItem(int itemId)
    {
        // effect_time is in hours and stacks on any remaining effect; for example, "2" with 600 s
        // left gives 7800 s. cd_time is read as seconds and replaces the cooldown.
        float effectiveTime = 3600 * float.Parse(Dic_ItemData[itemId]._item.effect_time) + Dic_ItemData[itemId].EffectiveTime;
        float cdTime = float.Parse(Dic_ItemData[itemId]._item.cd_time);
        Dic_ItemData[itemId].EffectiveTime = effectiveTime;
        Dic_ItemData[itemId].LessCDTime = cdTime;
        SaveManager._inst.SaveItemState(itemId, cdTime, effectiveTime);
    }


    public static void Update()
    {
        time += Time.deltaTime;
        if (time >= 1)
        {
            // Resetting to 0 drops the fractional overshoot, so states change at most once per
            // second of frame time.
            time = 0;
            foreach (KeyValuePair<int, ItemState> keyValuePair in Dic_ItemData)
            {
                // Values never go below 0 and are kept as whole seconds.
                keyValuePair.Value.LessCDTime = (int)Mathf.Max(0f, keyValuePair.Value.LessCDTime - 1);
                keyValuePair.Value.EffectiveTime = (int)Mathf.Max(0f, keyValuePair.Value.EffectiveTime - 1);
                SaveManager._inst.SaveItemState(keyValuePair.Value._item.item_id, keyValuePair.Value.LessCDTime, keyValuePair.Value.EffectiveTime);
            }
            if (timeChange != null)
            {
                timeChange();
            }
        }
    }

    public static void Offline(float offtime)
    {
        foreach (KeyValuePair<int, ItemState> keyValuePair in Dic_ItemData)
        {
            keyValuePair.Value.LessCDTime = (int)Mathf.Max(0f, keyValuePair.Value.LessCDTime - offtime);
            keyValuePair.Value.EffectiveTime = (int)Mathf.Max(0f, keyValuePair.Value.EffectiveTime - offtime);
            SaveManager._inst.SaveItemState(keyValuePair.Value._item.item_id, keyValuePair.Value.LessCDTime, keyValuePair.Value.EffectiveTime);
        }
        if (timeChange != null)
        {
            timeChange();
        }
    }

    public delegate void TimeChange();

}
