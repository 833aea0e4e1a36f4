/*
 * Sends Firebase Analytics events from a scene singleton. Awake starts an asynchronous dependency
 * check and fix, and only logs the outcome; none of the methods here wait for that check.
 * SendEvent turns a FirebaseEventType into an event name plus one parameter name and value, and
 * sends it unless MainManager reports a computer. Init and EventA to EventC send fixed events or a
 * user property.
 */
using UnityEngine;
using System;
using Firebase;
using Firebase.Analytics;

public class FirebaseManager :MonoBehaviour
{
    public static FirebaseManager _inst;
    private void Awake()
    {
        _inst = this;
        // ContinueWith runs this continuation on a task thread, not Unity's main thread, and only
        // logging happens there. If the task faulted, task.Result throws an AggregateException.
        Firebase.FirebaseApp.CheckAndFixDependenciesAsync().ContinueWith(task => {
            DependencyStatus dependencyStatus = task.Result;
            if (dependencyStatus == Firebase.DependencyStatus.Available)
            {
                Debug.LogError(string.Format(
                  "FirebaseInit"));
                Debug.Log("FirebaseManagerAwake1");
            }
            else
            {
                Debug.LogError(System.String.Format(
                  "Could not resolve all Firebase dependencies: {0}", dependencyStatus));
                Debug.Log("FirebaseManagerAwake2");
            }
            return;
        });
    }
    
    public void Init()
    {
        Debug.Log("FirebaseManager.Init()");
        FirebaseAnalytics.LogEvent(FirebaseAnalytics.EventLogin);
    }
    public void EventA()
    {
        Debug.Log("FirebaseManager.EventA()");
        FirebaseAnalytics.SetUserProperty("age", "20");
    }

    public void EventB()
    {
        Debug.Log("FirebaseManager.EventB()");
        // The parameter name and value are fixed strings.
        var parameter = new Parameter("123456", "888888");
        FirebaseAnalytics.LogEvent("startevent", parameter);
    }

    public void EventC()
    {
        Debug.Log("FirebaseManager.EventC()");
        var parameter = new Parameter("aaaaa", "bbbbbb");
        FirebaseAnalytics.LogEvent("otherevent", parameter);
    }


    /// <summary>
    /// The method fills the event name, parameter name and value from the type. valueA becomes part
    /// of the parameter name for the store-level, employee-level and ad cases, and valueB is the
    /// value for the first four cases. Click, guide and ad cases send "1". For example, the
    /// store-level case with valueA "3" and valueB "12" sends StoreLevelEvent with store3level =
    /// "12".
    /// </summary>
    public void SendEvent(FirebaseEventType firebaseEventType, string valueA = "", string valueB = "")
    {
        string eventType = string.Empty;
        string eventParameter = string.Empty;
        string eventValue = string.Empty;
        switch (firebaseEventType)
        {
            case FirebaseEventType.用户在线时长:
                eventType = "OnLineEvent";
                eventParameter = "onlinetime";
                eventValue = valueB;
                break;
            case FirebaseEventType.用户货币库存量:
                eventType = "UserMoneyEvent";
                eventParameter = "coinnumber";
                eventValue = valueB;
                break;
            case FirebaseEventType.对应店面等级:
                eventType = "StoreLevelEvent";
                eventParameter = string.Format("store{0}level", valueA);
                eventValue = valueB;
                break;
            case FirebaseEventType.购买员工等级:
                eventType = "PersonalLevelEvent";
                eventParameter = string.Format("buyemployee{0}level", valueA);
                eventValue = valueB;
                break;
            case FirebaseEventType.观看广告:
                eventType = "RewardedVideoEvent";
                eventParameter = string.Format("{0}", valueA);
                eventValue = "1";
                break;
            case FirebaseEventType.完成新手引导:
                eventType = "CourseEvent";
                eventParameter = "complete_newguide";
                eventValue = "1";
                break;
            case FirebaseEventType.点击里程碑按钮:
                eventType = "ButtonClickEvent";
                eventParameter = "click_milestone";
                eventValue = "1";
                break;
            case FirebaseEventType.点击人员按钮:
                eventType = "ButtonClickEvent";
                eventParameter = "click_employee";
                eventValue = "1";
                break;
            case FirebaseEventType.点击跳过道具:
                eventType = "ButtonClickEvent";
                eventParameter = "click_skip";
                eventValue = "1";
                break;
            case FirebaseEventType.点击飘入广告:
                eventType = "ButtonClickEvent";
                eventParameter = "click_flowads";
                eventValue = "1";
                break;
            case FirebaseEventType.点击收益加成按钮:
                eventType = "ButtonClickEvent";
                eventParameter = "click_profitx3";
                eventValue = "1";
                break;
            // An unlisted type leaves all three strings empty, and it is still sent below.
            default:
                break;
        }
        // The switch runs either way, but nothing is logged when IsComputer() is true.
        if (!MainManager._inst.IsComputer())
        {
            // The string overload sends the value as text, so counts such as online time or coins
            // arrive as strings.
            Parameter eventParameterObj = new Parameter(eventParameter, eventValue);//事件參數
            FirebaseAnalytics.LogEvent(eventType, eventParameterObj);
        }
    }
}
