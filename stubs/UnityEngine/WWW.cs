// Stand-in for the Unity engine: WWW (a real HTTP GET in the background; yield it in a coroutine until isDone); not Unity's code.
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        private static readonly System.TimeSpan s_Timeout = System.TimeSpan.FromSeconds(10);

        private volatile bool m_Done;
        private readonly Task m_Task;
        private string m_Text = "", m_Error;

        public string url { get; private set; }
        /// <summary>The request runs in the background from construction; asking for the result waits for it (at most the timeout),
        /// so frames, which run as fast as they can here, see a download finish by the next frame, deterministically.</summary>
        public bool isDone { get { Wait(); return m_Done; } }
        /// <summary>The body as UTF-8 text.</summary>
        public string text { get { Wait(); return m_Text; } }
        public string data { get { return text; } }
        /// <summary>Null on success; the message on a failed connection, or e.g. "404 Not Found" on a non-2xx status.</summary>
        public string error { get { Wait(); return m_Error; } }

        public WWW(string url)
        {
            this.url = url;
            m_Task = Task.Run(() => Fetch(url));
        }

        private void Wait()
        {
            if (!m_Done) m_Task.Wait(s_Timeout + System.TimeSpan.FromSeconds(1));
        }

        private async Task Fetch(string address)
        {
            try
            {
                // A client per request, through HttpClient.DefaultProxy as it is now (HTTP_PROXY unless set
                // otherwise), so a local server can stand in for the game's servers.
                using (HttpClient client = new HttpClient(new HttpClientHandler { Proxy = HttpClient.DefaultProxy, UseProxy = true }) { Timeout = s_Timeout })
                using (HttpResponseMessage response = await client.GetAsync(new System.Uri(address)).ConfigureAwait(false))
                {
                    m_Text = Encoding.UTF8.GetString(await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false));
                    if (!response.IsSuccessStatusCode)
                        m_Error = (int)response.StatusCode + " " + (string.IsNullOrEmpty(response.ReasonPhrase) ? response.StatusCode.ToString() : response.ReasonPhrase);
                }
            }
            catch (System.Exception e)
            {
                m_Error = e is TaskCanceledException ? "Request timeout" : e.Message;
            }
            finally { m_Done = true; }
        }

        /// <summary>As Unity: UTF-8, letters and digits kept, space as '+', everything else as %xx.</summary>
        public static string EscapeURL(string s) { return EscapeURL(s, Encoding.UTF8); }
        public static string EscapeURL(string s, Encoding e)
        {
            if (s == null) return null;
            StringBuilder sb = new StringBuilder();
            foreach (byte b in e.GetBytes(s))
            {
                if ((b >= 'a' && b <= 'z') || (b >= 'A' && b <= 'Z') || (b >= '0' && b <= '9')) sb.Append((char)b);
                else if (b == ' ') sb.Append('+');
                else sb.Append('%').Append(b.ToString("x2"));
            }
            return sb.ToString();
        }

        public override string ToString() { return "WWW " + url; }
    }
}
