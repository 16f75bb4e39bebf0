// Stand-in for the EvraTro WiFi camera (not its firmware), all on 127.0.0.1: it answers discovery
// (UDP 8089), takes logins and logouts and tells logged-in clients when its photos folder holds
// photos not yet listed (TCP 8081), and serves the media list and the photo files (HTTP 8080).
// Messages are one JSON object a datagram or a line. Usage: EvraTroDevice.exe <photos folder>
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web.Script.Serialization;

namespace EvraTroDevice
{
    public class Camera : IDisposable
    {
        public const string Ssid = "EvraTro-5G-A1B2";
        public const string Version = "2.0.3";
        private static readonly JavaScriptSerializer Json = new JavaScriptSerializer();
        private readonly string folder;
        private readonly HashSet<string> listed = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        private readonly List<StreamWriter> clients = new List<StreamWriter>();
        private readonly UdpClient udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, 8089));
        private readonly TcpListener tcp = new TcpListener(IPAddress.Loopback, 8081);
        private readonly HttpListener http = new HttpListener();
        private volatile bool stopped;

        public Camera(string folder)
        {
            this.folder = folder;
            tcp.Start();
            http.Prefixes.Add("http://127.0.0.1:8080/");
            http.Start();
            Run(() => { while (true) { Discovery(); } });
            Run(() => { while (true) { TcpClient client = tcp.AcceptTcpClient(); Run(() => Serve(client)); } });
            Run(() => { while (true) { Answer(http.GetContext()); } });
            Run(Watch);
        }

        public int Logins
        {
            get { lock (clients) { return clients.Count; } }
        }

        public static void Main(string[] args)
        {
            Directory.CreateDirectory(args[0]);
            new Camera(args[0]);
            Console.WriteLine("EvraTro camera stand-in, WiFi " + Ssid + ", photos from " + Path.GetFullPath(args[0]) + " (Ctrl+C stops it)");
            Thread.Sleep(Timeout.Infinite);
        }

        public void Dispose()
        {
            stopped = true;
            udp.Close();
            tcp.Stop();
            http.Close();
            lock (clients) { clients.ForEach(c => c.BaseStream.Close()); }
        }

        private void Run(Action loop)
        {
            new Thread(() =>
            {
                try { loop(); }
                catch (Exception ex) when (stopped || ex is IOException) { }
            }) { IsBackground = true }.Start();
        }

        private void Discovery()
        {
            IPEndPoint remote = null;
            udp.Receive(ref remote);
            Console.WriteLine("discovery from " + remote);
            byte[] reply = Encoding.UTF8.GetBytes(Json.Serialize(new { ssid = Ssid, version = Version }));
            udp.Send(reply, reply.Length, remote);
        }

        private void Serve(TcpClient client)
        {
            var reader = new StreamReader(client.GetStream());
            var writer = new StreamWriter(client.GetStream()) { AutoFlush = true };
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    var message = Json.Deserialize<Dictionary<string, object>>(line);
                    if ((string)message["cmd"] == "login")
                    {
                        bool ok = (string)message["ssid"] == Ssid;
                        Console.WriteLine("login " + (ok ? "accepted" : "refused") + ", ssid=" + message["ssid"]);
                        lock (clients)
                        {
                            writer.WriteLine(Json.Serialize(new { result = ok ? "ok" : "fail" }));
                            if (ok) { clients.Add(writer); }
                        }
                    }
                    else if ((string)message["cmd"] == "logout")
                    {
                        Console.WriteLine("logout");
                        break;
                    }
                }
            }
            finally
            {
                lock (clients) { clients.Remove(writer); }
                client.Close();
            }
        }

        private FileInfo[] NewPhotos()
        {
            lock (listed)
            {
                return new DirectoryInfo(folder).GetFiles().Where(f => !listed.Contains(f.Name)).OrderBy(f => f.Name).ToArray();
            }
        }

        // Tells the clients once the new photos have stopped changing for one look.
        private void Watch()
        {
            string last = "", told = "";
            while (!stopped)
            {
                Thread.Sleep(500);
                string now = string.Join("|", NewPhotos().Select(f => f.Name + ":" + f.Length));
                lock (clients)
                {
                    if (now != "" && now == last && now != told && clients.Count > 0)
                    {
                        Console.WriteLine("new photos: " + now);
                        clients.ForEach(c => c.WriteLine("{\"cmd\":\"new_photos\"}"));
                        told = now;
                    }
                }
                last = now;
            }
        }

        private void Answer(HttpListenerContext context)
        {
            string path = context.Request.Url.AbsolutePath;
            string file = Path.Combine(folder, Path.GetFileName(path));
            Console.WriteLine(context.Request.HttpMethod + " " + path);
            byte[] body = new byte[0];
            if (context.Request.HttpMethod == "POST" && path == "/app/camera/media/list")
            {
                FileInfo[] photos = NewPhotos();
                var pathList = photos.GroupBy(f => Path.GetFileNameWithoutExtension(f.Name), StringComparer.OrdinalIgnoreCase)
                    .Select(g => new { rawPath = Url(g.FirstOrDefault(f => !IsJpeg(f))), imgPath = Url(g.FirstOrDefault(IsJpeg)) });
                body = Encoding.UTF8.GetBytes(Json.Serialize(new { data = new { pathList } }));
                lock (listed) { listed.UnionWith(photos.Select(f => f.Name)); }
                context.Response.ContentType = "application/json";
            }
            else if (File.Exists(file))
            {
                body = File.ReadAllBytes(file);
            }
            else
            {
                context.Response.StatusCode = 404;
            }
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private static bool IsJpeg(FileInfo file)
        {
            return file.Extension.Equals(".jpg", StringComparison.OrdinalIgnoreCase) || file.Extension.Equals(".jpeg", StringComparison.OrdinalIgnoreCase);
        }

        private static string Url(FileInfo file)
        {
            return file == null ? "" : "http://127.0.0.1:8080/media/" + file.Name;
        }
    }
}
