/*
 * Runs the built executable as a child process under mono and checks what it writes to the T_LOG
 * table and to the log folder. The first test records the highest LOG_ID before launch, waits
 * until the system-information row appears, kills the process, and then checks only rows newer
 * than that id. The second copies the bin folder without Config.xml and expects the crash log in
 * the log folder beside the copied bin.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// 実行ファイルの起動（ジョブ 1）と例外ログ（ジョブ 3）
    /// </summary>
    public class ProgramTests
    {
        public ProgramTests() => Env.Init();

        private static Process Start(string binDir)
        {
            var psi = new ProcessStartInfo("mono", "Evrino.LabelPrint.exe") { WorkingDirectory = binDir, UseShellExecute = false };
            // MONO_IOMAP=all lets mono resolve Windows-style paths, ignoring case and accepting
            // backslashes.
            psi.EnvironmentVariables["MONO_IOMAP"] = "all";
            return Process.Start(psi);
        }

        [Fact]
        public void StartConnectsReportsAndLogsSettings()
        {
            // Rows with a LOG_ID above this value belong to this run; COALESCE gives 0 when the
            // table is empty.
            long before = Util.GetLng(Env.Query("SELECT COALESCE(MAX(LOG_ID), 0) FROM T_LOG").Rows[0][0]);
            string bin = Path.Combine(Env.Root, "bin");
            using (Process p = Start(bin))
            {
                try
                {
                    var sw = Stopwatch.StartNew();
                    // Polls every 500 ms for up to 60 s; a timeout ends the loop without failing,
                    // and the count assertion below then catches it.
                    while (sw.ElapsedMilliseconds < 60000 && Env.Query($"SELECT 1 FROM T_LOG WHERE LOG_ID > {before} AND DETAIL LIKE 'システム情報を取得しました%'").Rows.Count == 0)
                        Thread.Sleep(500);
                }
                finally
                {
                    // The process is killed in finally, so it never outlives the test even when
                    // polling throws.
                    p.Kill();
                }
            }

            var rows = Env.Query($"SELECT APP_KBN, DETAIL, NOTE FROM T_LOG WHERE LOG_ID > {before} ORDER BY LOG_ID").Rows.Cast<System.Data.DataRow>().ToList();
            // Exactly two rows are expected: the connection row first, then the system-information
            // row.
            Assert.Equal(2, rows.Count);
            Assert.StartsWith("データベースに接続しました", rows[0]["DETAIL"].ToString());
            Assert.All(rows, r => Assert.Equal(2, Util.GetInt(r["APP_KBN"])));
            Assert.All(rows, r => Assert.Equal("送り状発行", r["NOTE"]));

            string log = Path.Combine(Env.Root, "log", $"Evrino.LabelPrint_{DateTime.Now:yyyyMMdd}.log");
            string text;
            // FileShare.ReadWrite lets the open succeed even if another writer still holds the log
            // file.
            using (var fs = new FileStream(log, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var sr = new StreamReader(fs))
                text = sr.ReadToEnd();
            Assert.Contains("<DBサービス名>evrino</DBサービス名>", text);
            Assert.Contains("<FrmMain>画面表示(送り状発行)", text);
        }

        [Fact]
        public void MissingConfigWritesCrashLogBesideBin()
        {
            string dir = Env.TempDir();
            string bin = Path.Combine(dir, "bin");
            Directory.CreateDirectory(bin);
            Directory.CreateDirectory(Path.Combine(dir, "log"));
            // Every file except Config.xml is copied, so startup fails on the missing
            // configuration.
            foreach (string f in Directory.GetFiles(Path.Combine(Env.Root, "bin")).Where(f => Path.GetFileName(f) != "Config.xml"))
                File.Copy(f, Path.Combine(bin, Path.GetFileName(f)));

            using (Process p = Start(bin))
                Assert.True(p.WaitForExit(60000));

            string crash = Path.Combine(dir, "log", $"Evrino_LabelPrint_UnhandledException_{DateTime.Now:yyyyMMdd}.log");
            Assert.Contains("FileNotFoundException", File.ReadAllText(crash));
        }
    }
}
