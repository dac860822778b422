/*
 * Provides shared setup for the tests. Env loads configuration, messages, the logger and system
 * data once through its static constructor, and offers query, temp-folder and process helpers. Ui
 * owns one background STA thread with a message loop, and all form code runs on it. Ui.Run
 * marshals work onto that thread, Pump spins its loop until a condition holds, and Answer arms a
 * timer that replies to the next dialog. Parallel test runs are disabled for the whole assembly
 * because the singletons, the database and the UI thread are shared.
 */
using System;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Evrino.Core.Utility;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace App.Tests
{
    /// <summary>
    /// テスト共通の準備：設定・メッセージ・ログの読込、ローカル DB（db/start.sh）への接続
    /// </summary>
    public static class Env
    {
        /// <summary>リポジトリのルート</summary>
        public static readonly string Root = FindRoot();

        /// <summary>
        /// Static field initializers run before this body, so Root is already set when Reload
        /// builds paths from it.
        /// </summary>
        static Env() => Reload();

        /// <summary>設定・メッセージを読み直す（テストで書き換えた後の復元）</summary>
        public static void Reload()
        {
            Config.GetInstance.LoadSettings(Path.Combine(Root, "conf", "Config.xml"));
            // Overridden after loading so log files go under tests/bin/log instead of the
            // configured folder.
            Config.GetInstance.LogDir = Path.Combine(Root, "tests", "bin", "log");
            Messages.GetInstance.LoadMessages(Path.Combine(Root, "conf", "Message.txt"));
            Logger.Initialize();
            // Runs last because it depends on the configuration and messages loaded above.
            Session.GetInstance.GetSystemData();
        }

        /// <summary>静的コンストラクタを走らせる</summary>
        public static void Init() { }

        /// <summary>
        /// Walks up from the output folder until it reaches the folder holding the project file. If
        /// none is found, GetDirectoryName eventually returns null and Path.Combine throws.
        /// </summary>
        private static string FindRoot()
        {
            string dir = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(dir, "Evrino.LabelPrint.csproj")))
                dir = Path.GetDirectoryName(dir);
            return dir;
        }

        /// <summary>SQL を実行し結果を返す（ログ無し）</summary>
        public static DataTable Query(string sql, BindParams bp = null) => Database.GetInstance.ExecuteGetReader(sql, bp, false);

        /// <summary>SQL を実行する（ログ無し）</summary>
        public static int Exec(string sql, BindParams bp = null) => Database.GetInstance.Execute(sql, bp, false);

        /// <summary>一時フォルダ</summary>
        public static string TempDir()
        {
            // The GUID makes every folder distinct; nothing here deletes it.
            string dir = Path.Combine(Path.GetTempPath(), "evrino-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            return dir;
        }

        /// <summary>コマンドを実行し標準出力を返す</summary>
        public static string Run(string file, string args, int timeoutMs = 60000)
        {
            var psi = new ProcessStartInfo(file, args) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true };
            using (var p = Process.Start(psi))
            {
                // Output is returned as stdout followed by stderr. The timeout only applies after
                // both streams have been read to the end.
                string output = p.StandardOutput.ReadToEnd() + p.StandardError.ReadToEnd();
                p.WaitForExit(timeoutMs);
                return output;
            }
        }
    }

    /// <summary>
    /// 画面テスト用の UI スレッド（メッセージループ 1 本）
    /// </summary>
    public static class Ui
    {
        /// <summary>
        /// Created the first time Ui is used. Its handle ties it to the UI thread, so Invoke runs
        /// delegates on that thread.
        /// </summary>
        private static readonly Control marshal = StartThread();

        private static Control StartThread()
        {
            Control control = null;
            var ready = new ManualResetEvent(false);
            var thread = new Thread(() =>
            {
                control = new Control();
                control.CreateControl();
                // Reading Handle forces the window handle to be created on this thread before
                // ready is signalled; Invoke needs that handle.
                IntPtr h = control.Handle;
                ready.Set();
                // Application.Run with no form keeps the loop alive for the process lifetime.
                // IsBackground lets the process exit anyway.
                Application.Run();
            }) { IsBackground = true };
            // Windows Forms and its modal dialogs need an STA thread.
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            ready.WaitOne();
            return control;
        }

        /// <summary>UI スレッドで実行する</summary>
        public static T Run<T>(Func<T> func)
        {
            T result = default(T);
            Exception error = null;
            // Invoke blocks the caller until the delegate finishes. The exception is caught
            // inside, so nothing escapes on the UI thread.
            marshal.Invoke(new Action(() => { try { result = func(); } catch (Exception ex) { error = ex; } }));
            // Rethrown on the caller's thread as a plain Exception that keeps the original message
            // and carries the original as its inner exception.
            if (error != null) throw new Exception(error.Message, error);
            return result;
        }

        /// <summary>UI スレッドで実行する</summary>
        public static void Run(Action action) => Run(() => { action(); return 0; });

        /// <summary>UI スレッド上で条件が成り立つまでメッセージを処理する</summary>
        public static bool Pump(Func<bool> until, int timeoutMs = 10000)
        {
            var sw = Stopwatch.StartNew();
            // Must run on the UI thread. The condition is checked before each pass, and DoEvents
            // delivers pending messages, including timer ticks. With the default 10000 ms and 10
            // ms sleeps, that is roughly a thousand passes before Pump returns false.
            while (!until())
            {
                if (sw.ElapsedMilliseconds > timeoutMs) return false;
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return true;
        }

        /// <summary>次に開く T の画面に応答する（UI スレッドで呼ぶ）</summary>
        public static void Answer<T>(Action<T> action) where T : Form
        {
            // Ticks fire while any message loop on the UI thread runs, including a modal dialog's
            // own loop, so the reply arrives while the opener is blocked.
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (s, e) =>
            {
                T form = Application.OpenForms.OfType<T>().FirstOrDefault(f => f.Visible);
                // If no visible form exists yet, the timer keeps ticking every 50 ms; there is no
                // timeout.
                if (form == null) return;
                // The timer is stopped and disposed before the action runs, so one armed timer
                // answers exactly one form.
                timer.Stop();
                timer.Dispose();
                action(form);
            };
            timer.Start();
        }
    }
}
