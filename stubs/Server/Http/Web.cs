// Stand-in for the game's small HTTP servers: the announcement server the game's NoticeManager reads
// (GET /Announcements/ -> {"Announcements": {"serverState", "noticeState", "noticeTitle", "noticeContent",
// "serverTitle", "serverContent"}}, from announcements.json beside the server's data, or what a test set),
// and the address NovicePractise probes to see whether the server is reachable (GET / -> 200). It listens on
// 127.0.0.1 on a free port chosen when it starts (on first use of Url/HostPort), answers on a background
// thread, and touches nothing of the game.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace StandIn.Server
{
    public static class Web
    {
        static readonly object s_Lock = new object();
        static TcpListener s_Listener;
        static int s_Port;
        static volatile string s_Announcements;
        static volatile bool s_Down;

        /// <summary>"127.0.0.1:port" (starts the server).</summary>
        public static string HostPort
        {
            get
            {
                EnsureStarted();
                return "127.0.0.1:" + s_Port;
            }
        }

        /// <summary>"http://127.0.0.1:port/" (starts the server).</summary>
        public static string Url { get { return "http://" + HostPort + "/"; } }

        /// <summary>The announcement address for NoticeManager's URL setting.</summary>
        public static string AnnouncementsUrl { get { return Url + "Announcements/"; } }

        /// <summary>JSON text served at /Announcements/ instead of announcements.json (null: the file).</summary>
        public static string Announcements
        {
            get { return s_Announcements; }
            set { s_Announcements = value; }
        }

        /// <summary>True: every request gets 503, as an unreachable server would fail.</summary>
        public static bool Down
        {
            get { return s_Down; }
            set { s_Down = value; }
        }

        /// <summary>Back to serving the files (Announcements = null, Down = false).</summary>
        public static void ResetOverrides()
        {
            s_Announcements = null;
            s_Down = false;
        }

        public static void EnsureStarted()
        {
            lock (s_Lock)
            {
                if (s_Listener != null) return;
                TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
                listener.Start();
                s_Port = ((IPEndPoint)listener.LocalEndpoint).Port;
                s_Listener = listener;
                Thread t = new Thread(() => AcceptLoop(listener)) { IsBackground = true, Name = "StandIn.Server.Web" };
                t.Start();
            }
        }

        /// <summary>Stops listening, as the program's end would.</summary>
        public static void Stop()
        {
            lock (s_Lock)
            {
                if (s_Listener == null) return;
                s_Listener.Stop();
                s_Listener = null;
            }
        }

        static void AcceptLoop(TcpListener listener)
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (Exception)
                {
                    return;
                }
                ThreadPool.QueueUserWorkItem(_ => Serve(client));
            }
        }

        static void Serve(TcpClient client)
        {
            try
            {
                using (client)
                using (NetworkStream stream = client.GetStream())
                {
                    client.ReceiveTimeout = 5000;
                    string requestLine = ReadHead(stream);
                    if (requestLine == null) return;
                    string[] parts = requestLine.Split(' ');
                    string method = parts.Length > 0 ? parts[0] : "";
                    string path = parts.Length > 1 ? parts[1] : "/";
                    int query = path.IndexOf('?');
                    if (query >= 0) path = path.Substring(0, query);

                    int status;
                    string type, body;
                    Answer(method, path, out status, out type, out body);
                    byte[] content = Encoding.UTF8.GetBytes(body);
                    string head = "HTTP/1.1 " + status + " " + Reason(status) + "\r\n" +
                                  "Content-Type: " + type + "\r\n" +
                                  "Content-Length: " + (method == "HEAD" ? 0 : content.Length) + "\r\n" +
                                  "Connection: close\r\n\r\n";
                    byte[] headBytes = Encoding.ASCII.GetBytes(head);
                    stream.Write(headBytes, 0, headBytes.Length);
                    if (method != "HEAD") stream.Write(content, 0, content.Length);
                    stream.Flush();
                }
            }
            catch (Exception)
            {
                // A client that went away; nothing to do.
            }
        }

        static void Answer(string method, string path, out int status, out string type, out string body)
        {
            type = "text/plain; charset=utf-8";
            if (s_Down)
            {
                status = 503;
                body = "down";
                return;
            }
            if (method != "GET" && method != "HEAD")
            {
                status = 405;
                body = "method not allowed";
                return;
            }
            string p = path.TrimEnd('/');
            if (p == "")
            {
                status = 200;
                body = "OK";
                return;
            }
            if (string.Equals(p, "/Announcements", StringComparison.OrdinalIgnoreCase))
            {
                string json = s_Announcements;
                if (json == null)
                {
                    string file = Path.Combine(GameServer.DataFolder, "announcements.json");
                    json = File.Exists(file) ? File.ReadAllText(file) : null;
                }
                if (json == null)
                {
                    status = 404;
                    body = "no announcements";
                    return;
                }
                status = 200;
                type = "application/json; charset=utf-8";
                body = json;
                return;
            }
            status = 404;
            body = "not found";
        }

        /// <summary>The request line; the headers are read and dropped (GET has no body).</summary>
        static string ReadHead(Stream stream)
        {
            StringBuilder sb = new StringBuilder();
            string first = null;
            int b;
            while ((b = stream.ReadByte()) >= 0)
            {
                if (b != '\n')
                {
                    sb.Append((char)b);
                    if (sb.Length > 16384) return null;
                    continue;
                }
                string line = sb.ToString().TrimEnd('\r');
                sb.Clear();
                if (first == null)
                {
                    if (line.Length == 0) return null;
                    first = line;
                }
                else if (line.Length == 0) return first;
            }
            return first;
        }

        static string Reason(int status)
        {
            switch (status)
            {
                case 200: return "OK";
                case 404: return "Not Found";
                case 405: return "Method Not Allowed";
                case 503: return "Service Unavailable";
                default: return "Status";
            }
        }
    }
}
