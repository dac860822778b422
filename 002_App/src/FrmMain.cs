/*
 * Sets the name, caption and tag of the resident main form, and once the connection is made it
 * writes two status lines through Report.
 */
namespace App
{
    /// <summary>
    /// 送り状発行のメイン画面（常駐）
    /// </summary>
    public sealed class FrmMain : FrmInheritBaseDaemon
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FrmMain()
        {
            Name = Consts.ClientHomeName;
            Tag = "送り状発行";
            Text = Consts.SystemName + " 送り状発行";
        }

        /// <summary>
        /// 接続・システム情報取得後の初期化処理
        /// </summary>
        protected override void LoadingInitialize()
        {
            // Reports the configured server, port and SID after a successful connection.
            Report(string.Format("データベースに接続しました。({0}:{1}/{2})", Config.GetInstance.DbServer, Config.GetInstance.DbPort, Config.GetInstance.DbSid));
            // The next day-close time is formatted down to the minute.
            Report(string.Format("システム情報を取得しました。(次回日締め {0:yyyy/MM/dd HH:mm})", Session.GetInstance.GetNextDaycloseTm()));
        }
    }
}
