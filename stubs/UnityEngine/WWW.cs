// Stand-in for Unity's WWW: http and https through HttpClient, file:// from disk. The request completes inside the
// constructor, so simulated time never waits on the network; as in Unity, where a download never ends in the frame that
// started it, isDone turns true on the next frame, when a coroutine that yields the WWW goes on. error is null on
// success, else the failure's message (a non-2xx status is a failure); text is the bytes read as UTF-8.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Web;

namespace UnityEngine
{
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly string requestUrl;
        readonly int startFrame = Time.frameCount;
        byte[] data = Array.Empty<byte>();
        string failure;

        public WWW(string url) : this(url, null, true) { }
        public WWW(string url, byte[] postData) : this(url, postData, false) { }
        WWW(string url, byte[] postData, bool get)
        {
            requestUrl = url;
            try { Fetch(url, get ? null : postData ?? Array.Empty<byte>()); }
            catch (Exception e) { failure = e.Message; }
        }

        void Fetch(string url, byte[] postData)
        {
            var uri = new Uri(url);
            if (uri.IsFile)
            {
                data = File.ReadAllBytes(uri.LocalPath);
                return;
            }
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
                    response.EnsureSuccessStatusCode();
                }
            }
        }

        public string url { get { return requestUrl; } }
        public bool isDone { get { return Time.frameCount > startFrame; } }
        public string error { get { return failure; } }
        public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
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
    }
}
