using System;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// 画面遷移を行うクラス
    /// PGから画面遷移等を行う場合はAppContextクラスから遷移する
    /// </summary>
    public class AppContext : ApplicationContext
    {
        /// <summary>
        /// シングルトンインスタンス
        /// </summary>
        public static AppContext GetInstance { get; } = new AppContext();

        /// <summary>
        /// 非公開コンストラクタ
        /// </summary>
        private AppContext()
        {
        }

        #region "独自メソッド"

        /// <summary>
        /// 最初に開かれる画面を設定
        /// </summary>
        /// <param name="frm"></param>
        /// <returns></returns>
        public Form Initialize(FrmInheritBase frm)
        {
            MainForm = frm;
            return MainForm;
        }

        /// <summary>
        /// 画面戻りをしない画面遷移を行う
        /// </summary>
        /// <param name="frm"></param>
        /// <param name="args"></param>
        public void Transition(FrmInheritBase frm, object args = null)
        {
            // MainForm must be a FrmInheritBase; its timer is stopped so a hidden screen does not
            // keep ticking.
            FrmInheritBase oldForm = (FrmInheritBase)MainForm;
            oldForm.timMain.Stop();
            frm.TranArgs = args;
            frm.OldForm = oldForm;

            // MainForm is switched first because closing the current MainForm ends the
            // ApplicationContext message loop.
            MainForm = frm;

            // MainFormを変更しないと多窓時に正常な挙動にならないので注意。
            MainForm.Show();
            MainForm.Hide();

            // WindowStateを指定すると勝手に最大化されるので注意。
            if (oldForm.FormBorderStyle != FormBorderStyle.FixedSingle)
            {
                MainForm.Top = oldForm.Top;
                MainForm.Left = oldForm.Left;
                MainForm.WindowState = oldForm.WindowState;
            }

            // The new screen is shown before the old one is hidden, so a window is always visible.
            // The old screen is kept, not closed, for TransitionBack.
            MainForm.Show();
            oldForm.Hide();
        }

        /// <summary>
        /// 戻り画面遷移
        /// ボタンのClickイベントで[frm.Unload]を呼び出す
        /// </summary>
        /// <param name="frm"></param>
        public void TransitionBack(FrmInheritBase frm)
        {
            if (frm.OldForm == null)
                return;

            // frm itself is not closed here; the caller closes it, for example via Unload.
            MainForm = frm.OldForm;
            MainForm.Show();

            ((FrmInheritBase)MainForm).TransitionBack(frm);
            ((FrmInheritBase)MainForm).TransitionBackCallback(frm);
            ((FrmInheritBase)MainForm).timMain.Start();

            // Clearing the link makes a repeated call do nothing.
            frm.OldForm = null;
        }

        public void TransitionFirst(FrmInheritBase frm)
        {
            // The first screen becomes MainForm again before every screen after it in the chain is
            // closed, each running its FormClosed cleanup, and its timer starts again.
            FrmInheritBase first = frm;
            while (first.OldForm != null)
                first = first.OldForm;
            MainForm = first;
            GetOldForm(frm);
            MainForm.Show();
            first.timMain.Start();
        }

        /// <summary>
        /// 最初(一番古い)のフォームとそこから連なる全フォームを破棄して返す
        /// </summary>
        /// <param name="frm"></param>
        /// <returns></returns>
        public FrmInheritBase GetOldForm(FrmInheritBase frm)
        {
            if (frm.OldForm == null)
            {
                return frm;
            }
            else
            {
                FrmInheritBase rtn = frm.OldForm;
                frm.Close();
                return GetOldForm(rtn);
            }
        }
        #endregion
    }
}
