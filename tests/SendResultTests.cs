/*
 * Runs each carrier's SendResult method by reflection after pointing that carrier's save and send
 * folders at a temporary folder, then checks the written file, T_PRINT.SEND_ST and any leftover
 * files. Rows fills T_PRINT with two rows that must be sent and three that must be skipped: one
 * outside the date range, one already sent, and one for another carrier. sendFolder keeps the last
 * send folder so assertions can read it after Send returns.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// 出荷実績ファイル作成（ジョブ 11）：SendResultYamato / Jp / Sbs / Seino
    /// </summary>
    public class SendResultTests
    {
        public SendResultTests() => Env.Init();

        /// <summary>
        /// Set by Send and read by the assertions after it returns.
        /// </summary>
        private static string sendFolder;

        /// <summary>保存・送信フォルダを一時フォルダにして SendResult を呼ぶ</summary>
        private static bool Send(string carrier, string prefix, int sendSt, string userPath = "", string folder = null)
        {
            VSystemEntity sys = Session.GetInstance.SystemInfo;
            string dir = folder ?? Env.TempDir();
            sendFolder = Path.Combine(dir, "send");
            // Property names are built from the prefix, e.g. "Ym" + "SaveFolder".
            typeof(VSystemEntity).GetProperty(prefix + "SaveFolder").SetValue(sys, Path.Combine(dir, "save"));
            typeof(VSystemEntity).GetProperty(prefix + "SendFolder").SetValue(sys, sendFolder);
            typeof(VSystemEntity).GetProperty(prefix + "SendFileNm").SetValue(sys, "result.csv");
            // The date range is 20261201 to 20261202, followed by sendSt, two zeros and the user
            // folder.
            return (bool)typeof(Database).GetMethod("SendResult" + carrier).Invoke(Database.GetInstance, new object[] { "20261201", "20261202", sendSt, 0, 0, userPath });
        }

        /// <summary>T_PRINT に配送会社 shipCd の行と、他社の行を作る</summary>
        private static string Rows(int shipCd)
        {
            string key = "T" + Guid.NewGuid().ToString("N").Substring(0, 8);
            Env.Exec("DELETE FROM T_PRINT");
            // shipCd % 4 + 1 gives a different code in 1..4, e.g. 1 becomes 2 and 4 becomes 1.
            Env.Exec($@"INSERT INTO T_PRINT (DELV_NO, REFERENCE_ID, SHIP_CD, SHIP_DATE, PROC_NO, LINE_NO, WORK_ST, SEND_ST, RECIPIENT_NAME) VALUES
                ('{key}1', 'R1', {shipCd}, '20261201', 1, 1, 1, 0, '山田太郎'),
                ('{key}2', 'R2', {shipCd}, '20261202', 1, 2, 1, 0, '佐藤花子'),
                ('{key}3', 'R3', {shipCd}, '20261203', 1, 1, 1, 0, '範囲外'),
                ('{key}4', 'R4', {shipCd}, '20261201', 1, 1, 1, 2, '送信済'),
                ('{key}5', 'R5', {shipCd % 4 + 1}, '20261201', 1, 1, 1, 0, '他社')");
            return key;
        }

        /// <summary>
        /// Concatenates statuses in DELV_NO order, e.g. "22020" means rows 1 and 2 became 2, row 3
        /// stayed 0, row 4 stayed 2 and row 5 stayed 0.
        /// </summary>
        private static string SendSt(string key) =>
            string.Concat(Env.Query($"SELECT SEND_ST FROM T_PRINT WHERE DELV_NO LIKE '{key}%' ORDER BY DELV_NO").Rows.Cast<System.Data.DataRow>().Select(r => Util.GetInt(r[0])));

        [Theory]
        [InlineData("Yamato", "Ym", 1, "Shift_JIS")]
        [InlineData("Jp", "Jp", 2, "UTF-8")]
        [InlineData("Sbs", "Sb", 3, "Shift_JIS")]
        [InlineData("Seino", "Sn", 4, "Shift_JIS")]
        public void WritesSelectedRowsAndMarksThemSent(string carrier, string prefix, int shipCd, string encoding)
        {
            string key = Rows(shipCd);
            Assert.True(Send(carrier, prefix, 0), Database.GetInstance.Message);

            string[] lines = File.ReadAllLines(Path.Combine(sendFolder, "result.csv"), Encoding.GetEncoding(encoding));
            Assert.Equal(2, lines.Length);
            Assert.StartsWith("R1,20261201,", lines[0]);
            Assert.Contains(",山田太郎,", lines[0]);
            Assert.EndsWith($",{key}2", lines[1]);
            Assert.Equal("22020", SendSt(key));
            // No .tmp file may remain after a successful publish.
            Assert.Empty(Directory.GetFiles(sendFolder, "*.tmp"));
            if (carrier == "Yamato")
            {
                // This carrier also gets a report named with today's month and day, listing
                // reference, date and DELV_NO.
                string report = Path.Combine(sendFolder, $"{DateTime.Now:M月d日}出荷報告／ラクスル分.CSV");
                Assert.Equal(new[] { $"R1,20261201,{key}1", $"R2,20261202,{key}2" }, File.ReadAllLines(report, Encoding.GetEncoding(encoding)));
            }
        }

        [Fact]
        public void NothingToSendUserFolderAndPublishFailure()
        {
            string key = Rows(1);
            // No row has status 1, so the call succeeds with MSG_W_90001 and never creates the
            // send folder.
            Assert.True(Send("Yamato", "Ym", 1));
            Assert.Equal(Messages.GetInstance.GetMessage("MSG_W_90001"), Database.GetInstance.Message);
            Assert.False(Directory.Exists(sendFolder));

            // 利用者指定のフォルダ：SEND_ST は 1
            string user = Env.TempDir();
            // With a user folder, the file is written there, and the rows become 1 instead of 2.
            Assert.True(Send("Yamato", "Ym", 0, user));
            Assert.True(File.Exists(Path.Combine(user, "result.csv")));
            Assert.Equal("11020", SendSt(key));

            // 送信先に同名のフォルダがあり公開できない：SEND_ST は元のまま、.tmp は消す
            key = Rows(2);
            string dir = Env.TempDir();
            // A directory named result.csv blocks publishing: the call fails, statuses stay as
            // they were, and the temporary file is removed.
            Directory.CreateDirectory(Path.Combine(dir, "send", "result.csv"));
            Assert.False(Send("Jp", "Jp", 0, "", dir));
            Assert.StartsWith("出荷実績ファイル公開失敗", Database.GetInstance.Message);
            Assert.Equal("00020", SendSt(key));
            Assert.Empty(Directory.GetFiles(sendFolder, "*.tmp"));
        }
    }
}
