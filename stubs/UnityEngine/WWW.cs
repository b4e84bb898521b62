// Stand-in for UnityEngine.WWW and WWWForm: file:// reads from disk; http(s) only to this machine, other hosts get error "blocked".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    /// <summary>
    /// Unity's WWW fetches any reachable http or https host; this stub fails every host that is not
    /// loopback with the error "blocked" and sends no request.
    /// </summary>
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        byte[] data = new byte[0];
        string err;
        Texture2D tex;

        public WWW(string url) : this(url, (byte[])null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        public WWW(string url, byte[] postData) : this(url, postData, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>();
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) { Fail("Malformed URL"); return; }
            if (uri.IsFile)
            {
                if (File.Exists(uri.LocalPath)) data = File.ReadAllBytes(uri.LocalPath);
                else err = "Couldn't open file " + uri.LocalPath;
                done = true;
                return;
            }
            if ((uri.Scheme != "http" && uri.Scheme != "https") || !IsLocal(uri)) { Fail("blocked"); return; }
            Task.Run(() => Fetch(uri, postData, headers));
        }

        static bool IsLocal(Uri uri)
        {
            return uri.IsLoopback || (IPAddress.TryParse(uri.Host, out IPAddress ip) && IPAddress.IsLoopback(ip));
        }

        void Fail(string message) { err = message; done = true; }

        async Task Fetch(Uri uri, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                HttpRequestMessage req = new HttpRequestMessage(postData != null ? HttpMethod.Post : HttpMethod.Get, uri);
                string contentType = null;
                if (postData != null) req.Content = new ByteArrayContent(postData);
                if (headers != null)
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = h.Value;
                        else req.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                if (req.Content != null && contentType != null) req.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                HttpResponseMessage res = await client.SendAsync(req).ConfigureAwait(false);
                data = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                foreach (var h in res.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                foreach (var h in res.Content.Headers) responseHeaders[h.Key.ToUpperInvariant()] = string.Join(",", h.Value);
                if (!res.IsSuccessStatusCode) err = (int)res.StatusCode + " " + res.ReasonPhrase;
            }
            catch (Exception e)
            {
                err = e.Message;
            }
            done = true;
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Unity reports fractional download progress; this stub gives only 0 until the request is
        /// done and 1 after.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? err : null; } }
        public byte[] bytes { get { return done ? data : new byte[0]; } }
        public string text { get { return done ? new UTF8Encoding(false).GetString(data) : ""; } }
        public Dictionary<string, string> responseHeaders { get; private set; }

        /// <summary>A texture sized from a PNG header (no pixel decoding).</summary>
        public Texture2D texture
        {
            get
            {
                if (!done) return null;
                if (tex == null)
                {
                    // Unlike Unity, which decodes the downloaded image, this stub fills in only
                    // width and height, and gives 8 by 8 to any data without the PNG signature
                    // letters.
                    tex = new Texture2D();
                    tex.name = url;
                    bool png = data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G';
                    tex.width = png ? (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19] : 8;
                    tex.height = png ? (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23] : 8;
                }
                return tex;
            }
        }

        /// <summary>
        /// Unity's Dispose aborts a running download and frees its resources; this stub's does
        /// nothing, so a started fetch still runs to its end.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }
    }

    public sealed class WWWForm
    {
        readonly List<string> fields = new List<string>();

        public WWWForm() { headers = new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }

        public Dictionary<string, string> headers { get; private set; }
        public byte[] data { get { return Encoding.UTF8.GetBytes(string.Join("&", fields)); } }

        public void AddField(string fieldName, string value) { fields.Add(WWW.EscapeURL(fieldName) + "=" + WWW.EscapeURL(value)); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }
}
