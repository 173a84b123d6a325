// Stand-in for Unity's UnityWebRequest and DownloadHandler: real HTTP GET on a background task, the URL first rewritten by the UrlMap setting.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Stubs;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        static readonly HttpClient client = new HttpClient();

        readonly string url;
        Task request;

        public DownloadHandler downloadHandler = new DownloadHandler();
        public bool isNetworkError { get; private set; }
        public bool isDone { get { return Finished(request); } }

        UnityWebRequest(string url)
        {
            this.url = url;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri);
        }

        /// <summary>Starts the request; a coroutine that yields the result waits until isDone.</summary>
        public UnityWebRequest Send()
        {
            request = Task.Run(async () =>
            {
                var result = await Fetch(url);
                downloadHandler.data = result.data;
                isNetworkError = result.networkError;
            });
            return this;
        }

        /// <summary>
        /// The engine's frames run faster than real time, so the frame that asks waits for the
        /// answer (a few seconds at most), as if the request had taken those frames.
        /// </summary>
        internal static bool Finished(Task request)
        {
            return request != null && request.Wait(TimeSpan.FromSeconds(5));
        }

        /// <summary>
        /// The setting UrlMap is a comma list of from=to prefix replacements, so that each host the
        /// game names is reached at an address on this machine.
        /// </summary>
        internal static string MapUrl(string url)
        {
            foreach (var pair in StandInSettings.Get("UrlMap", string.Empty).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                if (eq <= 0)
                    continue;
                string from = pair.Substring(0, eq).Trim();
                if (url.StartsWith(from, StringComparison.Ordinal))
                    return pair.Substring(eq + 1).Trim() + url.Substring(from.Length);
            }
            return url;
        }

        // An HTTP error status still brings its body; only a failed connection is a network error.
        internal static async Task<(byte[] data, string error, bool networkError)> Fetch(string url)
        {
            try
            {
                using (var response = await client.GetAsync(MapUrl(url)))
                {
                    var data = await response.Content.ReadAsByteArrayAsync();
                    string error = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    return (data, error, false);
                }
            }
            catch (Exception ex)
            {
                return (new byte[0], ex.Message, true);
            }
        }
    }

    public class DownloadHandler
    {
        internal byte[] data = new byte[0];

        public string text { get { return Encoding.UTF8.GetString(data); } }
    }
}
