/*
 * Wraps the Facebook SDK behind a scene singleton. Awake stores the instance and initialises the
 * SDK, or logs app activation at once if the SDK is already initialised. Login, Share and Event
 * hand work to the SDK, and the callbacks at the end only log the results. While the SDK hides the
 * game, OnHideUnity stops scaled game time.
 */
using Facebook.Unity;
using System.Collections.Generic;
using UnityEngine;

public class FacebookManager : MonoBehaviour
{
    /// <summary>
    /// Assigned in Awake, so each new instance replaces the previous one.
    /// </summary>
    public static FacebookManager _inst;

    private void Awake()
    {
        _inst = this;
        Init();
    }
    public void Init()
    {
        if (!FB.IsInitialized)
        {
            // InitCallback runs when initialisation completes, and OnHideUnity runs when the SDK's
            // UI hides or reveals the game.
            FB.Init(InitCallback, OnHideUnity);
            Debug.Log("Facebook初始");
        }
        else
        {
            Debug.Log("Facebook初始化成功！");
            FB.ActivateApp();
        }
    }
    /// <summary>
    /// 登入
    /// </summary>
    public void Login()
    {
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");//公開資料    
        permissions.Add("email");//電子郵件
        // Only read permissions are requested, and the outcome arrives in AuthCallback.
        FB.LogInWithReadPermissions(permissions, AuthCallback);
    }
    //線上分享
    public void Share()
    {
        // Title and description are empty and no photo is passed; the result goes to
        // ShareCallback.
        FB.ShareLink(new System.Uri("https://developers.facebook.com/"), string.Empty, string.Empty, null, ShareCallback);
    }

    //Event 事件
    public void Event()
    {
        var appLinkParams = new Dictionary<string, object>();
        appLinkParams["fb_content_id"] = "tutorial_step_1";
        appLinkParams["fb_description"] = "First step in the tutorial, clicking the first button!";
        appLinkParams["fb_success"] = "1";

        // Sends a fixed tutorial-completion event with a null value to sum and hard-coded
        // parameters.
        FB.LogAppEvent("fb_mobile_tutorial_completion", null, appLinkParams);
    }


    #region CALL BACK
    /// <summary>
    /// 初始化執行結果
    /// </summary>
    void InitCallback()
    {
        if (FB.IsInitialized)
        {
            Debug.Log("_Facebook初始化成功！");
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("_Facebook初始化失败！");
        }
    }

    private void OnHideUnity(bool isGameShown)
    {
        if (!isGameShown)
        {
            // A timeScale of 0 freezes scaled-time work such as Update timers and WaitForSeconds;
            // realtime waits keep running.
            Time.timeScale = 0;
        }
        else
        {
            // Resets to exactly 1, which overwrites any other scale that was set before the game
            // was hidden.
            Time.timeScale = 1;
        }
    }

    private void HandleInitDelegate()
    {
    }

    void AuthCallback(ILoginResult result)
    {
        // Success is read from FB.IsLoggedIn rather than from the result, so every outcome without
        // a login, errors included, logs as a cancel.
        if (FB.IsLoggedIn)
        {
            // AccessToken class will have session details
            var aToken = AccessToken.CurrentAccessToken;
            // Print current access token's User ID
            Debug.Log(aToken.UserId);
            // Print current access token's granted permissions
            foreach (string perm in aToken.Permissions)
            {
                Debug.Log(perm);
            }
        }
        else
        {
            Debug.Log("User cancelled login");
        }
    }
    void ShareCallback(IShareResult result)
    {
        // A cancelled share also takes this branch and logs whatever Error holds.
        if (result.Cancelled || !string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("ShareLink Error: " + result.Error);
        }
        else if (!string.IsNullOrEmpty(result.PostId))
        {
            // Print post identifier of the shared content
            Debug.Log(result.PostId);
        }
        else
        {
            // Share succeeded without postID
            Debug.Log("ShareLink success!");
        }
    }
    #endregion
}
