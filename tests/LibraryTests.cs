/*
 * xUnit tests for the shared library: collections, config and log files, path helpers, an ODBC
 * data helper, HTTP page loading, XML item and result files, converters, date and string
 * formatting, enum helpers, MD5 and thumbnails. Each test builds its own inputs. WinDir gives a
 * fresh backslash-style folder, ServeOnce a one-shot loopback HTTP server, and Fruits a three-item
 * list keyed 1 to 3. Only the database test needs outside setup, a TORRINEX_ODBC connection
 * string; the others use temp files, loopback sockets and in-memory values.
 */
using System;
using System.Data;
using System.Drawing;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Torrinex.AF.Collections;
using Torrinex.AF.DAO;
using Torrinex.AF.IO.File;
using Torrinex.AF.Module;
using Torrinex.AF.Serialize.XItem;
using Torrinex.AF.Util;
using Torrinex.AF.Util.Security.Cryptography;
using Xunit;
using Fmt = Torrinex.AF.Util.String.Formatting;
using DateFmt = Torrinex.AF.Util.DateTime.Formatting;

namespace Torrinex.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// A folder in Windows form (backslashes after the temp root), as the library's path helpers expect.
        /// </summary>
        static string WinDir()
        {
            // TrimEnd('/') drops a trailing slash from the temp root, and the Guid's N format, 32
            // hex digits without hyphens, gives each call its own folder.
            return Path.GetTempPath().TrimEnd('/') + "\\torrinex-" + Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// Serves the body once over HTTP on the loopback address and gives the page's URL.
        /// </summary>
        static string ServeOnce(string body)
        {
            // Port 0 asks the system for any free port.
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            new Thread(() =>
            {
                using (TcpClient client = listener.AcceptTcpClient())
                using (NetworkStream stream = client.GetStream())
                {
                    StreamReader reader = new StreamReader(stream);
                    // Discards request lines up to the blank line that ends the headers, so the
                    // reply goes out only after the whole request has arrived.
                    while (reader.ReadLine() != "") { }
                    byte[] content = Encoding.UTF8.GetBytes(body);
                    // Content-Length counts UTF-8 bytes, not characters: "<p>hello 한</p>" is 14
                    // characters but 16 bytes.
                    byte[] head = Encoding.ASCII.GetBytes("HTTP/1.0 200 OK\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " + content.Length + "\r\n\r\n");
                    stream.Write(head, 0, head.Length);
                    stream.Write(content, 0, content.Length);
                }
                // The listener stops after one reply, so each ServeOnce call answers exactly one
                // request.
                listener.Stop();
            }) { IsBackground = true }.Start();
            // The port actually bound is read back from LocalEndpoint after Start.
            return "http://127.0.0.1:" + ((IPEndPoint)listener.LocalEndpoint).Port + "/page";
        }

        static Item3s Fruits()
        {
            // Value0 holds keys "1" to "3", which the prev and next lookups search by.
            return new Item3s(new[] { new Item3 { Value0 = "1", Value1 = "apple" }, new Item3 { Value0 = "2", Value1 = "pear" }, new Item3 { Value0 = "3", Value1 = "plum" } });
        }

        /// <summary>
        /// Trace: Insert(0) gives a, b, c, so c is at index 2. OrderDN(1) swaps b with the item
        /// below, giving a, c, b. OrderUP(1) swaps c with the item above, giving c, a, b.
        /// </summary>
        [Fact]
        public void ItemCollectionKeepsATypedOrderedList()
        {
            ItemCollection<string> list = new ItemCollection<string>();
            list.Add("b");
            list.Add("c");
            list.Insert(0, "a");
            Assert.Equal(2, list.IndexOf("c"));
            Assert.True(list.OrderDN(1));
            Assert.True(list.OrderUP(1));
            Assert.Equal("cab", list[0] + list[1] + list[2]);
            list.Remove("c");
            Assert.False(list.Contains("c"));
            Assert.Equal(2, list.Count);
        }

        [Fact]
        public void ConfigFileIsCreatedAndKeepsValuesOfEachType()
        {
            string file = WinDir() + "\\conf\\app.cfg";
            ConfigFile cfg = new ConfigFile(file);
            // The constructor creates the missing conf folder and a file holding only an empty
            // root element.
            Assert.Equal("<root></root>", File.ReadAllText(file).Trim());

            cfg.SetConfig("Name", "torrinex");
            cfg.SetConfig("Count", 7);
            ConfigFile.SetConfig(file, "On", true);
            // Static and instance calls share one file: Count, written as 7 through cfg, is
            // overwritten with 8 by the static call, and cfg reads 8 back.
            ConfigFile.SetConfig(file, "Count", 8);

            Assert.Equal("torrinex", ConfigFile.GetConfig(file, "Name"));
            Assert.Equal(8, cfg.GetConfig("Count", 0));
            Assert.True(cfg.GetConfig("On", false));
            Assert.True(ConfigFile.GetConfig(file, "On", false));
            Assert.Equal(8, ConfigFile.GetConfig(file, "Count", 0));
        }

        /// <summary>
        /// A missing key reads as "" without a default and as the default with one. Stored text
        /// that parses as no number falls back as well: 5 and -1 for "not a number".
        /// </summary>
        [Fact]
        public void ConfigFileGivesDefaultsForMissingKeysAndBadValues()
        {
            string file = WinDir() + "\\app.cfg";
            ConfigFile.SetConfig(file, "Word", "not a number");
            ConfigFile cfg = new ConfigFile(file);
            Assert.Equal("", cfg.GetConfig("Missing"));
            Assert.Equal(5, cfg.GetConfig("Missing", 5));
            Assert.Equal(5, cfg.GetConfig("Word", 5));
            Assert.True(cfg.GetConfig("Word", true));
            Assert.Equal(-1, ConfigFile.GetConfig(file, "Word", -1));
            Assert.False(ConfigFile.GetConfig(file, "Missing", false));
        }

        [Fact]
        public void LogWriterAppendsLinesCreatingItsFolderAndFile()
        {
            string dir = WinDir();
            LogWriter log = new LogWriter(dir + "\\logs\\run.log");
            Assert.True(log.WriteLog("first"));
            Assert.True(LogWriter.WriteLog(dir + "\\logs\\run.log", "second"));
            // The writer creates the logs folder and file on the first write, and the instance and
            // static writes each append one line in call order.
            Assert.Equal(new[] { "first", "second" }, File.ReadAllLines(dir + "\\logs\\run.log"));

            Assert.True(Torrinex.AF.IO.Dir.Util.CheckAndCreate(dir + "\\a\\b"));
            Assert.True(Directory.Exists(dir + "\\a\\b"));
            // The file helper creates its folder and an empty file of length 0.
            Assert.True(Torrinex.AF.IO.File.Util.CheckAndCreate(dir + "\\c\\empty.txt"));
            Assert.Equal(0, new FileInfo(dir + "\\c\\empty.txt").Length);
        }

        /// <summary>
        /// Each helper returns false for a name with no backslash and creates nothing in the
        /// working folder.
        /// </summary>
        [Fact]
        public void PathHelpersRefuseAPathWithoutABackslash()
        {
            Assert.False(LogWriter.WriteLog("plain.log", "x"));
            Assert.False(Torrinex.AF.IO.Dir.Util.CheckAndCreate(""));
            Assert.False(Torrinex.AF.IO.File.Util.CheckAndCreate("plain.txt"));
            Assert.False(File.Exists("plain.log") || File.Exists("plain.txt"));
        }

        [Fact]
        public void DataHelperRunsSqlAndProceduresThroughOdbc()
        {
            string connection = Environment.GetEnvironmentVariable("TORRINEX_ODBC");
            // Fails with a message rather than skipping when no connection string is set.
            Assert.False(string.IsNullOrEmpty(connection), "TORRINEX_ODBC names no database: run the tests through .ci/check");
            DataHelper db = new DataHelper(DatabaseType.ODBC, connection);
            // Recreates the table and both SQL functions so every run starts from an empty table.
            db.ExecuteNonQuery("DROP TABLE IF EXISTS torrinex_fruit CASCADE; CREATE TABLE torrinex_fruit (id int, name varchar(20))");
            db.ExecuteNonQuery("CREATE OR REPLACE FUNCTION torrinex_add_fruit(n int, s varchar) RETURNS void AS 'INSERT INTO torrinex_fruit VALUES (n, s)' LANGUAGE sql");
            db.ExecuteNonQuery("CREATE OR REPLACE FUNCTION torrinex_fruits(n int) RETURNS SETOF torrinex_fruit AS 'SELECT * FROM torrinex_fruit WHERE id <= n ORDER BY id' LANGUAGE sql");

            // Values bind in the order added to the positional ? markers and stay set until
            // ProcParamClear, so each statement clears before adding its own.
            db.ProcParamAdd("id", 1);
            db.ProcParamAdd("name", "apple");
            Assert.Equal(1, db.ExecuteNonQuery("INSERT INTO torrinex_fruit VALUES (?, ?)"));
            db.ProcParamClear();
            db.ProcParamAdd("n", 2);
            // The quote in "pe'ar" passes as a parameter value and reads back unchanged below.
            db.ProcParamAdd("s", "pe'ar");
            db.ProcExecuteNonQuery("{call torrinex_add_fruit(?, ?)}");
            db.ProcParamClear();

            Assert.Equal(2, db.ExecuteScalar("SELECT count(*) FROM torrinex_fruit", 0));
            db.ProcParamAdd("id", 2);
            Assert.Equal("pe'ar", db.ExecuteScalar("SELECT name FROM torrinex_fruit WHERE id = ?", ""));
            db.ProcParamClear();
            db.ProcParamAdd("id", 9);
            // With id 9 no row matches: the default "none" is returned, and without a default both
            // the scalar and the data set are null.
            Assert.Equal("none", db.ExecuteScalar("SELECT name FROM torrinex_fruit WHERE id = ?", "none"));
            Assert.Null(db.ExecuteScalar("SELECT name FROM torrinex_fruit WHERE id = ?"));
            Assert.Null(db.ExecuteDataSet("SELECT * FROM torrinex_fruit WHERE id = ?"));
            db.ProcParamClear();

            db.ProcParamAdd("n", 2);
            // The scalar is the first column of the first row, id 1 of the two rows returned, and
            // the default's type picks the result: 0 gives the number, "" gives the text "1".
            Assert.Equal(1, db.ProcExecuteScalar("{call torrinex_fruits(?)}", 0));
            Assert.Equal("1", db.ProcExecuteScalar("{call torrinex_fruits(?)}", ""));
            DataSet ds = db.ProcExecuteDataSet("{call torrinex_fruits(?)}");
            // id fills Value0 and name fills Value1; the null third column leaves Value2 as "".
            Item3s items = Item3sUtil.GetDBBindListItems(ds, "id", "name", null);
            Assert.Equal("2", items.ListItems[1].Value0);
            Assert.Equal("pe'ar", items.ListItems[1].Value1);
            Assert.Equal("", items.ListItems[1].Value2);
            db.ProcParamClear();
            // With the parameters cleared, the plain query sees both rows in the adapter's default
            // table name, Table.
            Assert.Equal(2, db.ExecuteDataSet("SELECT * FROM torrinex_fruit").Tables["Table"].Rows.Count);
            db.Dispose();
        }

        /// <summary>
        /// Single quotes are doubled, a null array entry becomes "", and GetPaStr joins with ", "
        /// and leaves a trailing space.
        /// </summary>
        [Fact]
        public void DaoUtilFormatsDatesAndQuotesText()
        {
            Assert.Equal("2021-06-09 18:05:03", Torrinex.AF.DAO.Util.MakeDBDateTimeString(new DateTime(2021, 6, 9, 18, 5, 3)));
            Assert.Equal("it''s", Torrinex.AF.DAO.Util.MakeDBString("it's"));
            Assert.Equal(new[] { "", "a''b" }, Torrinex.AF.DAO.Util.MakeDBString(new string[] { null, "a'b" }));
            Assert.Equal("id, name ", Torrinex.AF.DAO.Util.GetPaStr("id", "name"));
        }

        [Fact]
        public void LoadPageReadsAPageOverHttp()
        {
            // The non-ASCII character checks decoding as the UTF-8 the server declares. An empty
            // URL and a refused connection to loopback port 1 both give "" instead of throwing.
            Assert.Equal("<p>hello 한</p>", PageCall.LoadPage(ServeOnce("<p>hello 한</p>")));
            Assert.Equal("", PageCall.LoadPage(""));
            Assert.Equal("", PageCall.LoadPage("http://127.0.0.1:1/"));
        }

        [Fact]
        public void ResultAndItem3sAreWrittenAndReadBack()
        {
            string dir = Disk.NewDir();
            using (FileStream fs = File.Create(dir + "result.xml"))
                Assert.True(new Results_Writer().WriteItem(fs, new Result(false, "disk full")));
            using (FileStream fs = File.Create(dir + "items.xml"))
                Assert.True(new Item3s_Writer().WriteItem(fs, Fruits()));

            Result result = new Results_Loader().LoadData(dir + "result.xml");
            // A Result made with false reads back with Value "Error" and keeps its message.
            Assert.Equal("Error", result.Value);
            Assert.Equal("disk full", result.Message);
            Item3s items = Item3sUtil.GetListItems(dir + "items.xml");
            Assert.Equal("apple", Item3sUtil.GetFirstItem(items).Value1);
            // Neighbours are found by Value0 key: around "2" they are apple and plum.
            Assert.Equal("apple", Item3sUtil.GetPrevItem(items, "2").Value1);
            Assert.Equal("plum", Item3sUtil.GetNextItem(items, "2").Value1);
            // GetListItems also takes a URL, and the same file served over HTTP yields the same
            // second item.
            Assert.Equal("pear", Item3sUtil.GetListItems(ServeOnce(File.ReadAllText(dir + "items.xml"))).ListItems[1].Value1);
            // A missing file gives null rather than an exception.
            Assert.Null(new Item3s_Loader().LoadData(dir + "missing.xml"));
        }

        /// <summary>
        /// There is nothing before the first key, after the last key, or next to the unknown key
        /// "9", and an empty list has no first item.
        /// </summary>
        [Fact]
        public void PrevAndNextStopAtTheEndsOfTheList()
        {
            Item3s items = Fruits();
            Assert.Null(Item3sUtil.GetPrevItem(items, "1"));
            Assert.Null(Item3sUtil.GetNextItem(items, "3"));
            Assert.Null(Item3sUtil.GetNextItem(items, "9"));
            Assert.Null(Item3sUtil.GetFirstItem(new Item3s()));
        }

        [Fact]
        public void ConvertersGiveDefaultsForWhatTheyCannotRead()
        {
            Assert.Equal(12, Converter.ToInt32("12"));
            // Unreadable numbers give -1, or the given default (3 for null), and a null object's
            // string is null, not "".
            Assert.Equal(-1, Converter.ToInt32("x"));
            Assert.Equal(3, Converter.ToInt32(null, 3));
            Assert.Equal("5", Converter.ToString(5));
            Assert.Null(Converter.ToString(null));
            Assert.Equal(new DateTime(2021, 6, 9), Torrinex.AF.Util.DateTime.Convert.ToDateTime("2021-06-09"));
            // An unreadable date falls back to the current time, so only closeness to now, within
            // a minute, is checked.
            Assert.True((DateTime.Now - Torrinex.AF.Util.DateTime.Convert.ToDateTime("no date")).Duration() < TimeSpan.FromMinutes(1));
        }

        [Fact]
        public void DatesAreFormattedAsIso8601AndRfc1123()
        {
            DateTime local = new DateTime(2021, 6, 9, 10, 18, 14, DateTimeKind.Local);
            string iso = DateFmt.GetDtFormatISO8601(local);
            // The ISO string carries the local offset, and parsing it gives back the same local
            // time.
            Assert.Matches(@"^2021-06-09T10:18:14[+-]\d\d:\d\d$", iso);
            Assert.Equal(local, DateTimeOffset.Parse(iso).LocalDateTime);

            DateTime utc = new DateTime(2021, 6, 9, 10, 18, 14, DateTimeKind.Utc);
            string rfc = DateFmt.GetDtFormatRFC1123(utc);
            // A UTC time is written with day and month names and GMT, and parsing with the en-US
            // culture restores the same UTC instant.
            Assert.Equal("Wed, 09 Jun 2021 10:18:14 GMT", rfc);
            Assert.Equal(utc, Torrinex.AF.Util.DateTime.Convert.ConvertRFC1123ToDateTime(rfc, "en-US").ToUniversalTime());
            Assert.Equal("2021/06", DateFmt.GetDateTimeString(utc, "yyyy/MM"));

            System.Globalization.CultureInfo machine = Thread.CurrentThread.CurrentCulture;
            // The thread culture is switched away from en-US to check the empty-string fallback to
            // now under another culture; finally restores it for later tests on this thread.
            Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("ko-KR");
            try
            {
                Assert.True((DateTime.Now - Torrinex.AF.Util.DateTime.Convert.ConvertRFC1123ToDateTime("", "en-US")).Duration() < TimeSpan.FromMinutes(1));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = machine;
            }
        }

        [Fact]
        public void EnumUtilsParseNameAndGrowArrays()
        {
            Assert.Equal(DatabaseType.ODBC, Torrinex.AF.Util.Enum.Utils<DatabaseType>.GetTypeEnum("ODBC"));
            Assert.Equal(DatabaseType.Sql, Torrinex.AF.Util.Enum.Utils<DatabaseType>.GetTypeEnum("Oracle"));
            Assert.Equal("ASC", Torrinex.AF.Util.Enum.Utils<OrderType>.GetTypeString(OrderType.ASC));
            // ArrayAdd treats null as an empty array and appends at the end: null plus DESC gives
            // [DESC], then plus ASC gives [DESC, ASC].
            OrderType[] orders = Torrinex.AF.Util.Enum.Utils<OrderType>.ArrayAdd(null, OrderType.DESC);
            Assert.Equal(new[] { OrderType.DESC, OrderType.ASC }, Torrinex.AF.Util.Enum.Utils<OrderType>.ArrayAdd(orders, OrderType.ASC));
        }

        [Fact]
        public void Md5GivesTheKnownDigest()
        {
            Assert.Equal("900150983CD24FB0D6963F7D28E17F72", MD5.Encript("abc"));
            // Digests are 32 uppercase hex digits, and the non-ASCII input also pins the text
            // encoding used before hashing.
            Assert.Equal("52B8C54AB4EA672EE6CDFDFEF0A31DB4", MD5.Encript("한글"));
        }

        [Fact]
        public void StringsAreCutCountedAndMarkedUp()
        {
            Assert.Equal("abc", Fmt.GetStringCut("abcdef", 3));
            Assert.Equal("ab", Fmt.GetStringCut("ab", 3));
            // Wide characters count two bytes each: 2 + 2 for the two wide characters plus 3 gives
            // 7.
            Assert.Equal(7, Fmt.GetStringByteCount("한글abc"));
            Assert.Equal("<b>x</b>", Fmt.RegExReplace("<i>x</i>", "i>", "b>"));
            // Only the named tag is escaped, and the b tag stays markup.
            Assert.Equal("&lt;script&gt;a&lt;/script&gt;<b>b</b>", Fmt.TagReplace("<script>a</script><b>b</b>", "script"));
            Assert.Equal("&lt;b&gt;", Fmt.Tag2Text("<b>"));
            Assert.Equal("ab", Fmt.RemoveAllTag("<p class='x'>a</p><br/>b"));
            // The URL becomes a link with the given target, and its < and > are escaped in both
            // the href and the text.
            Assert.Equal("go <a href='http://a.b/?q=&lt;1&gt;' target='_blank'>http://a.b/?q=&lt;1&gt;</a>", Fmt.LinkURL("go http://a.b/?q=<1>", "_blank"));
            Assert.Equal("<a href='mailto:me@a.b'>me@a.b</a>", Fmt.LinkEmail("me@a.b"));
            // The <br/> goes after the newline, which is kept.
            Assert.Equal("a\n<br/>b", Fmt.NL2BR("a\nb"));
            Assert.Equal("a, b, c ", Fmt.GetPaStr("a", "b", "c"));
        }

        [Fact]
        public void ByteCutCountsWideCharactersTwiceWithAndWithoutDots()
        {
            // Without dots the cut fills the limit exactly: 2 + 2 + 1 bytes gives "한글a".
            Assert.Equal("한글a", Fmt.GetStringByteCut("한글abc", 5, false));
            // The dots count toward the limit: 3 letters plus 2 dots make 5.
            Assert.Equal("abc..", Fmt.GetStringByteCut("abcdefghijkl", 5));
            // 2 bytes plus two dots is 4, and adding the next wide character would make 6, which
            // is over 5.
            Assert.Equal("한..", Fmt.GetStringByteCut("한글abc", 5, true));
            Assert.Equal("abcde", Fmt.GetStringByteCut("abcde", 5, true));
            Assert.Equal("", Fmt.GetStringByteCut("", 5));
        }

        [Fact]
        public void ThumbnailKeepsTheAspectWithinTheBox()
        {
            using (Bitmap wide = new Bitmap(200, 100))
            using (System.Drawing.Image thumb = Torrinex.AF.Drawing.Image.GetThumbnail(wide, 50, 50))
                Assert.Equal(new Size(50, 25), thumb.Size);
            using (Bitmap wide = new Bitmap(200, 100))
            using (System.Drawing.Image thumb = Torrinex.AF.Drawing.Image.GetThumbnail(wide, 300, 50))
                Assert.Equal(new Size(100, 50), thumb.Size);
            using (Bitmap small = new Bitmap(20, 40))
            using (System.Drawing.Image thumb = Torrinex.AF.Drawing.Image.GetThumbnail(small, 50, 50))
                Assert.Equal(new Size(20, 40), thumb.Size);
        }
    }
}
