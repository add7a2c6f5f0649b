// Stand-in for Unity's WWW and WWWForm: requests through HttpWebRequest (and so the proxy setting) on EngineHost's worker threads; file:// reads from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;

namespace UnityEngine
{
    /// <summary>
    /// A request shows nothing until it is done on a later frame. Before then error is null, bytes
    /// is empty and progress is 0, with no partial download state.
    /// </summary>
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        private readonly List<string[]> files = new List<string[]>();
        private readonly List<byte[]> fileData = new List<byte[]>();
        private readonly string boundary = "----UnityForm" + Guid.NewGuid().ToString("N");

        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        }

        public void AddField(string fieldName, int i)
        {
            AddField(fieldName, i.ToString());
        }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            files.Add(new[] { fieldName, fileName ?? "file.dat", mimeType ?? "application/octet-stream" });
            fileData.Add(contents ?? new byte[0]);
        }

        // A new dictionary on each call, as in Unity: changing it does not change the form.
        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    ["Content-Type"] = files.Count > 0 ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded"
                };
            }
        }

        // URL-encoded fields, or multipart/form-data when binary data was added.
        public byte[] data
        {
            get
            {
                if (files.Count == 0)
                {
                    var text = new StringBuilder();
                    foreach (var pair in fields)
                    {
                        text.Append(text.Length > 0 ? "&" : "").Append(Escape(pair.Key)).Append('=').Append(Escape(pair.Value));
                    }
                    return Encoding.UTF8.GetBytes(text.ToString());
                }
                using (var body = new MemoryStream())
                {
                    foreach (var pair in fields)
                    {
                        Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + pair.Key
                            + "\"\r\nContent-Type: text/plain; charset=\"utf-8\"\r\n\r\n" + pair.Value + "\r\n");
                    }
                    for (int i = 0; i < files.Count; i++)
                    {
                        Write(body, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + files[i][0] + "\"; filename=\""
                            + files[i][1] + "\"\r\nContent-Type: " + files[i][2] + "\r\n\r\n");
                        body.Write(fileData[i], 0, fileData[i].Length);
                        Write(body, "\r\n");
                    }
                    Write(body, "--" + boundary + "--\r\n");
                    return body.ToArray();
                }
            }
        }

        private static string Escape(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
        }
    }

    public class WWW : CustomYieldInstruction, IDisposable
    {
        private volatile bool done;
        private byte[] body = new byte[0];
        private string failure;
        private HttpWebRequest request;
        private AssetBundle bundle;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, WWWForm form) : this(url, form.data, form.headers) { }

        public WWW(string url, byte[] postData) : this(url, postData, new Dictionary<string, string>()) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            var send = headers != null ? new Dictionary<string, string>(headers) : new Dictionary<string, string>();
            EngineHost.Background(() => Run(postData, send));
        }

        public string url { get; private set; }
        public bool isDone { get { return done; } }
        /// <summary>
        /// Jumps from 0 straight to 1 when done. Unity reports the fraction downloaded so far.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public override bool keepWaiting { get { return !done; } }

        // null on success; else the status line ("404 Not Found") or what went wrong.
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? body : new byte[0]; } }

        public string text
        {
            get { return Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'); }
        }

        // A new texture on each call, as in Unity; bytes that are no image give an 8x8 placeholder.
        public Texture2D texture
        {
            get { return Texture2D.FromBytes(bytes); }
        }

        public AssetBundle assetBundle
        {
            get
            {
                if (bundle == null && done && failure == null)
                {
                    // The bytes are not parsed as a bundle. ForDownload looks the prefab up in the
                    // host's registry by the URL's file name, or by the bytes read as a name.
                    // Unity reads a real bundle from the bytes.
                    bundle = AssetBundle.ForDownload(url, body);
                }
                return bundle;
            }
        }

        public void Dispose()
        {
            HttpWebRequest running = request;
            if (!done && running != null)
            {
                running.Abort();
            }
        }

        private void Run(byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
                {
                    string path = url.Substring(7);
                    while (path.StartsWith("//"))
                    {
                        path = path.Substring(1);
                    }
                    body = File.ReadAllBytes(path);
                }
                else
                {
                    Fetch(postData, headers);
                }
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
            // Seen done from the next frame on, whatever the thread's timing.
            EngineHost.Post(() => done = true);
        }

        private void Fetch(byte[] postData, Dictionary<string, string> headers)
        {
            var req = (HttpWebRequest)WebRequest.Create(url);
            request = req;
            req.Method = postData != null ? "POST" : "GET";
            foreach (var header in headers)
            {
                switch (header.Key.ToLowerInvariant())
                {
                    case "content-type": req.ContentType = header.Value; break;
                    case "user-agent": req.UserAgent = header.Value; break;
                    case "accept": req.Accept = header.Value; break;
                    case "referer": req.Referer = header.Value; break;
                    default:
                        if (!WebHeaderCollection.IsRestricted(header.Key))
                        {
                            req.Headers[header.Key] = header.Value;
                        }
                        break;
                }
            }
            if (postData != null)
            {
                if (req.ContentType == null)
                {
                    req.ContentType = "application/x-www-form-urlencoded";
                }
                req.ContentLength = postData.Length;
                using (Stream stream = req.GetRequestStream())
                {
                    stream.Write(postData, 0, postData.Length);
                }
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)req.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                response = (HttpWebResponse)e.Response;
                failure = (int)response.StatusCode + " " + response.StatusDescription;
            }
            using (response)
            using (Stream stream = response.GetResponseStream())
            using (var content = new MemoryStream())
            {
                stream.CopyTo(content);
                body = content.ToArray();
            }
        }
    }
}
