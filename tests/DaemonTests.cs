/*
 * Drives the resident main window on the shared UI thread. Each test shows a FrmMain and waits for
 * its startup log lines. It then uses reflection on non-public members declared in
 * FrmInheritBaseDaemon to add log lines, force the timer tick and inject window messages. Every
 * test body runs inside Ui.Run, so assertion failures reach the test thread wrapped in an
 * Exception.
 */
using System;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// 常駐画面 FrmMain / FrmInheritBaseDaemon（ジョブ 1・2）
    /// </summary>
    public class DaemonTests
    {
        /// <summary>
        /// Touching Env loads configuration, messages and the session's system data before any form
        /// is created.
        /// </summary>
        public DaemonTests() => Env.Init();

        /// <summary>
        /// The lookup is made on FrmInheritBaseDaemon rather than the runtime type, so only
        /// instance non-public members declared there are found. If the name is not found,
        /// GetMethod returns null and Invoke throws.
        /// </summary>
        private static object Call(object obj, string name, params object[] args) =>
            typeof(FrmInheritBaseDaemon).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(obj, args);

        /// <summary>
        /// Waits up to Pump's default ten seconds for at least two log rows from startup, and fails
        /// the test if they do not appear.
        /// </summary>
        private static FrmMain ShowMain()
        {
            var f = new FrmMain();
            f.Show();
            Assert.True(Ui.Pump(() => f.lvwLog.Items.Count >= 2));
            return f;
        }

        [Fact]
        public void ListKeepsMaxLineAndReportsDateChange()
        {
            Ui.Run(() =>
            {
                FrmMain f = ShowMain();
                Assert.Contains("システム情報を取得しました", f.lvwLog.Items[0].Text);
                for (int i = 0; i < 10; i++) Call(f, "Report", "行" + i, 0);
                // MaxLine 5（テストの App.config）：5 行目で 1 行消えるので 4 行
                Assert.Equal(4, f.lvwLog.Items.Count);
                // New entries are inserted at index 0, so the last reported line, 行9, comes first.
                Assert.EndsWith("i 行9", f.lvwLog.Items[0].Text);

                // Setting LastDay to 0 makes the stored day differ from today, so the next tick
                // reports a date change.
                typeof(FrmInheritBaseDaemon).GetField("LastDay", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(f, 0);
                Call(f, "BaseTimerTick");
                Assert.Contains($"日付が変わりました。{DateTime.Now:yyyy/MM/dd}", f.lvwLog.Items[0].Text);
                f.Close();
            });
        }

        [Fact]
        public void ExitMenuAsksAndTitleBarCloseIsIgnoredButAltF4Closes()
        {
            Ui.Run(() =>
            {
                FrmMain f = ShowMain();
                var exit = (ToolStripMenuItem)typeof(FrmInheritBaseDaemon).GetField("ExitToolStripMenuItem", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(f);

                string shown = null;
                // The answer must be armed before the click. The click opens a modal FrmMsg, and
                // the timer ticking inside that modal loop finds it, records its text and presses
                // Cancel, so the form stays open.
                Ui.Answer<FrmMsg>(m => { shown = m.lblMsg.Text; m.btnCancel.PerformClick(); });
                exit.PerformClick();
                Assert.Equal(Messages.GetInstance.GetMessage("MSG_A_90006"), shown);
                Assert.False(f.IsDisposed);

                // タイトルバーの閉じる（WM_SYSCOMMAND SC_CLOSE）は無視
                Message m1 = Message.Create(f.Handle, 0x0112, new IntPtr(0xF060), IntPtr.Zero);
                object[] args = { m1 };
                // The Message travels in an array so that reflection can pass it to WndProc's
                // by-reference parameter.
                Call(f, "WndProc", args);
                Assert.False(f.IsDisposed);

                Ui.Answer<FrmMsg>(m => m.btnOk.PerformClick());
                exit.PerformClick();
                Assert.True(f.IsDisposed);

                // Alt+F4
                FrmMain g = ShowMain();
                Message m2 = Message.Create(g.Handle, 0x0104, new IntPtr(0x73), IntPtr.Zero);
                // A true result means the key was handled; the form is then disposed without any
                // dialog being answered.
                Assert.True((bool)Call(g, "ProcessCmdKey", m2, Keys.Alt | Keys.F4));
                Assert.True(g.IsDisposed);
            });
        }

        [Fact]
        public void DatabaseDownIsReportedAndRetried()
        {
            Ui.Run(() =>
            {
                int port = Config.GetInstance.DbPort;
                // Port 1 makes the first connection fail, so startup logs an error line marked " e
                // ".
                Config.GetInstance.DbPort = 1;
                var f = new FrmMain();
                try
                {
                    f.Show();
                    Assert.True(Ui.Pump(() => f.lvwLog.Items.Count >= 1));
                    Assert.Contains(" e ", f.lvwLog.Items[0].Text);
                    Config.GetInstance.DbPort = port;
                    // With the port restored, a later attempt by the form succeeds; the test waits
                    // up to 12 seconds for that success line.
                    Assert.True(Ui.Pump(() => f.lvwLog.Items[0].Text.Contains("システム情報を取得しました"), 12000));
                }
                finally
                {
                    // Runs even when an assertion fails, so later tests see the configured port
                    // and no leftover form.
                    Config.GetInstance.DbPort = port;
                    f.Close();
                }
            });
        }
    }
}
