// Stand-in for the online joke service: an HTTP server on 127.0.0.1 answering the three requests the
// app makes, computed from its data file. The app's hosts do not resolve here, so requests arrive
// through http_proxy in proxy form (an absolute URI in the request line); only the path and query
// count. Settings: JOKESERVICE_PORT (8123) and JOKESERVICE_DATA (jokes.xml beside the program).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Xml.Linq;

namespace JokeService
{
    public sealed class Server : IDisposable
    {
        const int PageSize = 5;
        readonly XElement data;
        readonly TcpListener listener;

        public Server(int port, string dataFile)
        {
            data = XElement.Load(dataFile);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            new Thread(Accept) { IsBackground = true }.Start();
        }

        public int Port
        {
            get { return ((IPEndPoint)listener.LocalEndpoint).Port; }
        }

        void Accept()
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

        void Serve(TcpClient client)
        {
            using (client)
            using (NetworkStream stream = client.GetStream())
            {
                var reader = new StreamReader(stream, Encoding.ASCII);
                string[] request = (reader.ReadLine() ?? "").Split(' ');
                while (!string.IsNullOrEmpty(reader.ReadLine()))
                {
                }
                XElement answer = request.Length < 2 ? null : Answer(new Uri(new Uri("http://localhost"), request[1]));
                byte[] body = Encoding.UTF8.GetBytes(answer == null ? "" : answer.ToString());
                byte[] head = Encoding.ASCII.GetBytes((answer == null ? "HTTP/1.1 404 Not Found" : "HTTP/1.1 200 OK")
                    + "\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
                stream.Write(head, 0, head.Length);
                stream.Write(body, 0, body.Length);
            }
        }

        /// <summary>The answer to a request, or null for an unknown path, cid, page or id (404).</summary>
        public XElement Answer(Uri uri)
        {
            var query = uri.Query.TrimStart('?').Split('&').Select(p => p.Split(new[] { '=' }, 2))
                .Where(p => p.Length == 2).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p[1]));
            string id, cid, page;
            if (uri.AbsolutePath.EndsWith("/android3/vmschannel.xml.php"))
                return new XElement("channels", data.Elements("channel").Select(c => new XElement("item",
                    new XElement("channelname", (string)c.Attribute("name")),
                    new XElement("cid", (string)c.Attribute("cid")),
                    new XElement("count", c.Elements("joke").Count()))));
            if (uri.AbsolutePath.EndsWith("/android3/vmslist.xml.php") && query.TryGetValue("cid", out cid) && query.TryGetValue("page", out page))
            {
                XElement channel = data.Elements("channel").FirstOrDefault(c => (string)c.Attribute("cid") == cid);
                int number;
                if (channel == null || !int.TryParse(page, out number))
                    return null;
                var jokes = channel.Elements("joke").ToList();
                int pageCount = Math.Max(1, (jokes.Count + PageSize - 1) / PageSize);
                if (number < 1 || number > pageCount)
                    return null;
                return new XElement("list", new XElement("curpage", number), new XElement("pagecount", pageCount),
                    jokes.Skip((number - 1) * PageSize).Take(PageSize).Select(j => new XElement("item",
                        new XElement("id", (string)j.Attribute("id")),
                        new XElement("content", j.Value),
                        new XElement("author", (string)j.Attribute("author")),
                        new XElement("date", (string)j.Attribute("date")))));
            }
            if (uri.AbsolutePath.EndsWith("/android2/vmsg.xml.php") && query.TryGetValue("id", out id))
            {
                XElement joke = data.Descendants("joke").FirstOrDefault(j => (string)j.Attribute("id") == id);
                if (joke == null)
                    return null;
                XElement last = joke.ElementsBeforeSelf("joke").LastOrDefault();
                XElement next = joke.ElementsAfterSelf("joke").FirstOrDefault();
                return new XElement("sms",
                    new XElement("content", joke.Value),
                    new XElement("author", (string)joke.Attribute("author")),
                    new XElement("date", (string)joke.Attribute("date")),
                    new XElement("collectnum", (string)joke.Attribute("collectnum")),
                    new XElement("lastid", last == null ? "0" : (string)last.Attribute("id")),
                    new XElement("nextid", next == null ? "0" : (string)next.Attribute("id")));
            }
            return null;
        }

        public void Dispose()
        {
            listener.Stop();
        }

        static void Main()
        {
            int port = int.Parse(Environment.GetEnvironmentVariable("JOKESERVICE_PORT") ?? "8123");
            string dataFile = Environment.GetEnvironmentVariable("JOKESERVICE_DATA")
                ?? Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "jokes.xml");
            using (new Server(port, dataFile))
            {
                Console.WriteLine("JokeService on 127.0.0.1:" + port);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
