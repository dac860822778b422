/*
 * Wraps a single log4net logger. Initialize rebuilds the repository with one rolling file appender
 * in the configured log folder and then deletes files past their retention. Output maps an integer
 * level onto Error, Warn or Info. Initialize needs Config to be loaded first, and it can be called
 * again because it resets the previous setup before configuring.
 */
using System;
using System.IO;
using System.Text;
using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Layout;
using App;

namespace Evrino.Core.Utility
{
    /// <summary>
    /// ログ出力クラス（log4net）
    /// </summary>
    public static class Logger
    {
        #region 定数

        /// <summary>
        /// ログレベル（NoticeDv と同じ値）
        /// </summary>
        public class LOGLEVEL
        {
            /// <summary>情報</summary>
            public const int INFO = 0;
            /// <summary>エラー</summary>
            public const int ERROR = 1;
            /// <summary>警告</summary>
            public const int WARN = 2;
        }

        #endregion

        #region 変数

        /// <summary>ロガー</summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(Logger));

        #endregion

        #region メソッド

        /// <summary>
        /// ログ出力を初期化（Config読込後に呼び出す）
        /// </summary>
        public static void Initialize()
        {
            // Config must already hold LogDir and LogSaveDays at this point.
            Config conf = Config.GetInstance;
            // CreateDirectory does nothing when the folder already exists, so repeated calls are
            // harmless.
            Directory.CreateDirectory(conf.LogDir);
            // 前回の出力先を閉じてから設定し直す
            log4net.Repository.ILoggerRepository repository = LogManager.GetRepository(typeof(Logger).Assembly);
            // Resetting drops the appenders from an earlier call. Without it, a second Initialize
            // would write every line to two files.
            repository.ResetConfiguration();

            // ログフォルダに日付ごとのファイルを出力
            RollingFileAppender appender = new RollingFileAppender
            {
                File = Path.Combine(conf.LogDir, Util.GetProcessName() + "_"),
                AppendToFile = true,
                StaticLogFileName = false,
                RollingStyle = RollingFileAppender.RollingMode.Date,
                DatePattern = "yyyyMMdd'.log'",
                Encoding = new UTF8Encoding(false),
                Layout = new PatternLayout("%date{yyyy/MM/dd HH:mm:ss.fff} [%thread] %-5level %message%newline"),
            };
            // log4net applies the property values only when ActivateOptions runs, so this call
            // must come after all the settings above.
            appender.ActivateOptions();
            // Because StaticLogFileName is false and rolling is by date, each day's file is named
            // from the base name plus the date pattern, in the form process_yyyyMMdd.log.
            BasicConfigurator.Configure(repository, appender);

            // 保存期限切れのログを削除
            Util.DeleteExpireFile(conf.LogDir, DateTime.Today.AddDays(-conf.LogSaveDays));
        }

        /// <summary>
        /// ログを出力
        /// </summary>
        /// <param name="lvl">ログレベル（0:情報 1:エラー 2:警告）</param>
        /// <param name="obj">文字列・例外・HTTP応答など</param>
        public static void Output(int lvl, object obj)
        {
            // 例外は ToString() でスタックトレースまで出力
            string text = obj?.ToString() ?? string.Empty;
            // A null object logs an empty line. Any level other than 1 or 2 is written as Info, so
            // Output(5, "x") logs at INFO.
            switch (lvl)
            {
                case LOGLEVEL.ERROR:
                    Log.Error(text);
                    break;
                case LOGLEVEL.WARN:
                    Log.Warn(text);
                    break;
                default:
                    Log.Info(text);
                    break;
            }
        }

        #endregion
    }
}

namespace Evrino.Core.Const
{
    /// <summary>
    /// ログ種別
    /// </summary>
    public class LogType
    {
        /// <summary>情報</summary>
        public const int INFO = 0;
        /// <summary>エラー</summary>
        public const int ERROR = 1;
        /// <summary>警告</summary>
        public const int WARNING = 2;
    }
}
