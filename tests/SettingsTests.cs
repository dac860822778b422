/*
 * Covers the Config, Messages and Logger singletons. Tests that load other files end with
 * Env.Reload in finally, so the shared instances return to the environment's own settings for
 * later tests. The Show tests answer each FrmMsg through Ui.Answer on the UI thread.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Evrino.Core.Utility;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// 設定（ジョブ 5）、メッセージ（ジョブ 6）、ログ（ジョブ 7）
    /// </summary>
    public class SettingsTests
    {
        public SettingsTests() => Env.Init();

        [Fact]
        public void ConfigSavesAndReloadsAndGivesXml()
        {
            string file = Path.Combine(Env.TempDir(), "Config.xml");
            // Working on a copy keeps the saved change out of the conf file.
            File.Copy(Path.Combine(Env.Root, "conf", "Config.xml"), file);
            try
            {
                // LoadSettings returns the loaded settings, and SaveSettings writes back to the
                // file that was loaded last.
                Config.GetInstance.LoadSettings(file).LineNo = 7;
                Config.GetInstance.SaveSettings();
                Assert.Equal(7, Config.GetInstance.LoadSettings(file).LineNo);
                Assert.Equal("localhost", Config.GetInstance.DbServer);
                // The file is saved as UTF-8 XML with Japanese element names.
                Assert.Contains("<ラインNo>7</ラインNo>", File.ReadAllText(file, Encoding.UTF8));
                Assert.StartsWith("<?xml version=\"1.0\" encoding=\"utf-8\"?>", Config.GetInstance.GetXml());
            }
            finally
            {
                Env.Reload();
            }
        }

        [Fact]
        public void LoadMessagesReadsCommentsNewlinesAndRefusesBadLines()
        {
            string dir = Env.TempDir();
            string good = Path.Combine(dir, "good.txt");
            // Lines starting with ";" and blank lines are skipped, a literal \n becomes a newline,
            // and only the first "=" splits, so "a=b {0}" keeps its "=" and {0} is filled by the
            // argument.
            File.WriteAllText(good, ";コメント\n\nMSG_I_00001=一行目\\n二行目\nMSG_W_00002=a=b {0}\n");
            string noEq = Path.Combine(dir, "noeq.txt");
            File.WriteAllText(noEq, "MSG_I_00001=x\nこわれた行\n");
            string dup = Path.Combine(dir, "dup.txt");
            File.WriteAllText(dup, "MSG_I_00001=x\n;c\nMSG_I_00001=y\n");
            try
            {
                Messages.GetInstance.LoadMessages(good);
                Assert.Equal("一行目\n二行目", Messages.GetInstance.GetMessage("MSG_I_00001"));
                Assert.Equal("a=b 5", Messages.GetInstance.GetMessage("MSG_W_00002", 5));
                // An unknown id returns the id itself; with an argument, the result is that
                // argument.
                Assert.Equal("MSG_E_00003", Messages.GetInstance.GetMessage("MSG_E_00003"));
                Assert.Equal("代わり", Messages.GetInstance.GetMessage("MSG_E_00003", "代わり"));

                var e1 = Assert.Throws<FormatException>(() => Messages.GetInstance.LoadMessages(noEq));
                Assert.Contains($"{noEq} 2行目", e1.Message);
                var e2 = Assert.Throws<FormatException>(() => Messages.GetInstance.LoadMessages(dup));
                Assert.Contains($"{dup} 3行目：MSG_I_00001", e2.Message);
            }
            finally
            {
                Env.Reload();
            }
            // The type follows the letter after MSG_: E gives 1, W gives 2 and A gives 0.
            Assert.Equal(1, Messages.GetInstance.GetMessageType("MSG_E_99999"));
            Assert.Equal(2, Messages.GetInstance.GetMessageType("MSG_W_90001"));
            Assert.Equal(0, Messages.GetInstance.GetMessageType("MSG_A_90006"));
        }

        [Fact]
        public void ShowUsesFrmMsgWithButtonsByType()
        {
            Ui.Run(() =>
            {
                FrmMsg seen = null;
                bool cancelVisible = false;
                Ui.Answer<FrmMsg>(f => { seen = f; cancelVisible = f.btnCancel.Visible; f.btnOk.PerformClick(); });
                // An error message gets a fixed prefix line and shows only OK, so the call returns
                // true.
                Assert.True(Messages.GetInstance.ShowErrorMessage(new Exception("こわれた")));
                Assert.Equal("エラーが発生しました。\nこわれた", seen.lblMsg.Text);
                Assert.False(cancelVisible);

                Ui.Answer<FrmMsg>(f => { cancelVisible = f.btnCancel.Visible; f.btnOk.PerformClick(); });
                Assert.True(Messages.GetInstance.ShowWarnMessage("注意"));
                Assert.False(cancelVisible);

                // ShowMessage shows Cancel, and pressing it returns false.
                Ui.Answer<FrmMsg>(f => { seen = f; f.btnCancel.PerformClick(); });
                Assert.False(Messages.GetInstance.ShowMessage("確認"));
                Assert.Equal("確認", seen.lblMsg.Text);

                // ShowDefaultCancel makes Cancel the AcceptButton, whereas Show makes OK the
                // AcceptButton.
                Ui.Answer<FrmMsg>(f => { Assert.Same(f.btnCancel, f.AcceptButton); f.btnCancel.PerformClick(); });
                Assert.False(Messages.GetInstance.ShowDefaultCancel("MSG_A_90006"));

                Ui.Answer<FrmMsg>(f => { Assert.Same(f.btnOk, f.AcceptButton); f.btnOk.PerformClick(); });
                Assert.True(Messages.GetInstance.Show("MSG_A_90006"));
            });
        }

        [Fact]
        public void LoggerWritesLevelsAndPurgesOldFiles()
        {
            string dir = Config.GetInstance.LogDir;
            string old = Path.Combine(dir, "old.log");
            string recent = Path.Combine(dir, "recent.log");
            File.WriteAllText(old, "x");
            // One file is a day past the retention limit and one is a day inside it; Initialize
            // deletes only the older file.
            File.SetLastWriteTime(old, DateTime.Now.AddDays(-(Config.GetInstance.LogSaveDays + 1)));
            File.WriteAllText(recent, "x");
            File.SetLastWriteTime(recent, DateTime.Now.AddDays(-(Config.GetInstance.LogSaveDays - 1)));
            Logger.Initialize();
            Assert.False(File.Exists(old));
            Assert.True(File.Exists(recent));

            string tag = Guid.NewGuid().ToString("N");
            Logger.Output(Logger.LOGLEVEL.INFO, "info " + tag);
            // The exception is thrown so that it has a stack trace, which the "at …" check below
            // relies on.
            try { throw new InvalidOperationException("error " + tag); }
            catch (Exception ex) { Logger.Output(NoticeDv.Failure, ex); }
            Logger.Output(NoticeDv.Warning, "warn " + tag);

            // The log name is built from the process name and today's date.
            string file = Path.Combine(dir, $"{Util.GetProcessName()}_{DateTime.Now:yyyyMMdd}.log");
            string[] lines;
            using (var fs = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var sr = new StreamReader(fs))
                lines = sr.ReadToEnd().Split('\n');
            // Levels are padded to five characters, hence the two spaces after INFO and WARN.
            Assert.Contains(lines, l => l.Contains("INFO  info " + tag));
            Assert.Contains(lines, l => l.Contains("ERROR System.InvalidOperationException: error " + tag));
            Assert.Contains(lines, l => l.Contains("WARN  warn " + tag));
            Assert.Contains(lines, l => l.Contains("at App.Tests.SettingsTests.LoggerWritesLevelsAndPurgesOldFiles"));
        }
    }
}
