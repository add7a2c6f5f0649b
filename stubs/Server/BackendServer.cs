// Stand-in for the app's backend: an HTTP/1.1 proxy on 127.0.0.1 that answers from a content folder and logs every request.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace Server
{
    public class BackendServer
    {
        TcpListener listener;
        string content, log;
        readonly object logLock = new object();

        public int Port { get; private set; }

        public void Start(string contentDir, string logPath)
        {
            content = Path.GetFullPath(contentDir);
            log = logPath;
            listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(AcceptLoop) { IsBackground = true }.Start();
        }

        public void Stop()
        {
            var l = listener;
            listener = null;
            l?.Stop();
        }

        void AcceptLoop()
        {
            while (listener != null)
            {
                TcpClient client;
                try { client = listener.AcceptTcpClient(); }
                catch { return; }
                new Thread(() => Serve(client)) { IsBackground = true }.Start();
            }
        }

        void Serve(TcpClient client)
        {
            using (client)
            {
                try
                {
                    var s = client.GetStream();
                    string requestLine = ReadLine(s);
                    var headers = new List<KeyValuePair<string, string>>();
                    for (string line = ReadLine(s); !string.IsNullOrEmpty(line); line = ReadLine(s))
                    {
                        int c = line.IndexOf(':');
                        if (c > 0)
                            headers.Add(new KeyValuePair<string, string>(line.Substring(0, c).Trim(), line.Substring(c + 1).Trim()));
                    }
                    string Header(string n) => headers.FirstOrDefault(h => h.Key.Equals(n, StringComparison.OrdinalIgnoreCase)).Value;
                    if ((Header("Expect") ?? "").IndexOf("100-continue", StringComparison.OrdinalIgnoreCase) >= 0)
                        Write(s, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                    byte[] body = ReadBody(s, Header("Content-Length"), Header("Transfer-Encoding"));

                    string[] parts = requestLine.Split(' ');
                    string method = parts[0], target = parts[1];
                    Uri uri = target.Contains("://") ? new Uri(target) : new Uri("http://" + (Header("Host") ?? "localhost") + target);
                    Log(method, uri.OriginalString, headers, body, Header("Content-Type"));

                    string file = Lookup(uri), status = "200 OK", type = "application/json; charset=utf-8";
                    byte[] reply = Encoding.UTF8.GetBytes("{\"status\":\"success\"}");
                    if (file != null)
                    {
                        reply = File.ReadAllBytes(file);
                        type = Types.TryGetValue(Path.GetExtension(file).ToLowerInvariant(), out string t) ? t : "application/octet-stream";
                    }
                    else if (method != "POST" && method != "PUT")
                    {
                        status = "404 Not Found";
                        reply = Encoding.UTF8.GetBytes("Not Found");
                        type = "text/plain";
                    }
                    string head = "HTTP/1.1 " + status + "\r\nContent-Type: " + type + "\r\nContent-Length: " + reply.Length + "\r\nConnection: close\r\n\r\n";
                    Write(s, Encoding.ASCII.GetBytes(head));
                    Write(s, reply);
                    s.Flush();
                }
                catch (Exception e)
                {
                    Log("ERROR", e.Message, new List<KeyValuePair<string, string>>(), new byte[0], null);
                }
            }
        }

        string Lookup(Uri uri)
        {
            var segments = Uri.UnescapeDataString(uri.AbsolutePath).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
            if (segments.Any(p => p == ".."))
                return null;
            string path = Path.Combine(new[] { content, uri.Host }.Concat(segments).ToArray());
            if (Directory.Exists(path) || uri.AbsolutePath.EndsWith("/"))
                path = Path.Combine(path, "index.html");
            return File.Exists(path) ? path : null;
        }

        static readonly Dictionary<string, string> Types = new Dictionary<string, string>
        {
            { ".html", "text/html; charset=utf-8" }, { ".json", "application/json; charset=utf-8" }, { ".txt", "text/plain; charset=utf-8" },
            { ".png", "image/png" }, { ".jpg", "image/jpeg" }, { ".gif", "image/gif" }, { ".mp4", "video/mp4" },
        };

        void Log(string method, string url, List<KeyValuePair<string, string>> headers, byte[] body, string contentType)
        {
            var sb = new StringBuilder();
            sb.Append(method).Append(' ').Append(url).Append('\n');
            foreach (var h in headers)
                sb.Append("  ").Append(h.Key).Append(": ").Append(h.Value).Append('\n');
            if (body.Length > 0)
                sb.Append(DescribeBody(body, contentType)).Append('\n');
            lock (logLock)
                File.AppendAllText(log, sb.ToString(), new UTF8Encoding(false));
        }

        // Text bodies as they are (form fields also decoded); multipart bodies part by part, binary parts summarized by size.
        static string DescribeBody(byte[] body, string type)
        {
            type = type ?? "";
            string Text(byte[] d) => IsText(d) ? Encoding.UTF8.GetString(d) : "<binary " + d.Length + " bytes>";
            string Un(string x) => Uri.UnescapeDataString(x.Replace('+', ' '));
            int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (b < 0)
                return "  " + Text(body) + (type.Contains("urlencoded") && IsText(body) ? string.Concat(Encoding.UTF8.GetString(body).Split('&')
                    .Select(f => "\n  [field] " + Un(f.Split('=')[0]) + " = " + Un(f.Substring(f.IndexOf('=') + 1)))) : "");
            var sb = new StringBuilder();
            foreach (string part in Latin1.GetString(body).Split(new[] { "--" + type.Substring(b + 9).Trim('"', ' ') }, StringSplitOptions.None))
            {
                int split = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                if (split >= 0)
                    sb.Append("  [part] ").Append(part.Substring(0, split).Trim().Replace("\r\n", "; ")).Append(" = ")
                        .Append(Text(Latin1.GetBytes(part.Substring(split + 4, Math.Max(0, part.Length - split - 6))))).Append('\n');
            }
            return sb.ToString().TrimEnd('\n');
        }

        static readonly Encoding Latin1 = Encoding.GetEncoding("ISO-8859-1");

        static bool IsText(byte[] data)
        {
            try
            {
                return data.All(c => c >= 9) && new UTF8Encoding(false, true).GetString(data) != null;
            }
            catch (ArgumentException)
            {
                return false;
            }
        }

        static byte[] ReadBody(Stream s, string length, string transfer)
        {
            var r = new BinaryReader(s);
            if ((transfer ?? "").IndexOf("chunked", StringComparison.OrdinalIgnoreCase) < 0)
                return r.ReadBytes(int.TryParse(length, out int len) ? len : 0);
            var ms = new MemoryStream();
            for (int n; (n = Convert.ToInt32(ReadLine(s).Split(';')[0].Trim(), 16)) > 0; ReadLine(s))
                ms.Write(r.ReadBytes(n), 0, n);
            ReadLine(s);
            return ms.ToArray();
        }

        static string ReadLine(Stream s)
        {
            var bytes = new List<byte>();
            for (int b = s.ReadByte(); b >= 0 && b != '\n'; b = s.ReadByte())
                if (b != '\r')
                    bytes.Add((byte)b);
            return Encoding.UTF8.GetString(bytes.ToArray());
        }

        static void Write(Stream s, byte[] data) => s.Write(data, 0, data.Length);
    }
}
