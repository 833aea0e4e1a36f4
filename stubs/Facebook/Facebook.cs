// Stand-in for the Facebook SDK (Facebook.Unity), a sign-in and social service that can't be had
// here: Init succeeds and calls back, login is never granted (there is no account), a share answers
// cancelled, and app events are logged. Not Facebook's code.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public interface IResult
    {
        string Error { get; }
        bool Cancelled { get; }
        string RawResult { get; }
    }
    public interface ILoginResult : IResult { AccessToken AccessToken { get; } }
    public interface IShareResult : IResult { string PostId { get; } }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    class CancelledResult : ILoginResult, IShareResult
    {
        public string Error { get { return string.Empty; } }
        public bool Cancelled { get { return true; } }
        public string RawResult { get { return "{\"cancelled\":true}"; } }
        public AccessToken AccessToken { get { return null; } }
        public string PostId { get { return string.Empty; } }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }
        public static bool IsLoggedIn { get { return false; } }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            UnityEngine.Debug.Note("[Facebook] Init: initialized");
            // In this stub the callback runs synchronously inside Init, whereas the SDK reports
            // completion later.
            onInitComplete?.Invoke();
        }

        public static void ActivateApp()
        {
            UnityEngine.Debug.Note("[Facebook] ActivateApp");
        }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            UnityEngine.Debug.Note("[Facebook] LogInWithReadPermissions " + string.Join(",", permissions ?? Enumerable.Empty<string>()) + ": not granted");
            callback?.Invoke(new CancelledResult());
        }

        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            UnityEngine.Debug.Note("[Facebook] ShareLink " + contentURL + ": cancelled");
            callback?.Invoke(new CancelledResult());
        }

        /// <summary>
        /// In this stub valueToSum is ignored and not logged, whereas the SDK sends it with the
        /// event.
        /// </summary>
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            string values = parameters == null ? "" : " " + string.Join(" ", parameters.Select(p => p.Key + "=" + p.Value));
            UnityEngine.Debug.Note("[Facebook] LogAppEvent " + logEvent + values);
        }
    }
}
