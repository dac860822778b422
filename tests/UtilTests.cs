/*
 * Runs xUnit facts over the Util helpers and the Csv writer. Each fact stands alone and gets fresh
 * setup from Env.Init, with temporary folders from Env.TempDir. The checks cover string validation
 * and conversion, date formatting, the NW7 check digit, escaping and byte splitting, mapping rows
 * to models and JSON, and file handling. They also cover HTTP download from a python http.server
 * child process, process lookup and kill, screen helpers run through Ui.Run, and Shift_JIS CSV
 * output from grids and tables.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Util の検査・変換（ジョブ 16）、ファイル・ダウンロード・画面補助（ジョブ 17）、Csv（ジョブ 18）
    /// </summary>
    public class UtilTests
    {
        /// <summary>
        /// xUnit builds a new instance for every fact, so Env.Init runs before each test, not once
        /// per class.
        /// </summary>
        public UtilTests() => Env.Init();

        [Fact]
        public void ChecksFollowTheirRules()
        {
            Assert.True(Util.IsNumeric("0123"));
            // IsNumeric accepts only digit strings: a sign or an empty string gives false, while
            // leading zeros pass.
            Assert.False(Util.IsNumeric("-1"));
            Assert.False(Util.IsNumeric(""));
            Assert.True(Util.IsVarchar("aZ9"));
            Assert.False(Util.IsVarchar("a-"));
            // LenB counts bytes, not characters: one byte for the Latin letter plus two for the
            // kana gives 3.
            Assert.Equal(3, Util.LenB("aあ"));
            Assert.True(Util.IsDecimal("1.5"));
            Assert.False(Util.IsDecimal("x"));
            Assert.True(Util.IsIPAddress("192.168.0.255"));
            // Each group must be in 0–255, and exactly four groups are required.
            Assert.False(Util.IsIPAddress("256.1.1.1"));
            Assert.False(Util.IsIPAddress("1.2.3"));
            // 桁の多すぎる組は例外でなく false
            Assert.False(Util.IsIPAddress("1.2.3.12345678901"));
            // Only the dotted-quad shape is checked, because the actual address depends on the
            // host.
            Assert.Matches(@"^\d+\.\d+\.\d+\.\d+$", Util.GetIpAddr());
        }

        [Fact]
        public void ConversionsGiveZeroForBlankAndMinusOneForJunk()
        {
            Assert.Equal("", Util.GetStr(null));
            Assert.Equal(0, Util.GetInt(DBNull.Value));
            // Whitespace-only input counts as blank and maps to 0, the same as DBNull.
            Assert.Equal(0, Util.GetInt(" "));
            // A value beyond int range is treated as junk and gives -1, while GetLng on the next
            // line accepts it.
            Assert.Equal(-1, Util.GetInt("3000000000"));
            Assert.Equal(3000000000L, Util.GetLng("3000000000"));
            Assert.Equal(-1, Util.GetLng("x"));
            Assert.Equal(1.5, Util.GetDouble("1.5"));
            Assert.Equal(-1m, Util.GetDecimal("x"));
            // DBNull gives null, but an unparsable string throws FormatException rather than
            // returning a sentinel.
            Assert.Null(Util.GetDateTime(DBNull.Value));
            Assert.Equal(new DateTime(2026, 7, 1), Util.GetDateTime("2026/07/01"));
            Assert.Throws<FormatException>(() => Util.GetDateTime("x"));
            // Unlike GetInt, Num returns 0 for junk instead of -1.
            Assert.Equal(12, Util.Num("12"));
            Assert.Equal(0, Util.Num("x"));
        }

        [Fact]
        public void DateFormatsAndCheckDigitAndEscapes()
        {
            // Eight digits are split into year, month and day with the chosen delimiter, a slash
            // by default, and six-digit input comes back unchanged.
            Assert.Equal("2026/07/01", Util.GetDateFormat("20260701"));
            Assert.Equal("2026年07月01日", Util.GetDateFormat("20260701", DateDelimiter.Japanese));
            Assert.Equal("2026-07-01", Util.GetDateFormat("20260701", DateDelimiter.Hyphen));
            Assert.Equal("2026.07.01", Util.GetDateFormat("20260701", DateDelimiter.Dot));
            Assert.Equal("202607", Util.GetDateFormat("202607"));
            // Surrounding spaces are trimmed and a two-digit year is widened to four, while an
            // already formatted date passes through.
            Assert.Equal("2026/07/01", Util.StrToDateFormat(" 260701 "));
            Assert.Equal("2026/07/01", Util.StrToDateFormat("2026/07/01"));

            // A=16, 1, 2, 3, A=16：合計 38 → 16 - 38 % 16 = 10 → "-"
            Assert.Equal("-", Util.Set_NW7_CheckDigit("123", "A", "A"));
            // With an empty body the sum is 16 + 16 = 32, a multiple of 16, which yields "0"
            // rather than 16.
            Assert.Equal("0", Util.Set_NW7_CheckDigit("", "A", "A"));

            // Both comma and percent are encoded, and encoding the percent itself is what lets
            // unescape round-trip.
            Assert.Equal("a%2Cb%25", Util.CcEscape("a,b%"));
            // Unescape decodes one level only, so "%252C" becomes the literal text "%2C", not a
            // comma.
            Assert.Equal("%2C", Util.CcUnescape("%252C"));
            Assert.Equal("a,b%", Util.CcUnescape(Util.CcEscape("a,b%")));
            Assert.Equal("", Util.CcEscape(null));

            // Pieces are cut at a width of 4 bytes: "あい" is 2+2, "うab" is 2+1+1, and the leftover
            // "c" forms the last piece.
            Assert.Equal(new[] { "あい", "うab", "c" }, Util.SplitB("あいうabc", 4));
            // A two-byte character that cannot fit in width 1 produces an empty piece first and
            // moves to the next piece, and null yields an empty array.
            Assert.Equal(new[] { "", "あ" }, Util.SplitB("あ", 1));
            Assert.Empty(Util.SplitB(null, 4));
        }

        [Fact]
        public void ModelsAndJson()
        {
            // Columns user_id and USER_NM fill UserId and UserNm, so the match ignores case and
            // underscores; OTHER has no property and causes no error, and DBNull leaves the
            // property null.
            var dt = new DataTable();
            dt.Columns.Add("user_id");
            dt.Columns.Add("USER_NM");
            dt.Columns.Add("OTHER");
            dt.Rows.Add("u1", DBNull.Value, "x");
            dt.Rows.Add("u2", "名前", "y");
            List<UserEntity> users = Util.ConvertToModelList<UserEntity>(dt);
            Assert.Equal("u1", users[0].UserId);
            Assert.Null(users[0].UserNm);
            Assert.Equal("名前", users[1].UserNm);

            // Property names become the JSON keys, and non-ASCII text survives the round trip.
            string json = Util.ToJson(users[1]);
            Assert.Contains("\"UserId\":\"u2\"", json);
            Assert.Equal("名前", Util.JsonDeserialize<UserEntity>(json).UserNm);
        }

        [Fact]
        public void FileOperationsAndExpiredFiles()
        {
            string dir = Env.TempDir();
            string a = Path.Combine(dir, "a.txt");
            File.WriteAllText(a, "A");
            // The missing sub folder is created by the copy, and copying a file onto itself does
            // not throw.
            Util.CopyFile(a, Path.Combine(dir, "sub", "b.txt"));
            Util.CopyFile(a, a);
            Assert.Equal("A", File.ReadAllText(Path.Combine(dir, "sub", "b.txt")));
            File.WriteAllText(Path.Combine(dir, "c.txt"), "old");
            // MoveFile replaces an existing target, so c.txt ends up holding "A" instead of "old".
            Util.MoveFile(a, Path.Combine(dir, "c.txt"));
            Assert.False(File.Exists(a));
            Assert.Equal("A", File.ReadAllText(Path.Combine(dir, "c.txt")));
            Util.DeleteFile(Path.Combine(dir, "c.txt"));
            // Deleting a file that does not exist is silently accepted.
            Util.DeleteFile(Path.Combine(dir, "none.txt"));
            Assert.False(File.Exists(Path.Combine(dir, "c.txt")));

            string old = Path.Combine(dir, "old");
            Directory.CreateDirectory(old);
            File.WriteAllText(Path.Combine(old, "o.txt"), "o");
            File.SetLastWriteTime(Path.Combine(old, "o.txt"), DateTime.Now.AddDays(-10));
            File.SetLastWriteTime(Path.Combine(dir, "sub", "b.txt"), DateTime.Now.AddDays(-1));
            // Files last written before the cutoff are deleted, including in subfolders: o.txt at
            // ten days old goes, while b.txt at one day old stays.
            Util.DeleteExpireFile(dir, DateTime.Now.AddDays(-5));
            Assert.False(File.Exists(Path.Combine(old, "o.txt")));
            Assert.True(File.Exists(Path.Combine(dir, "sub", "b.txt")));

            Util.DeleteFolder(dir, true);
            Assert.False(Directory.Exists(dir));
        }

        [Fact]
        public void DownloadsFromLocalServer()
        {
            string dir = Env.TempDir();
            File.WriteAllText(Path.Combine(dir, "sortcd.csv"), "1000001,A");
            File.SetLastWriteTimeUtc(Path.Combine(dir, "sortcd.csv"), new DateTime(2026, 1, 2, 3, 4, 5, DateTimeKind.Utc));
            // Binding port 0 lets the OS pick a free port, and the listener is stopped right away
            // so the child server can bind that port.
            var listener = new TcpListener(System.Net.IPAddress.Loopback, 0);
            listener.Start();
            int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            using (Process server = Process.Start(new ProcessStartInfo("python3", $"-m http.server {port} --bind 127.0.0.1 --directory {dir}") { UseShellExecute = false, RedirectStandardError = true }))
            {
                try
                {
                    string url = $"http://127.0.0.1:{port}/";
                    // Polls up to 100 times at 100 ms, roughly ten seconds, until the server
                    // accepts a connection.
                    for (int i = 0; i < 100; i++)
                    {
                        try { using (new TcpClient("127.0.0.1", port)) break; }
                        catch (SocketException) { Thread.Sleep(100); }
                    }
                    string save = Path.Combine(dir, "saved.csv");
                    Util.GetServerFile(url + "sortcd.csv", save).Wait();
                    Assert.Equal("1000001,A", File.ReadAllText(save));
                    // The Last-Modified value matches the UTC write time set earlier, hence the
                    // zero offset.
                    Assert.Equal(new DateTimeOffset(2026, 1, 2, 3, 4, 5, TimeSpan.Zero), Util.GetServerLastModified(url + "sortcd.csv").Result);
                    // A missing resource gives null here, but GetServerFile throws and leaves no
                    // partial file behind.
                    Assert.Null(Util.GetServerLastModified(url + "none.csv").Result);
                    Assert.ThrowsAny<Exception>(() => Util.GetServerFile(url + "none.csv", Path.Combine(dir, "none.csv")).Wait());
                    Assert.False(File.Exists(Path.Combine(dir, "none.csv")));
                }
                finally
                {
                    // Killing the server in finally keeps it from outliving a failed assertion.
                    server.Kill();
                }
            }
        }

        [Fact]
        public void ProcessNameAndKill()
        {
            Assert.Equal(Process.GetCurrentProcess().ProcessName, Util.GetProcessName());
            // A random suffix makes the name unique, so Kill by name can hit only this copy of
            // sleep.
            string name = "evrinokill" + Guid.NewGuid().ToString("N").Substring(0, 4);
            string copy = Path.Combine(Env.TempDir(), name);
            File.Copy("/bin/sleep", copy);
            Env.Run("chmod", "+x " + copy);
            using (Process p = Process.Start(copy, "30"))
            {
                Util.Kill(name, true);
                // The process must exit within five seconds, well before its 30-second sleep ends,
                // which proves Kill reached it.
                Assert.True(p.WaitForExit(5000));
            }
        }

        [Fact]
        public void ScreenHelpersDrawOnForm()
        {
            Ui.Run(() =>
            {
                var f = new FrmInheritBase { Name = "FrmHelper", Tag = "補助", Size = new Size(400, 300) };
                var bar = new PictureBox { Name = "pctBar", Size = new Size(100, 10) };
                var box = new PictureBox { Size = new Size(60, 40) };
                f.Controls.Add(bar);
                f.Controls.Add(box);
                f.Show();
                Screen main = Util.GetMainScreen();
                // The expected height of 1024 reflects the display the tests run on.
                Assert.Equal(1024, main.Bounds.Height);
                Util.SetCenterScreen(f);
                // Horizontal centring uses the full screen bounds, while vertical centring uses
                // the working area.
                Assert.Equal(new Point((main.Bounds.Width - 400) / 2, (main.WorkingArea.Height - 300) / 2), f.DesktopLocation);

                // InitBarColor draws into the control named pctBar a gradient whose red channel is
                // lower at the top row than at row 9.
                Util.InitBarColor(f);
                var bmp = (Bitmap)bar.Image;
                Assert.True(bmp.GetPixel(50, 0).R < bmp.GetPixel(50, 9).R);

                Util.DrawBase(box, Color.Red, Color.White, 5, false);
                // The pixel at the centre of the 60×40 box takes the first colour passed.
                Assert.Equal(Color.Red.ToArgb(), ((Bitmap)box.Image).GetPixel(30, 20).ToArgb());
                f.Close();
            });
        }

        [Fact]
        public void CsvWritesDisplayOrderQuotesAndShiftJis()
        {
            string dir = Env.TempDir();
            Encoding sjis = Encoding.GetEncoding("Shift_JIS");
            Ui.Run(() =>
            {
                var form = new Form();
                var grid = new DataGridView { AllowUserToAddRows = false };
                form.Controls.Add(grid);
                grid.Columns.Add("c1", "番号");
                grid.Columns.Add("c2", "名前");
                grid.Columns.Add("c3", "隠し");
                grid.Columns["c3"].Visible = false;
                grid.Rows.Add("1", "山田, 太郎", "x");
                grid.Rows.Add("2", " 空白\"引用\"", "y");
                form.Show();
                // Mono の DisplayIndex は並べ替えないので、表示順を直接入れる
                var displayIndex = typeof(DataGridViewColumn).GetField("displayIndex", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
                displayIndex.SetValue(grid.Columns["c1"], 1);
                displayIndex.SetValue(grid.Columns["c2"], 0);

                // Only visible columns are written, in display order, so c3 is absent; fields with
                // a comma, a leading space or quotes are quoted with inner quotes doubled, and
                // lines end in CRLF.
                Csv.Save(grid, Path.Combine(dir, "save.csv"));
                Assert.Equal("名前,番号\r\n\"山田, 太郎\",1\r\n\" 空白\"\"引用\"\"\",2\r\n", File.ReadAllText(Path.Combine(dir, "save.csv"), sjis));

                // SaveReverse writes each visible column as one line of values with no header,
                // again in display order.
                Csv.SaveReverse(grid, Path.Combine(dir, "reverse.csv"));
                Assert.Equal("\"山田, 太郎\",\" 空白\"\"引用\"\"\"\r\n1,2\r\n", File.ReadAllText(Path.Combine(dir, "reverse.csv"), sjis));
                form.Close();
            });

            var dt = new DataTable();
            // A caption becomes the header when set, otherwise the column name is used; DBNull is
            // written as an empty field.
            dt.Columns.Add("A").Caption = "列A";
            dt.Columns.Add("B");
            dt.Rows.Add("あ", DBNull.Value);
            Csv.SaveFromDataTable(dt, Path.Combine(dir, "dt.csv"));
            Assert.Equal("列A,B\r\nあ,\r\n", File.ReadAllText(Path.Combine(dir, "dt.csv"), sjis));
            // The supplied header array replaces the captions, and the header containing a comma
            // is quoted like any data field.
            Csv.SaveFromDataTable(dt, Path.Combine(dir, "dt2.csv"), true, new[] { "一", "二,三" });
            Assert.Equal("一,\"二,三\"\r\nあ,\r\n", File.ReadAllText(Path.Combine(dir, "dt2.csv"), sjis));
        }
    }
}
