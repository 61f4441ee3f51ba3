// Stand-in for Unity's WWW: http and https through HttpClient (10 s timeout), file:// from disk. The request completes
// inside the constructor, so simulated time never waits on the network; as in Unity, where a download never ends in the
// frame that started it, isDone turns true on the next frame, when a coroutine that yields the WWW goes on. error is null
// on success, else a message (a non-2xx status reads "404 Not Found").
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Web;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly string requestUrl;
        readonly int startFrame = Time.frameCount;
        byte[] data = Array.Empty<byte>();
        string failure, charset;

        public WWW(string url) : this(url, null, true) { }
        public WWW(string url, byte[] postData) : this(url, postData, false) { }
        WWW(string url, byte[] postData, bool get)
        {
            requestUrl = url;
            try { Fetch(url, get ? null : postData ?? Array.Empty<byte>()); }
            catch (Exception e) { failure = Describe(e); }
        }

        void Fetch(string url, byte[] postData)
        {
            if (string.IsNullOrEmpty(url) || !url.Contains("://") || !Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) { failure = "Malformed URL"; return; }
            if (uri.IsFile)
            {
                string path = uri.LocalPath;
                if (!File.Exists(path)) { failure = "Couldn't open file " + path; return; }
                data = File.ReadAllBytes(path);
                return;
            }
            if (uri.Scheme != Uri.UriSchemeHttp && uri.Scheme != Uri.UriSchemeHttps) { failure = "Unsupported protocol"; return; }
            using (var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, uri))
            {
                if (postData != null)
                {
                    request.Content = new ByteArrayContent(postData);
                    request.Content.Headers.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded");
                }
                using (HttpResponseMessage response = client.Send(request))
                using (var body = new MemoryStream())
                {
                    response.Content.ReadAsStream().CopyTo(body);
                    data = body.ToArray();
                    charset = response.Content.Headers.ContentType?.CharSet;
                    if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
        }
        static string Describe(Exception e)
        {
            if (e is OperationCanceledException || e is TimeoutException) return "Request timeout";
            if (e is HttpRequestException h) return "Couldn't connect to host" + (h.InnerException != null ? ": " + h.InnerException.Message : ": " + h.Message);
            return e.Message;
        }

        public string url { get { return requestUrl; } }
        public bool isDone { get { return Time.frameCount > startFrame; } }
        public float progress { get { return isDone ? 1f : 0f; } }
        public string error { get { return failure; } }
        public byte[] bytes { get { return data; } }
        public string text
        {
            get
            {
                Encoding enc = Encoding.UTF8;
                if (!string.IsNullOrEmpty(charset)) { try { enc = Encoding.GetEncoding(charset.Trim('"')); } catch (ArgumentException) { } }
                return enc.GetString(data).TrimStart('\uFEFF');
            }
        }
        // A new texture on every read, as Unity does; null when the request failed.
        public Texture2D texture
        {
            get
            {
                if (failure != null) return null;
                var tex = new Texture2D(2, 2);
                tex.LoadImage(data);
                return tex;
            }
        }
        public void Dispose() { }

        public static string EscapeURL(string s) { return s == null ? null : HttpUtility.UrlEncode(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s) { return s == null ? null : HttpUtility.UrlDecode(s, Encoding.UTF8); }
    }
}
