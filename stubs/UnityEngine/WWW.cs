// Stands in for Unity's WWW and WWWForm: real HTTP through System.Net, run on a pool thread so
// isDone turns true later; response header names are upper-cased, with the status line under "STATUS".
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly StringBuilder body = new StringBuilder();
        public void AddField(string fieldName, string value)
        {
            if (body.Length > 0) body.Append('&');
            body.Append(WebUtility.UrlEncode(fieldName)).Append('=').Append(WebUtility.UrlEncode(value ?? ""));
        }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
        public byte[] data { get { return Encoding.UTF8.GetBytes(body.ToString()); } }
        /// <summary>
        /// Internal in this stub, whereas Unity's WWWForm.headers is public; each read returns a
        /// new dictionary holding only the form content type.
        /// </summary>
        internal Dictionary<string, string> headers
        {
            get { return new Dictionary<string, string> { { "Content-Type", "application/x-www-form-urlencoded" } }; }
        }
    }

    public class WWW : IDisposable
    {
        volatile bool done;
        volatile WebRequest request;
        byte[] body;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }
        // A null postData sends a GET, anything else a POST.
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            ThreadPool.QueueUserWorkItem(_ => Run(postData, headers));
        }

        public string url { get; }
        public bool isDone { get { return done; } }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; } = new Dictionary<string, string>();
        public int bytesDownloaded { get { return body == null ? 0 : body.Length; } }
        public string text
        {
            get
            {
                if (body == null) return "";
                int bom = body.Length >= 3 && body[0] == 0xEF && body[1] == 0xBB && body[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(body, bom, body.Length - bom);
            }
        }
        // A new texture on each read, sized from the downloaded image.
        public Texture2D texture { get { var t = new Texture2D(8, 8); LoadImageIntoTexture(t); return t; } }
        public void LoadImageIntoTexture(Texture2D tex) { if (body != null) tex.LoadImage(body); }
        public static string UnEscapeURL(string s) { return WebUtility.UrlDecode(s); }

        /// <summary>
        /// This only aborts once Run has stored the request, so a Dispose that comes before the
        /// pool thread reaches that point leaves the download going, unlike Unity's Dispose, which
        /// stops it.
        /// </summary>
        public void Dispose() { request?.Abort(); }

        void Run(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = WebRequest.Create(url);
                request = req;
                var http = req as HttpWebRequest;
                if (headers != null)
                    foreach (var h in headers)
                        switch (h.Key.ToLowerInvariant())
                        {
                            case "content-type": req.ContentType = h.Value; break;
                            case "user-agent": if (http != null) http.UserAgent = h.Value; break;
                            case "accept": if (http != null) http.Accept = h.Value; break;
                            default: req.Headers[h.Key] = h.Value; break;
                        }
                if (postData != null)
                {
                    req.Method = "POST";
                    if (req.ContentType == null) req.ContentType = "application/x-www-form-urlencoded";
                    req.ContentLength = postData.Length;
                    using (var s = req.GetRequestStream()) s.Write(postData, 0, postData.Length);
                }
                WebResponse resp;
                try { resp = req.GetResponse(); }
                catch (WebException e) when (e.Response != null) { resp = e.Response; }
                using (resp)
                {
                    var hr = resp as HttpWebResponse;
                    if (hr != null) responseHeaders["STATUS"] = "HTTP/" + hr.ProtocolVersion + " " + (int)hr.StatusCode + " " + hr.StatusDescription;
                    foreach (string k in resp.Headers.AllKeys) responseHeaders[k.ToUpperInvariant()] = resp.Headers[k];
                    var ms = new MemoryStream();
                    using (var s = resp.GetResponseStream()) s.CopyTo(ms);
                    body = ms.ToArray();
                    if (hr != null && (int)hr.StatusCode >= 400) error = (int)hr.StatusCode + " " + hr.StatusDescription;
                }
            }
            catch (Exception e) { error = e.Message; }
            finally { done = true; }
        }
    }
}
