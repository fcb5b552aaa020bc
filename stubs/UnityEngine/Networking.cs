// Stand-in for the Unity engine API: UnityWebRequest, WWW and WWWForm doing real HTTP on a worker thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (var kv in fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(Escape(kv.Key)).Append('=').Append(Escape(kv.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
        static string Escape(string s)
        {
            var sb = new StringBuilder();
            const int chunk = 30000;
            for (int i = 0; i < s.Length; i += chunk) sb.Append(Uri.EscapeDataString(s.Substring(i, Math.Min(chunk, s.Length - i))));
            return sb.ToString();
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Request = new UnityWebRequest(url, postData == null ? "GET" : "POST") { downloadHandler = new DownloadHandlerBuffer() };
            m_Request.m_Body = postData;
            if (headers != null) foreach (var kv in headers) m_Request.SetRequestHeader(kv.Key, kv.Value);
            m_Request.SendWebRequest();
        }

        public bool isDone => m_Request.isDone;
        public string error => m_Request.error;
        public byte[] bytes => m_Request.isDone ? m_Request.downloadHandler.data : new byte[0];
        // A new texture on every read; an undecodable answer gives an 8x8 placeholder.
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(8, 8);
                // The fallback image here is a solid red fill, whereas Unity's WWW returns a small
                // image of a question mark for data it cannot decode.
                if (!t.LoadImage(bytes)) { var p = new Color[64]; for (int i = 0; i < 64; i++) p[i] = Color.red; t.SetPixels(p); }
                return t;
            }
        }
        public override bool keepWaiting => !m_Request.isDone;
        public void Dispose() => m_Request.Dispose();
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler : IDisposable
    {
        internal byte[] m_Data = new byte[0];
        public byte[] data => m_Data;
        public string text
        {
            get
            {
                var d = m_Data;
                int off = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(d, off, d.Length - off);
            }
        }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        public DownloadHandlerTexture() { }
        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                return t.LoadImage(m_Data) ? t : null;
            }
        }
        public static Texture2D GetContent(UnityWebRequest www)
        {
            if (www == null || !www.isDone || www.error != null) throw new InvalidOperationException("Cannot get the content of an unfinished or failed request.");
            return www.downloadHandler is DownloadHandlerTexture dt ? dt.texture : new DownloadHandlerTexture { m_Data = www.downloadHandler.data }.texture;
        }
    }

    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerTexture() };
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
        public override bool isDone => webRequest.isDone;
    }

    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        internal byte[] m_Body;
        volatile bool m_Done;
        volatile string m_Error;
        volatile bool m_Aborted;
        long m_Received, m_Expected = -1;
        WebRequest m_Web;
        bool m_Sent;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone => m_Done;
        public string error => m_Done ? m_Error : null;
        public float downloadProgress
        {
            get
            {
                if (m_Done) return 1f;
                long exp = Interlocked.Read(ref m_Expected), got = Interlocked.Read(ref m_Received);
                return exp > 0 ? Math.Min(1f, (float)got / exp) : 0f;
            }
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, "POST") { downloadHandler = new DownloadHandlerBuffer() };
            r.m_Body = formData?.data ?? new byte[0];
            r.SetRequestHeader("Content-Type", "application/x-www-form-urlencoded");
            return r;
        }

        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation { webRequest = this };
            // A second call on an already sent request just returns a fresh operation object and
            // starts nothing in this stub, whereas Unity throws InvalidOperationException.
            if (m_Sent) return op;
            m_Sent = true;
            if (downloadHandler == null) downloadHandler = new DownloadHandlerBuffer();
            var th = new Thread(Run) { IsBackground = true, Name = "UnityWebRequest" };
            th.Start();
            return op;
        }

        void Run()
        {
            byte[] result = new byte[0];
            string err = null;
            try
            {
                var req = WebRequest.Create(url);
                m_Web = req;
                req.Method = method;
                if (req is HttpWebRequest h)
                {
                    h.Proxy = null;
                    h.AllowAutoRedirect = true;
                    h.KeepAlive = false;
                    foreach (var kv in m_Headers)
                    {
                        if (string.Equals(kv.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) h.ContentType = kv.Value;
                        else if (string.Equals(kv.Key, "User-Agent", StringComparison.OrdinalIgnoreCase)) h.UserAgent = kv.Value;
                        else if (string.Equals(kv.Key, "Accept", StringComparison.OrdinalIgnoreCase)) h.Accept = kv.Value;
                        else h.Headers[kv.Key] = kv.Value;
                    }
                }
                if (m_Body != null && method != "GET")
                {
                    req.ContentLength = m_Body.Length;
                    using (var s = req.GetRequestStream()) s.Write(m_Body, 0, m_Body.Length);
                }
                WebResponse resp;
                try { resp = req.GetResponse(); }
                catch (WebException we) when (we.Response != null)
                {
                    resp = we.Response;
                    var hr = (HttpWebResponse)resp;
                    err = "HTTP/1.1 " + (int)hr.StatusCode + " " + hr.StatusDescription;
                }
                using (resp)
                {
                    Interlocked.Exchange(ref m_Expected, resp.ContentLength);
                    using (var s = resp.GetResponseStream())
                    using (var ms = new MemoryStream())
                    {
                        var buf = new byte[65536];
                        int n;
                        while ((n = s.Read(buf, 0, buf.Length)) > 0)
                        {
                            if (m_Aborted) break;
                            ms.Write(buf, 0, n);
                            Interlocked.Add(ref m_Received, n);
                        }
                        result = ms.ToArray();
                    }
                }
            }
            catch (WebException we)
            {
                err = we.Status == WebExceptionStatus.ConnectFailure ? "Cannot connect to destination host" :
                      we.Status == WebExceptionStatus.NameResolutionFailure ? "Cannot resolve destination host" :
                      we.Status == WebExceptionStatus.Timeout ? "Request timeout" : we.Message;
            }
            catch (Exception e) { err = e.Message; }
            if (m_Aborted) err = "Request aborted";
            downloadHandler.m_Data = result;
            m_Error = err;
            m_Done = true;
        }

        public void Abort()
        {
            if (m_Done) return;
            m_Aborted = true;
            try { m_Web?.Abort(); } catch (Exception) { }
            if (!m_Sent) { m_Error = "Request aborted"; m_Done = true; }
        }

        public void Dispose()
        {
            // Dispose here only aborts a send still in flight and leaves the download handler
            // untouched, whereas Unity by default also disposes the download handler.
            if (m_Sent && !m_Done) Abort();
        }
    }
}
