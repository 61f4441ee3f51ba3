// Stand-in for the game's data server, the PHP scripts under FGameDB.GAMEDATADB_SERVER_URL: on 127.0.0.1:PORT it answers
// gamedata_info.php, gamedata_ad.php and gamedata_news.php with the XML of info.xml, ad.xml and news.xml from FOLDER/<g>/<p>/,
// else FOLDER/<g>/ (g the game identifier, p the platform number of the query). Info and ad: a query whose version v is the
// file's /r/v gets <r><v>V</v></r> (FGameDB reads it as unchanged), else the file. News: a query whose ts is the file's /r/ts
// gets <r><ts>TS</ts></r> (no news: unchanged), else the file with its first n news items (n from the query). Any other path
// is the file of that path under FOLDER (news images). Usage: dotnet run --project stubs/GameDataServer -- PORT FOLDER
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace GameDataServer
{
    public sealed class Server : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        readonly string folder;

        public static void Main(string[] args)
        {
            if (args.Length != 2) { Console.WriteLine("usage: GameDataServer PORT FOLDER"); return; }
            using (var server = new Server(int.Parse(args[0]), args[1]))
            {
                Console.WriteLine("Game data server on http://127.0.0.1:" + args[0] + "/ serving " + server.folder);
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public Server(int port, string folder)
        {
            this.folder = Path.GetFullPath(folder);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        public void Dispose() { listener.Close(); }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext c;
                try { c = listener.GetContext(); } catch (Exception) { return; }
                HttpListenerRequest q = c.Request;
                string script = q.Url.AbsolutePath.Split('/').Last();
                string[] names = { "gamedata_info.php", "gamedata_ad.php", "gamedata_news.php" };
                byte[] body = null;
                if (!names.Contains(script)) body = ReadFile(q.Url.AbsolutePath);
                else if (FindXml(q.QueryString["g"], q.QueryString["p"], script.Replace("gamedata_", "").Replace(".php", ".xml")) is string xml)
                    body = Encoding.UTF8.GetBytes(Answer(script, File.ReadAllText(xml), q.QueryString["v"], q.QueryString["ts"], q.QueryString["n"]));
                c.Response.StatusCode = body == null ? 404 : 200;
                c.Response.ContentType = names.Contains(script) ? "text/xml; charset=utf-8" : "application/octet-stream";
                Console.WriteLine(q.HttpMethod + " " + q.Url.PathAndQuery + " -> " + c.Response.StatusCode);
                if (body != null) c.Response.OutputStream.Write(body, 0, body.Length);
                c.Response.Close();
            }
        }

        /// <summary>The file FOLDER/g/p/name, else FOLDER/g/name; null if neither is there.</summary>
        string FindXml(string g, string p, string name)
        {
            int platform = int.TryParse(p, out int n) ? n : -1;
            return new[] { Path.Combine(folder, g ?? "", platform.ToString(), name), Path.Combine(folder, g ?? "", name) }.FirstOrDefault(File.Exists);
        }

        byte[] ReadFile(string urlPath)
        {
            string path = Path.Combine(folder, Uri.UnescapeDataString(urlPath).TrimStart('/'));
            return File.Exists(path) ? File.ReadAllBytes(path) : null;
        }

        /// <summary>What the script answers from its file's text to a query with version v, news timestamp ts and news count n.</summary>
        static string Answer(string script, string text, string v, string ts, string n)
        {
            var doc = new XmlDocument();
            doc.LoadXml(text);
            if (script != "gamedata_news.php")
            {
                string version = doc.SelectSingleNode("/r/v")?.InnerText;
                return version != null && version == v ? "<r><v>" + SecurityElement.Escape(version) + "</v></r>" : text;
            }
            string stamp = doc.SelectSingleNode("/r/ts")?.InnerText;
            if (stamp != null && stamp == ts) return "<r><ts>" + SecurityElement.Escape(stamp) + "</ts></r>";
            if (int.TryParse(n, out int count))
                foreach (XmlNode item in doc.SelectNodes("/r/n").Cast<XmlNode>().Skip(count).ToList()) item.ParentNode.RemoveChild(item);
            return doc.OuterXml;
        }
    }
}
