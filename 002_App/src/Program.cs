/*
 * Starts the Windows Forms application as a single instance: a mutex named after the product stops
 * a second launch and brings the running one forward. It then reads the settings and message file
 * paths from the app config and registers process-wide exception handlers. Next it loads settings
 * and messages, starts logging, and runs the main form through the application context. Both
 * exception handlers go through ExceptionLog, which appends to a daily log file in a log folder
 * next to the executable's directory.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using System.Reflection;
using System.Configuration;
using Evrino.Core.Utility;
using Evrino.Core.Const;

namespace App
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main()
        {
            // 多重起動チェック開始
            Mutex mutex = new Mutex(false, System.Windows.Forms.Application.ProductName);
            // WaitOne with a zero timeout returns at once; false means another process already
            // owns the mutex.
            if (mutex.WaitOne(0, false) == false)
            {
                NativeMethods.ShowPrevProcess();
                return;
            }
            // 多重起動チェック終了

            // 設定ファイルパス取得開始
            string iniFilePath = ConfigurationManager.AppSettings["IniFile"];
            string msgFilePath = ConfigurationManager.AppSettings["MsgFile"];
            // 設定ファイルパス取得終了

            // アプリケーション全体の例外ハンドラ登録開始
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(AppDomain_UnhandledException);
            // Registered before the settings are loaded, so an exception while loading is still
            // written by ExceptionLog.
            System.Windows.Forms.Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);
            // アプリケーション全体の例外ハンドラ登録終了

            // 設定ファイル読込開始
            Config.GetInstance.LoadSettings(iniFilePath);
            Messages.GetInstance.LoadMessages(msgFilePath);
            // 設定ファイル読込終了

            // ログ設定開始
            Logger.Initialize();
            Logger.Output(Logger.LOGLEVEL.INFO, "★★★アプリケーション起動★★★");
            Logger.Output(Logger.LOGLEVEL.INFO, string.Format("設定値\r\n{0}", Config.GetInstance.GetXml()));
            // ログ設定終了

            System.Windows.Forms.Application.EnableVisualStyles();
            System.Windows.Forms.Application.SetCompatibleTextRenderingDefault(false);
            System.Windows.Forms.Application.Run(AppContext.GetInstance.Initialize(new FrmMain()));

            // Keeps the mutex reachable until Run returns; otherwise it could be collected and
            // released, letting a second instance start.
            GC.KeepAlive(mutex);
        }

        /// <summary>
        /// アプリケーション全体の例外ハンドラ
        /// </summary>
        static void AppDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            ExceptionLog("UnhandledException", (Exception)e.ExceptionObject);
        }

        /// <summary>
        /// アプリケーション全体の例外ハンドラ
        /// </summary>
        static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            ExceptionLog("ThreadException", e.Exception);
        }

        /// <summary>
        /// ログの書き出し
        /// </summary>
        static void ExceptionLog(string kind, Exception e)
        {
            // ログファイル名
            string logDir = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location) + "\\..\\log\\";
            string appName = ((AssemblyProductAttribute)Attribute.GetCustomAttribute(Assembly.GetExecutingAssembly(), typeof(AssemblyProductAttribute))).Product;
            // A product "A.B" with kind "ThreadException" gives "A_B_ThreadException_yyyyMMdd.log"
            // with the current date, so there is one file per kind per day.
            string logFileName = $"{logDir}{appName.Replace(".", "_")}_{kind}_{DateTime.Now:yyyyMMdd}.log";
            // Opened in append mode, so later exceptions on the same day add to the file instead
            // of replacing it.
            using (StreamWriter sw = new StreamWriter(logFileName, true))
            {
                // 例外メッセージをログに書く
                sw.WriteLine(string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} {1}", DateTime.Now, e.Message));
                // 例外情報をログに書く
                sw.WriteLine(string.Format("{0:yyyy/MM/dd HH:mm:ss.fff} {1}", DateTime.Now, e.ToString()));
            }

        }
    }
}
