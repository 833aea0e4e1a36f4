using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// 主管理器
/// </summary>
public class MainManager : MonoBehaviour
{
    /// <summary>
    /// 设置为单例
    /// </summary>
    public static MainManager _inst;
    private bool checkOffline;//检查离线标志位
    /// <summary>
    /// 代表网络时间
    /// </summary>
    private DateTime NetTime;

    public string timeURL = string.Empty;
    private float time = 0;
    private void Awake()
    {
        _inst = this;
        // The frame rate is capped at 60.
        Application.targetFrameRate = 60;
    }

    // Use this for initialization
    void Start()
    {
        // Local time stands in until the first network reply replaces it.
        NetTime = DateTime.Now;

        // The first request passes true so Init runs exactly once, either after a parse or after a
        // failed request.
        SetNetTime(true);
    }

    public void Init()
    {
        gameObject.AddComponent<DataManager>();
        gameObject.AddComponent<SaveManager>();
        gameObject.AddComponent<SoundManager>();
        gameObject.AddComponent<AdsManager>();
        gameObject.AddComponent<FacebookManager>();
        gameObject.AddComponent<FirebaseManager>();
        AdsManager.inst.Init();
        DataManager._inst.Init();
        UIManager._inst.Init();

        UIManager._inst.ShowCover();
        
    }

    /// <summary>
    /// 加载封面结束
    /// </summary>
    public void CoverEnd()
    {
        checkOffline = false;
        SoundManager._inst.CreateMusic(MusicType.背景音乐A);
        StartCoroutine(CheckOfflineTime());
        FirebaseManager._inst.Init();
    }
    /// <summary>
    /// 检查离线时间(离线后还能挣钱）
    /// </summary>
    private IEnumerator CheckOfflineTime()
    {
        yield return new WaitForSecondsRealtime(0);
        Debug.Log("CheckOfflineTime");
        
        DataManager._inst.OfflineTime(SaveManager._inst.LoadTime(), NetTime);
        UIManager._inst.CreateUIPrefab(UIPrefab.UICourse);

        checkOffline = true;
    }

    public void SetNetTime(bool GameBegin = false)
    {
        StartCoroutine(GetTime(GameBegin));
    }

    public DateTime GetDateTime()
    {
        return NetTime;
    }
    /// <summary>
    /// 获取网络时间方法
    /// </summary>
    private IEnumerator GetTime(bool GameBegin)
    {
        timeURL = "http://www.hko.gov.hk/cgi-bin/gts/time5a.pr?a=1";
        //1.实例化UnityWebRequest对象
        using (UnityWebRequest www = UnityWebRequest.Get(timeURL))
        {
            yield return www.Send(); //2.发送请求
            if (www.isHttpError || www.isNetworkError)
            {
                // On a request error the game still starts, using local time as the current time.
                if (GameBegin)
                {
                    Init();
                }
            }
            else
            {
                // A reply that is neither an error nor status 200 starts the game on local time too.
                if (www.responseCode == 200)
                {
                    //http请求成功
                    SplitTime(www.downloadHandler.text, GameBegin);
                }
                else if (GameBegin)
                {
                    Init();
                }
            }
        }
        // The time is refetched every 10 seconds; between fetches Update advances it one second
        // per elapsed second.
        yield return new WaitForSeconds(10);
        StartCoroutine(GetTime(false));
    }
    /// <summary>
    /// 分离时间方法
    /// </summary>
    private void SplitTime(string dateTime, bool GameBegin)
    {
        // The first two characters of the reply are dropped and the rest is read as milliseconds
        // since 1970; a reply that is not such a number counts as a failed request.
        dateTime = dateTime.Substring(Math.Min(2, dateTime.Length));
        double milliseconds;
        if (!double.TryParse(dateTime, out milliseconds))
        {
            if (GameBegin)
            {
                Init();
            }
            return;
        }

        DateTime dt = DateTime.MinValue;

        // The UTC time is converted to local time, with the offset of that date, so NetTime is
        // comparable with the saved local time.
        dt = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddMilliseconds(milliseconds).ToLocalTime();

        dateTime = dt.ToString();

        NetTime = DateTime.Parse(dateTime);

        if (GameBegin)
        {
            Init();

        }

    }

    void Update()
    {
        time += Time.deltaTime;
        if (time>=1)
        {
            time = 0;
            NetTime = NetTime.AddSeconds(1);
        }

        
    }

    public bool IsComputer()
    {
        if (Application.platform == RuntimePlatform.OSXEditor
            || Application.platform == RuntimePlatform.WindowsEditor
            )
        {
            return true;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return false;
        }
        else if(Application.platform == RuntimePlatform.Android)
        {
            return false;
        }
        return false;
    }
    
}
