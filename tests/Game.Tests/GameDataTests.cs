/*
 * Runs the game's data fetch against a local data server. A module initializer fixes FGameDB's
 * server URL to a free loopback port before any test. StartServer writes info, ad and news XML and
 * a JPEG into a temporary folder and serves that folder; Dispose stops the server and deletes the
 * folder. The fetch tests boot, check FGameDB's data and events, then Reload without the server to
 * show the data comes from the cache. The parse tests reach FGameDB's parsers through the
 * ParsingGameDB subclass, with no server.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using UnityEngine;
using Xunit;
using static FGameDB.DataParseResult;

namespace Game.Tests
{
    /// <summary>FGameDB's parsers, for the rules the jobs rest on.</summary>
    public class ParsingGameDB : FGameDB
    {
        /// <summary>
        /// Public passthroughs to FGameDB's parsers, which the parse tests call on literal XML.
        /// </summary>
        public DataParseResult Info(string xml) { return ParseGameInfo(xml); }
        public DataParseResult Ad(string xml) { return ParseAdInfo(xml); }
        public DataParseResult News(string xml) { return ParseNewsInfo(xml); }
    }

    /// <summary>Jobs 12 (game data) and 4 (news) against the data server stand-in on a free loopback port, and the parse rules.</summary>
    public class GameDataTests : TestBase
    {
        /// <summary>
        /// Chosen once, when the class is first used; the module initializer and every test share
        /// it.
        /// </summary>
        static readonly int port = FreePort();
        const string Info = "<r><v>2</v><o n=\"gamever\">1.1</o><o n=\"coins\">50</o><o n=\"scale\">0.25</o></r>";
        /// <summary>
        /// StartServer replaces PORT with the real port when it writes the file; ad a has the lower
        /// p.
        /// </summary>
        const string Ad = "<r><v>1</v><a i=\"http://127.0.0.1:PORT/knights/pic.jpg\" u=\"https://ads/b\" p=\"2\"/>" +
            "<a i=\"http://127.0.0.1:PORT/knights/pic.jpg\" u=\"https://ads/a\" p=\"1\"/></r>";
        const string News = "<r><ts>1</ts><n i=\"1\" o=\"1\" t=\"Moat open\" iu=\"http://127.0.0.1:PORT/knights/pic.jpg\" xu=\"https://news/moat\">a</n>" +
            "<n i=\"2\" o=\"2\" t=\"Darts night\" iu=\"http://127.0.0.1:PORT/knights/pic.jpg\" xu=\"https://news/darts\">b</n></r>";
        /// <summary>
        /// Both items with the 32x16 test image, as the News panel prints them.
        /// </summary>
        const string NewsShown = "NewsItem: Moat open, image 32x16\n  NewsItem: Darts night, image 32x16";
        /// <summary>
        /// A new folder for each test instance, deleted in Dispose.
        /// </summary>
        readonly string folder = Path.Combine(Path.GetTempPath(), "gamedata-" + Guid.NewGuid().ToString("N"));
        GameDataServer.Server server;

        static int FreePort()
        {
            // Port 0 lets the system pick a free port, which is read back and then released for
            // the server to take.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int free = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return free;
        }

        /// <summary>FGameDB reads GAMEDATA_SERVER_URL once, when its type is first used: before any test, it is pointed at the
        /// port these tests start the server on; the setting is then unset, so the host fetches only in a test that sets it.</summary>
        [ModuleInitializer]
        internal static void PointTheGameAtTheTestServer()
        {
            Environment.SetEnvironmentVariable("GAMEDATA_SERVER_URL", "http://127.0.0.1:" + port + "/");
            // Forces FGameDB's static constructor to run now, while the variable is set, so it
            // keeps this URL.
            RuntimeHelpers.RunClassConstructor(typeof(FGameDB).TypeHandle);
            Environment.SetEnvironmentVariable("GAMEDATA_SERVER_URL", null);
        }

        /// <summary>The server on folder/knights (info, ad, news and a 32x16 image), and the setting that points the game at it.</summary>
        void StartServer()
        {
            // The files sit under knights/, the path that the URLs in the XML use.
            string dir = Directory.CreateDirectory(Path.Combine(folder, "knights")).FullName;
            foreach (var (name, xml) in new[] { ("info.xml", Info), ("ad.xml", Ad), ("news.xml", News) })
                File.WriteAllText(Path.Combine(dir, name), xml.Replace("PORT", port.ToString()));
            File.WriteAllBytes(Path.Combine(dir, "pic.jpg"), new Texture2D(32, 16).EncodeToJPG());
            server = new GameDataServer.Server(port, folder);
            // Sets the variable back to the URL FGameDB captured, so this test's boot fetches from
            // the server.
            Environment.SetEnvironmentVariable("GAMEDATA_SERVER_URL", FGameDB.GAMEDATADB_SERVER_URL);
        }

        void StopServer()
        {
            server.Dispose();
            server = null;
            Environment.SetEnvironmentVariable("GAMEDATA_SERVER_URL", null);
        }

        public override void Dispose()
        {
            if (server != null) StopServer();
            base.Dispose();
            // A folder that cannot be deleted is left behind rather than failing the test.
            try { Directory.Delete(folder, true); } catch (IOException) { }
        }

        [Fact]
        public void GameDataIsFetchedAtBootCachedPerPlatformAndReadFromTheCacheWithoutTheServer()
        {
            StartServer();
            int info = 0, ads = 0, news = 0;
            FGameDB.onGameInfoUpdate += () => info++;
            FGameDB.onAdInfoUpdate += () => ads++;
            FGameDB.onNewsInfoUpdate += () => news++;
            Boot();
            // Boot fires each update event once.
            Assert.Equal((1, 1, 1), (info, ads, news));
            // The news cache is written to the Android platform path.
            Assert.True(File.Exists(FGameDB.LocalNewsInfoPath(FGameDB.Platform.Android)));
            AssertServersData();
            StopServer();
            // With the server stopped, a reload shows the same data, read from the cache.
            Reload();
            AssertServersData();

            static void AssertServersData()
            {
                Assert.Equal(("1.1", 50, 0.25f), (FGameDB.GetString("gamever"), FGameDB.GetInt("coins"), FGameDB.GetFloat("scale")));
                // gamever 1.1 makes NewGameVersionAvailable true.
                Assert.True(FGameDB.sharedDB.NewGameVersionAvailable);
                // Ads are ordered by p: ads/a, with p 1, comes before ads/b, with p 2, though it
                // is second in the file.
                Assert.Equal(new[] { "https://ads/a", "https://ads/b" }, FGameDB.AdInfoList.Select(a => a.linkURL));
                Assert.Equal(new[] { "Moat open", "Darts night" }, FGameDB.sharedDB.newsList.Select(n => n.title));
            }
        }

        [Fact]
        public void NewsPanelShowsEachNewsWithItsImageCachedForTheNextRunAndAClickOpensItsLink()
        {
            StartServer();
            Boot();
            Do("click Close", "click News", "wait 1");
            Assert.Contains(NewsShown, Screen.Replace("\r", ""));
            // OpenURL writes to the console, so the output is captured and the console is restored
            // even if the click throws.
            TextWriter console = Console.Out;
            var output = new StringWriter();
            Console.SetOut(output);
            try { Do("click NewsItem"); } finally { Console.SetOut(console); }
            Assert.Contains("Application.OpenURL: https://news/moat", output.ToString());
            Do("click Back", "click News");   // each showing saves the news, now with their image files
            StopServer();
            Reload();
            Do("click Close", "click News", "wait 1");
            Assert.Contains(NewsShown, Screen.Replace("\r", ""));
        }

        [Fact]
        public void AnUnchangedVersionIsDataUnchangedAndMalformedXmlIsAnError()
        {
            var db = new GameObject("DB").AddComponent<ParsingGameDB>();
            // The second info keeps version 2, so its changed coins are ignored and coins stays
            // 50; the cut-off XML is an Error.
            Assert.Equal(new[] { DataUpdated, DataUnchanged, Error }, new[] { db.Info(Info), db.Info(Info.Replace("50", "60")), db.Info("<r><v>3</v>") });
            Assert.Equal(50, db.GameInfo.GetInt("coins"));
            // The same ad version 1 counts as unchanged, so the first link stays ads/a.
            Assert.Equal(new[] { DataUpdated, DataUnchanged, Error }, new[] { db.Ad(Ad), db.Ad(Ad.Replace("ads/a", "ads/c")), db.Ad("<r><v>2<") });
            Assert.Equal("https://ads/a", db.AdInfo[0].linkURL);
            // News with the same ts of 1 counts as unchanged, and the two items stay.
            Assert.Equal(new[] { DataUpdated, DataUnchanged, Error }, new[] { db.News(News), db.News("<r><ts>1</ts></r>"), db.News("<r><n i=\"3\"") });
            Assert.Equal(2, db.newsList.Count);
        }

        [Fact]
        public void NewsKeepTheOrderTheServerSendsThem()
        {
            var db = new GameObject("DB").AddComponent<ParsingGameDB>();
            db.News("<r><n i=\"7\" o=\"2\" t=\"B\">b</n><n o=\"1\" t=\"no id\">-</n><n i=\"3\" o=\"1\" t=\"A\">a</n></r>");
            // The item without an i attribute is dropped, and the rest keep file order even though
            // o runs 2 then 1.
            Assert.Equal(new[] { (7, 2, "B"), (3, 1, "A") }, db.newsList.Select(n => (n.id, n.order, n.title)));
        }
    }
}
