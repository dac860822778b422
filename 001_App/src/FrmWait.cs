/*
 * Runs the assigned work on a thread-pool thread once the form is shown and ends through
 * DialogResult: OK when the work returns, or Abort with Ex set when it throws. ExecFunction wins
 * when both delegates are set, and with neither set the form reports OK at once. The mouse
 * handlers let the borderless form be dragged by its body. The timer spells out the status text
 * one character per tick.
 */
using System.Threading.Tasks;
using System.Windows.Forms;

namespace App
{
    partial class FrmWait : FrmInheritBase
    {
        #region イベント

        /// <summary>
        /// [LOADING]初期化処理
        /// </summary>
        protected override void BaseLoadingInitialize()
        {
            // マウスダウンイベント
            this.MouseDown += Form_MouseDown;
            // マウス移動イベント
            this.MouseMove += Form_MouseMove;
        }

        /// <summary>
        /// [SHOWN]初期化処理
        /// </summary>
        protected override async void BaseShownInitialize()
        {
            // Exceptions from either delegate reappear at the await and reach the catch, so this
            // async void method reports them as Abort instead of letting them escape.
            try
            {
                // 非同期処理でコマンド実行
                if (this.ExecFunction != null)
                {
                    // This lambda returns a Task, so Task.Run unwraps it and the await waits for
                    // all of the asynchronous work. Code after the await resumes on the UI thread,
                    // where DialogResult is set.
                    await Task.Run(() => this.ExecFunction());
                }
                else if (this.RecvFunction != null)
                {
                    await Task.Run(() => this.RecvFunction());
                }

                // 正常終了
                DialogResult = DialogResult.OK;
            }
            catch (System.Exception ex)
            {
                // エラーログ出力
                Logger.Output(LogType.ERROR, ex);

                // 例外を保持
                this.Ex = ex;

                // 異常終了
                DialogResult = DialogResult.Abort;
            }
        }

        #endregion

        #region プライベートメソッド

        /// <summary>
        /// マウスダウン押下時処理
        /// </summary>
        /// <param name="sender">センダー情報</param>
        /// <param name="e">イベント情報</param>
        private void Form_MouseDown(object sender, MouseEventArgs e)
        {
            try
            {
                // 左ボタンが押されている場合のみ処理する
                if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
                {
                    // Stores the press position in form coordinates; Form_MouseMove keeps the
                    // cursor at this offset.
                    this.mousePoint = new System.Drawing.Point(e.X, e.Y);
                }
            }
            catch (System.Exception ex)
            {
                // エラーログ出力
                Logger.Output(LogType.ERROR, ex);
            }
        }

        /// <summary>
        /// マウス移動時処理
        /// </summary>
        /// <param name="sender">センダー情報</param>
        /// <param name="e">イベント情報</param>
        private void Form_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                // 左ボタンが押されている場合のみ処理する
                if ((e.Button & MouseButtons.Left) == MouseButtons.Left)
                {
                    // Shifts the form by how far the cursor has moved from the press point:
                    // pressed at (10,10) and now at (15,12) moves the form 5 right and 2 down.
                    this.Location = new System.Drawing.Point(
                        this.Location.X + e.X - mousePoint.X,
                        this.Location.Y + e.Y - mousePoint.Y);
                }
            }
            catch (System.Exception ex)
            {
                // エラーログ出力
                Logger.Output(LogType.ERROR, ex);
            }
        }

        /// <summary>
        /// 表示更新タイマー処理
        /// 
        /// 処理中を注視させる
        /// </summary>
        /// <param name="sender">センダー情報</param>
        /// <param name="e">イベント情報</param>
        private void TimView_Tick(object sender, System.EventArgs e)
        {
            try
            {
                if (this.lblStatus.Text.Length == this.lblStatus.Tag.ToString().Length)
                {
                    this.lblStatus.Text = string.Empty;
                }
                else
                {
                    // Tag keeps the full text and each tick shows one more leading character of
                    // it. The check above resets the text to empty after all 16 characters of "Now
                    // Excuting ...", so one cycle takes 17 ticks.
                    this.lblStatus.Text = this.lblStatus.Tag.ToString().Substring(0, this.lblStatus.Text.Length + 1);
                }
            }
            catch (System.Exception ex)
            {
                // エラーログ出力
                Logger.Output(LogType.ERROR, ex);
            }
        }

        #endregion
    }
}
