/*
 * Carries the work the wait form runs and its outcome: a caller sets ExecFunction or RecvFunction
 * before showing the form, then after it closes reads DialogResult and, on Abort, the exception
 * kept in Ex.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// コマンドの非同期処理を実行させ、正常終了:OK、例外発生:Abort
    /// </summary>
    public sealed partial class FrmWait : FrmInheritBase
    {
        #region 変数

        /// <summary>実行クラス</summary>
        public Func<System.Threading.Tasks.Task> ExecFunction { get; set; }
        /// <summary>実行クラス</summary>
        public Action RecvFunction { get; set; }
        /// <summary>引数</summary>
        public string ExecArgs { get; set; }
        /// <summary>例外クラス</summary>
        public Exception Ex { get; set; }

        /// <summary>マウス押下ポイント</summary>
        private Point mousePoint;
        #endregion

        #region コンストラクタ・デストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FrmWait()
        {
            // Also starts timView, because the designer leaves that timer enabled.
            InitializeComponent();
        }

        #endregion
    }
}
