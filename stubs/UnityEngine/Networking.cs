// Stand-in for the Unity engine's web requests (UnityEngine.Networking.UnityWebRequest, WWW):
// requests really go out through .NET's HttpClient (so the standard http_proxy setting applies),
// and WWW reads file:// URLs. Not Unity's code.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        internal string content = string.Empty;
        public string text { get { return content; } }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public class UnityWebRequest : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        public string url { get; set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public DownloadHandler downloadHandler { get; set; } = new DownloadHandler();

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public UnityWebRequestAsyncOperation Send()
        {
            var operation = new UnityWebRequestAsyncOperation { webRequest = this };
            Task.Run(async () =>
            {
                try
                {
                    using (var response = await client.GetAsync(url))
                    {
                        responseCode = (long)response.StatusCode;
                        downloadHandler.content = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception)
                {
                    isNetworkError = true;
                }
                operation.finished = true;
            });
            return operation;
        }

        public void Dispose() { }
    }
}

namespace UnityEngine
{
    /// <summary>Reads a file:// URL; the read is finished when the constructor returns.</summary>
    public class WWW : IDisposable
    {
        public WWW(string url)
        {
            try
            {
                text = File.ReadAllText(new Uri(url).LocalPath);
            }
            catch (Exception)
            {
                text = string.Empty;
            }
        }
        public string text { get; private set; }
        public bool isDone { get { return true; } }
        public void Dispose() { }
    }
}
