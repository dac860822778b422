/*
 * Base form that the application's screens derive from. Its constructor wires the Load, Shown,
 * Activated, Resize, FormClosed and key events to private handlers that log, catch exceptions and
 * then call protected virtual hooks for subclasses to override. On load it maps F01–F12 to the
 * buttons named btnF01–btnF12, disables and hides them all, and then lets the subclass register
 * the buttons it uses. Function keys and button clicks both end in ExecFuncButton, which runs the
 * delegate registered for that key. Barcode events from a shared source reach only the form whose
 * Name was activated last, and a one-second timer drives BaseTimerTick.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// アプリケーション基本フォーム
    /// </summary>
    public class FrmInheritBase : Form
    {
        /// <summary>
        /// 遷移前画面から渡されたパラメータ
        /// </summary>
        public object TranArgs;

        /// <summary>
        /// 遷移先画面から渡されたパラメータ
        /// </summary>
        public object TranResult;

        /// <summary>
        /// 遷移前画面
        /// </summary>
        public FrmInheritBase OldForm;
        /// <summary>
        /// スキャナ使用有無
        /// </summary>
        [Category("動作"), Description("スキャナの使用有無を指定します。"), DefaultValue(false)]
        public bool UseScanner { get; set; } = false;

        /// <summary>
        /// スキャナ非同期実行有無
        /// </summary>
        [Category("動作"), Description("スキャン動作の非同期実行有無を指定します。"), DefaultValue(true)]
        public bool UseScannerAsync { get; set; } = true;

        /// <summary>
        /// スキャン時のイベント
        /// </summary>
        public delegate void RecvBarcodeAfterAction();
        /// <summary>
        /// スキャン時イベント
        /// </summary>
        public RecvBarcodeAfterAction ActRecvBarcode;

        /// <summary>
        /// バーコード受信時にフォーカスされるテキストボックス
        /// 20240116 null可能
        /// </summary>
        public TextBoxEx TxtRecvBarcode;

        /// <summary>
        /// 出力用テーブル
        /// </summary>
        protected DataGridView OutputCsvDataTable = null;
        /// <summary>
        /// 最終更新日時
        /// </summary>
        protected DateTime LastUpdate = DateTime.Now.AddDays(-1);
        /// <summary>
        /// プロセス名
        /// </summary>
        protected string ProcNm = string.Empty;

        /// <summary>
        /// ボタンマップ
        /// </summary>
        protected Dictionary<FuncButton, ButtonEx> FuncButtonMap;
        /// <summary>
        /// ボタンイベントデリゲート
        /// </summary>
        protected delegate void FuncButtonEventDelegate();
        /// <summary>
        /// ボタンイベントマップ
        /// </summary>
        protected Dictionary<FuncButton, FuncButtonEventDelegate> FuncButtonEventMap;

        /// <summary>
        /// Control names of the function buttons. F01–F12 are the names matched by the key handler,
        /// InitFuncButtonMap and ExecFuncButton, so a subclass button must carry exactly one of
        /// these names to be found.
        /// </summary>
        protected const string F01 = "btnF01";
        protected const string F02 = "btnF02";
        protected const string F03 = "btnF03";
        protected const string F04 = "btnF04";
        protected const string F05 = "btnF05";
        protected const string F06 = "btnF06";
        protected const string F07 = "btnF07";
        protected const string F08 = "btnF08";
        protected const string F09 = "btnF09";
        protected const string F10 = "btnF10";
        protected const string F11 = "btnF11";
        protected const string F12 = "btnF12";
        protected const string F21 = "btnF21";
        protected const string F22 = "btnF22";
        protected const string F23 = "btnF23";
        protected const string ESC = "btnEsc";
        protected const int DefaultWidth = 1280;
        protected const int DefaultHeight = 1024;

        /// <summary>
        /// 一定間隔ごとに実行するタイマーコントロールをインスタンス化します
        /// </summary>
        public Timer timMain;

        /// <summary>
        /// Decides both whether the timer starts at the end of loading and whether TimMainTick
        /// restarts it after each tick; a subclass that sets it to false must start timMain itself.
        /// </summary>
        protected bool TimerAutoReStart { get; set; } = true;
        /// <summary>
        /// 現在アクティブなフォーム名（TIMER、バーコード判定用）
        /// </summary>
        protected static string ActiveFormName = string.Empty;

        /// <summary>
        /// Container for designer components, disposed in Dispose when it is not null; nothing in
        /// this class assigns it.
        /// </summary>
        private IContainer components = null;

        #region "フォームメソッド"

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FrmInheritBase()
        {
            // Windows フォーム デザイナ サポートに必要
            InitializeComponent();

            // 初期化イベント
            Load += new EventHandler(FrmInheritBaseLoadingInitialize);
            // Each handler below wraps a virtual hook in try/catch, so a subclass hook that throws
            // is logged or shown instead of ending the event.
            Shown += new EventHandler(FrmInheritBaseShown);
            Activated += new EventHandler(FrmInheritBaseFormActivated);
            Resize += new EventHandler(FrmInheritBaseFormResize);
            FormClosed += new FormClosedEventHandler(FrmInheritBaseTerminate);
            KeyDown += new KeyEventHandler(FrmInheritBaseKeyDown);
            KeyUp += new KeyEventHandler(FrmInheritBaseKeyUp);
        }

        #endregion

        #region "コントロールメソッド"

        /// <summary>
        /// ファンクションボタン実行中制御
        /// </summary>
        private bool IsExecuting = false;

        #endregion

        #region "イベントハンドラ"

        /// <summary>
        /// フォームベースの初期化時に行われるイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void FrmInheritBaseLoadingInitialize(object sender, EventArgs e)
        {
            // Exceptions from any step, including subclass hooks, end the rest of loading and are
            // shown through ShowErrorMessage, so a throw in BaseLoadingInitialize also skips the
            // after-action hook and the timer start.
            try
            {
                // In the Windows Forms designer, loading stops here so that logging, the scanner
                // subscription and subclass code do not run.
                if (DesignMode)
                    return;

                // Tag must be set on the form: a null Tag throws here and the whole load goes to
                // the catch block.
                Logger.Output(NoticeDv.Success, string.Format("<{0}>画面表示({1})", this.Name, Tag.ToString().Replace("\n", string.Empty)));
                // For example ProcNo "A", LineNo "1" and Tag "Picking" give "[A1]Picking".
                ProcNm = string.Format("[{0}{1}]{2}", Config.GetInstance.ProcNo, Config.GetInstance.LineNo, Tag);

                // The subscription is paired with the unsubscription in FrmInheritBaseTerminate;
                // both check UseScanner, so the property must not change while the form is open.
                if (UseScanner)
                {
                    // The shared event source keeps a reference to this form until the handler is
                    // removed on close.
                    FrmDocs.GetInstance.RecvBarcode += FrmInheritBaseRecvBarcode;
                }

                // The map must exist before InitFuncButton runs, because every overload indexes
                // FuncButtonMap and FuncButtonEventMap.
                InitFuncButtonMap();
                // All twelve buttons start disabled and hidden; a subclass shows only the ones it
                // registers in the hook below.
                InitFuncButton();

                // The subclass hook runs after the buttons are reset, so the buttons it registers
                // stay enabled.
                BaseLoadingInitialize();
                BaseLoadingInitializeAfterAction();

                // The timer starts only after all initialization, so BaseTimerTick never sees a
                // half-loaded form.
                if (TimerAutoReStart)
                {
                    timMain.Start();
                }
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Runs when the form is first displayed; a failure is shown to the user, like failures
        /// during load.
        /// </summary>
        private void FrmInheritBaseShown(object sender, EventArgs e)
        {
            try
            {
                BaseShownInitialize();
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        /// <summary>
        /// Sets the shared static name that FrmInheritBaseRecvBarcode compares against, so barcodes
        /// go to whichever screen was activated last.
        /// </summary>
        private void FrmInheritBaseFormActivated(object sender, EventArgs e)
        {
            try
            {
                ActiveFormName = Name;

                BaseFormActivated();
            }
            catch (Exception ex)
            {
                // Failures here are only logged and not shown in a dialog.
                Logger.Output(NoticeDv.Failure, ex);
            }
        }

        private void FrmInheritBaseFormResize(object sender, EventArgs e)
        {
            try
            {
                BaseFormResize();
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);
            }
        }

        /// <summary>
        /// Runs after the form has closed, whether through Unload, AppContext.GetOldForm or a
        /// direct Close.
        /// </summary>
        private void FrmInheritBaseTerminate(object sender, FormClosedEventArgs e)
        {
            try
            {
                // The timer is stopped and disposed first, so no tick reaches a subclass after
                // BaseTerminate has run.
                timMain.Stop();
                timMain.Dispose();

                if (UseScanner)
                {
                    // Removing the handler lets the shared barcode source stop calling into this
                    // closed form.
                    FrmDocs.GetInstance.RecvBarcode -= FrmInheritBaseRecvBarcode;
                }

                BaseTerminate();

                Logger.Output(NoticeDv.Success, string.Format("<{0}>画面クローズ", Name));
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);
            }
        }

        /// <summary>
        /// KeyPreview is set in InitializeComponent, so the form receives these keys before the
        /// focused control does.
        /// </summary>
        private void FrmInheritBaseKeyDown(object sender, KeyEventArgs e)
        {
            string btnName = string.Empty;

            try
            {
                // F1–F12 are turned into button names; Return calls BaseEnterKeyDown at once, and
                // any other key falls through with an empty name and does nothing more.
                switch (e.KeyCode)
                {
                    case Keys.F1:
                        btnName = F01;
                        break;

                    case Keys.F2:
                        btnName = F02;
                        break;

                    case Keys.F3:
                        btnName = F03;
                        break;

                    case Keys.F4:
                        btnName = F04;
                        break;

                    case Keys.F5:
                        btnName = F05;
                        break;

                    case Keys.F6:
                        btnName = F06;
                        break;

                    case Keys.F7:
                        btnName = F07;
                        break;

                    case Keys.F8:
                        btnName = F08;
                        break;

                    case Keys.F9:
                        btnName = F09;
                        break;

                    case Keys.F10:
                        btnName = F10;
                        break;

                    case Keys.F11:
                        btnName = F11;
                        break;

                    case Keys.F12:
                        btnName = F12;
                        break;
                    case Keys.Return:
                        BaseEnterKeyDown();
                        break;
                }

                // F10（メニュー）キーが押されたらメニューに戻らない
                if (e.KeyCode == Keys.F10)
                {
                    // F10 otherwise starts Windows menu-bar activation; marking it handled keeps
                    // focus on the form.
                    e.Handled = true;
                }

                // ファンクションボタンが押された
                if (!string.IsNullOrEmpty(btnName))
                {
                    // PerformClick only acts on a button that is enabled and visible, so a key for
                    // an unregistered, hidden button does nothing; a form with no button of that
                    // name gets BaseFunctionKeyDown instead.
                    ButtonEx btn = FindButton(btnName);
                    if (btn != null)
                    {
                        btn.PerformClick();  // ボタンがClickされたようにふるまう。CausesValidation取得
                    }
                    else
                    {
                        BaseFunctionKeyDown(e);
                    }
                }
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        private void FrmInheritBaseKeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                switch (e.KeyCode)
                {
                    // ALTキー押下時
                    case Keys.Snapshot:
                        if ((e.Modifiers & Keys.Alt) == Keys.Alt)
                        {
                        }
                        break;

                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);
            }
        }

        /// <summary>
        /// Stopping the timer before the hook keeps a second tick from starting while the first is
        /// still running, for example while a subclass pumps messages with Application.DoEvents.
        /// </summary>
        protected void TimMainTick(object sender, EventArgs e)
        {
            try
            {
                timMain.Stop();

                BaseTimerTick();
            }
            finally
            {
                // There is no catch block, so an exception from BaseTimerTick still propagates,
                // but the timer is restarted first when TimerAutoReStart is true.
                if (TimerAutoReStart)
                {
                    timMain.Start();
                }
            }
        }

        /// <summary>
        /// バーコード受信時の処理
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected void FrmInheritBaseRecvBarcode(object sender, RecvBarcodeEventArgs e)
        {
            // Every form with UseScanner subscribes to the same event, so only the form whose Name
            // matches the last activated one acts on the scan.
            if (ActiveFormName != Name)
                return;

            // A form may use the scanner without a target box; then scans are ignored.
            if (TxtRecvBarcode == null)
                return;

            // スレッドからだとNot Workingが出るので一度Invokeを通す
            Invoke(new Action(() =>
            {
                try
                {
                    // The scan event may arrive on a background thread, so all control access
                    // below happens inside Invoke on the UI thread.
                    Logger.Output(NoticeDv.Success, string.Format("<{0}>バーコード受信({1})", Name, e.Value));

                    // For example with MaxLength 10, a 13-character scan keeps its first 10
                    // characters; e.Value itself is changed, so later reads of e see the shortened
                    // value.
                    if (e.Value.Length > TxtRecvBarcode.MaxLength)
                    {
                        e.Value = e.Value.Substring(0, TxtRecvBarcode.MaxLength);
                    }

                    TxtRecvBarcode.Text = e.Value;
                    TxtRecvBarcode.Focus();
                    TxtRecvBarcode.SelectAll();

                    // 受信後イベント呼び出し
                    if (ActRecvBarcode != null)
                    {
                        // With async on, the callback is queued from a worker thread and runs
                        // after this Invoke returns, once the text is set and focused; otherwise
                        // it runs right away inside this call.
                        if (UseScannerAsync)
                        {
                            Task.Run(() => ActRecvBarcodeThread());
                        }
                        else
                        {
                            ActRecvBarcodeThread();
                        }
                    }

                }
                catch (Exception ex)
                {
                    ShowErrorMessage(ex);
                }
            }));
        }

        /// <summary>
        /// 受信後イベント呼び出し
        /// </summary>
        protected void ActRecvBarcodeThread()
        {
            // The delegate is always marshalled back to the UI thread, whether it is reached from
            // Task.Run or directly, so subclass callbacks can touch controls.
            Invoke(new Action(() =>
            {
                try
                {
                    ActRecvBarcode();
                }
                catch (Exception ex)
                {
                    ShowErrorMessage(ex);
                }
            }));
        }
        #endregion

        #region "独自メソッド"

        /// <summary>
        /// 画面表示時の初期化処理
        /// </summary>
        protected virtual void BaseLoadingInitialize()
        {
        }

        /// <summary>
        /// 画面表示時のの初期化処理後
        /// </summary>
        protected virtual void BaseLoadingInitializeAfterAction()
        {
        }

        /// <summary>
        /// 画面表示時の初期化処理
        /// </summary>
        protected virtual void BaseShownInitialize()
        {
        }

        /// <summary>
        /// Called from the Activated handler after ActiveFormName has been updated.
        /// </summary>
        protected virtual void BaseFormActivated()
        {
        }

        /// <summary>
        /// Called on every Resize; exceptions are only logged.
        /// </summary>
        protected virtual void BaseFormResize()
        {
        }

        /// <summary>
        /// Unload closes the form only when this returns true; a subclass can return false to keep
        /// the screen open.
        /// </summary>
        protected virtual bool BaseUnloadConfirm()
        {
            return true;
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        protected virtual void BaseTerminate()
        {
        }

        /// <summary>
        /// 画面EnetrKey押下時の処理
        /// </summary>
        protected virtual void BaseEnterKeyDown()
        {
        }

        /// <summary>
        /// Reached only for F1–F12 when the form has no button with the matching name.
        /// </summary>
        protected virtual void BaseFunctionKeyDown(KeyEventArgs e)
        {
        }

        /// <summary>
        /// ファンクションボタンClick時の事前処理
        /// </summary>
        protected virtual void BaseBeforeAction()
        {
        }

        /// <summary>
        /// ファンクションボタンClick時の事後処理
        /// </summary>
        protected virtual void BaseAfterAction()
        {
        }

        /// <summary>
        /// Runs on the UI thread once per timer interval, with the timer stopped for its whole run.
        /// </summary>
        protected virtual void BaseTimerTick()
        {
        }

        /// <summary>
        /// [遷移先]から[遷移元]画面への処理
        /// spread.dll対策PopupWindow画面の復帰時にはシステム画面からしか呼べないように分離
        /// </summary>
        /// <param name="frm"></param>
        public virtual void TransitionBackCallback(FrmInheritBase frm)
        {
        }

        protected virtual void WindowStateChange()
        {
        }

        /// <summary>
        /// Every key F01–F12 is always present, so later indexing never misses a key; the value is
        /// null when the form has no button of that name, and each overload below checks for that.
        /// </summary>
        protected void InitFuncButtonMap()
        {
            FuncButtonEventMap = new Dictionary<FuncButton, FuncButtonEventDelegate>();
            FuncButtonMap = new Dictionary<FuncButton, ButtonEx>
            {
                { FuncButton.F01, FindButton(F01) },
                { FuncButton.F02, FindButton(F02) },
                { FuncButton.F03, FindButton(F03) },
                { FuncButton.F04, FindButton(F04) },
                { FuncButton.F05, FindButton(F05) },
                { FuncButton.F06, FindButton(F06) },
                { FuncButton.F07, FindButton(F07) },
                { FuncButton.F08, FindButton(F08) },
                { FuncButton.F09, FindButton(F09) },
                { FuncButton.F10, FindButton(F10) },
                { FuncButton.F11, FindButton(F11) },
                { FuncButton.F12, FindButton(F12) },
            };
        }

        /// <summary>
        /// Keeps the button's current caption; with prefix false by default the text stays as the
        /// designer set it.
        /// </summary>
        protected void InitFuncButton(FuncButton id, FuncButtonEventDelegate method, bool prefix = false)
        {
            if (FuncButtonMap[id] != null)
            {
                InitFuncButton(id, FuncButtonMap[id].Text, method, prefix);
            }
        }

        /// <summary>
        /// Registers or replaces the delegate for id even when the form has no such button, so
        /// ExecFuncButton can still find it.
        /// </summary>
        protected void InitFuncButton(FuncButton id, string text, FuncButtonEventDelegate method, bool prefix = true)
        {
            // ボタンが押された時に実行するブロックを登録
            if (!FuncButtonEventMap.ContainsKey(id))
            {
                FuncButtonEventMap.Add(id, method);
            }
            else
            {
                FuncButtonEventMap[id] = method;
            }

            if (FuncButtonMap[id] != null)
            {
                // ボタンが押された時に実行するブロックへ（二重登録しない）
                FuncButtonMap[id].Click -= new EventHandler(ExecFuncButton);
                // Removing before adding keeps exactly one ExecFuncButton subscription when the
                // same button is registered several times.
                FuncButtonMap[id].Click += new EventHandler(ExecFuncButton);

                // キャプション
                FuncButtonMap[id].Text = prefix ? $"{EnumAttribute.GetAttr(id)} {text}" : text;
                // 使用可能
                FuncButtonMap[id].Enabled = true;
                // 色戻す
                FuncButtonMap[id].BackColor = FuncButtonMap[id].BackColorDefault;
                // With prefix true the caption becomes the enum attribute of id, a space, then
                // text; the default colors are restored because the disable overload changed them.
                FuncButtonMap[id].ForeColor = FuncButtonMap[id].ForeColorDefault;
                // 表示する
                FuncButtonMap[id].Visible = true;
            }
        }

        /// <summary>
        /// Removing the delegate makes a later ExecFuncButton for this id fail its dictionary
        /// lookup, and that error is shown by its catch block.
        /// </summary>
        protected void InitFuncButton(FuncButton id)
        {
            // ボタンが押された時に実行するブロックを除外
            if (FuncButtonEventMap.ContainsKey(id))
            {
                FuncButtonEventMap.Remove(id);
            }

            if (FuncButtonMap[id] != null)
            {
                // ボタンが押された時に実行するブロックから除外
                FuncButtonMap[id].Click -= new EventHandler(ExecFuncButton);

                // 使用不可能
                FuncButtonMap[id].Enabled = false;
                // 色変更
                FuncButtonMap[id].BackColor = FuncButtonMap[id].BackColorDisable;
                // Disabled, hidden buttons are also skipped by PerformClick in the key handler.
                FuncButtonMap[id].ForeColor = FuncButtonMap[id].ForeColorDisable;
                // 非表示
                FuncButtonMap[id].Visible = false;
            }
        }

        /// <summary>
        /// ボタンの初期化
        /// </summary>
        protected void InitFuncButton()
        {
            // Resets all twelve buttons; subclasses call the other overloads afterwards to
            // register the buttons they use.
            InitFuncButton(FuncButton.F01);
            InitFuncButton(FuncButton.F02);
            InitFuncButton(FuncButton.F03);
            InitFuncButton(FuncButton.F04);
            InitFuncButton(FuncButton.F05);
            InitFuncButton(FuncButton.F06);
            InitFuncButton(FuncButton.F07);
            InitFuncButton(FuncButton.F08);
            InitFuncButton(FuncButton.F09);
            InitFuncButton(FuncButton.F10);
            InitFuncButton(FuncButton.F11);
            InitFuncButton(FuncButton.F12);
        }

        /// <summary>
        /// Single handler for every function button; the button is identified by its control Name,
        /// not by its caption.
        /// </summary>
        protected void ExecFuncButton(object sender, EventArgs e)
        {
            try
            {
                // The flag stops re-entry while an action is running, for example a second click
                // or key press handled during a dialog.
                if (IsExecuting)
                    return;
                IsExecuting = true;

                // btnF12 and any name that is not matched below both resolve to F12.
                FuncButton btnId = FuncButton.F12;
                Button btn = (Button)sender;

                // ファンクションキー押下時ロギング
                Logger.Output(NoticeDv.Success, string.Format("<{0}>{1} Click({2})", Name, btn.Name, btn.Text.Trim()));

                // 事前処理
                BaseBeforeAction();

                // BaseBeforeAction has already run, so it also runs for a click whose delegate
                // later fails to resolve.
                switch (btn.Name)
                {
                    case F01:
                        btnId = FuncButton.F01;
                        break;

                    case F02:
                        btnId = FuncButton.F02;
                        break;

                    case F03:
                        btnId = FuncButton.F03;
                        break;

                    case F04:
                        btnId = FuncButton.F04;
                        break;

                    case F05:
                        btnId = FuncButton.F05;
                        break;

                    case F06:
                        btnId = FuncButton.F06;
                        break;

                    case F07:
                        btnId = FuncButton.F07;
                        break;

                    case F08:
                        btnId = FuncButton.F08;
                        break;

                    case F09:
                        btnId = FuncButton.F09;
                        break;

                    case F10:
                        btnId = FuncButton.F10;
                        break;

                    case F11:
                        btnId = FuncButton.F11;
                        break;

                    default:
                        btnId = FuncButton.F12;
                        break;
                }

                // Throws when no delegate is registered for btnId; the catch block then shows the
                // error and BaseAfterAction is skipped.
                FuncButtonEventMap[btnId].Invoke();

                // 事後処理
                BaseAfterAction();
            }
            catch (Exception ex)
            {
                // The finally block always clears the flag, so one failed action does not block
                // later ones.
                ShowErrorMessage(ex);
            }
            finally
            {
                IsExecuting = false;
            }
        }

        /// <summary>
        /// 戻り画面遷移
        /// AppContext.TransitionBackから遷移
        /// </summary>
        /// <param name="frm"></param>
        public void TransitionBack(FrmInheritBase frm)
        {
            // Called on the screen being returned to, before TransitionBackCallback; fixed-size
            // screens keep their own position and size.
            try
            {
                if (FormBorderStyle != FormBorderStyle.FixedSingle)
                {
                    Top = frm.Top;
                    Left = frm.Left;
                    Width = frm.Width;
                    Height = frm.Height;
                    // WindowState is set after the bounds so a maximized child leaves the parent
                    // maximized as well.
                    WindowState = frm.WindowState;
                }
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);
            }
        }

        /// <summary>
        /// Close raises FormClosed, so the timer, scanner and BaseTerminate cleanup run through
        /// FrmInheritBaseTerminate.
        /// </summary>
        public void Unload()
        {
            if (!BaseUnloadConfirm())
                return;

            // Setting DialogResult first means a screen opened with ShowDialog reports Cancel to
            // its caller.
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Returns the bool result of the message dialog for the given message id, formatted with
        /// values.
        /// </summary>
        public bool MsgBox(string id, params string[] values)
        {
            return Messages.GetInstance.Show(id, values);
        }

        /// <summary>
        /// Same as MsgBox, but with the dialog's default button set to cancel.
        /// </summary>
        public bool MsgBoxDefaultCancel(string id, params string[] values)
        {
            return Messages.GetInstance.ShowDefaultCancel(id, values);
        }

        /// <summary>
        /// Logs the full exception, then shows only its Message in the generic error message;
        /// subclasses may override to change this.
        /// </summary>
        protected virtual void ShowErrorMessage(Exception ex)
        {
            Logger.Output(NoticeDv.Failure, ex);
            Messages.GetInstance.Show("MSG_E_99999", new object[] { ex.Message });
        }

        /// <summary>
        /// Opens the authentication dialog modally over this form and returns true only when it
        /// closes with OK; the dialog is disposed either way.
        /// </summary>
        public bool Auth()
        {
            using (FrmAuth frmAuth = new FrmAuth())
            {
                frmAuth.ShowDialog(this);

                if (frmAuth.DialogResult == DialogResult.OK)
                    return true;
                else
                    return false;
            }
        }

        /// <summary>
        /// 当該画面のコントロールコレクションからコントロール名が一致するボタンを返します
        /// </summary>
        /// <param name="name">検索ボタン名</param>
        /// <returns></returns>
        public ButtonEx FindButton(string name)
        {
            // Searches nested containers too and takes the first match; a control with that name
            // that is not a ButtonEx makes the cast throw.
            var ctrl = Controls.Find(name, true);
            if (ctrl.Length != 0)
                return (ButtonEx)ctrl[0];
            else
                return null;
        }

        /// <summary>
        /// 当該画面のコントロールコレクションからコントロール名が一致するLabelExを返します
        /// </summary>
        /// <param name="name">検索ボタン名</param>
        /// <returns></returns>
        public LabelEx FindLabel(string name)
        {
            // Same search as FindButton, cast to LabelEx.
            var ctrl = Controls.Find(name, true);
            if (ctrl.Length != 0)
                return (LabelEx)ctrl[0];
            else
                return null;
        }

        /// <summary>
        /// 画面のコントロールを列挙
        /// </summary>
        /// <param name="top"></param>
        /// <returns></returns>
        private Control[] GetAllControls(Control top)
        {
            // Depth-first walk that adds each control before its own children, so for a panel
            // holding a button the order is panel, then button.
            var controls = new System.Collections.ArrayList();
            foreach (Control c in top.Controls)
            {
                controls.Add(c);
                controls.AddRange(GetAllControls(c));
            }
            return (Control[])controls.ToArray(typeof(Control));
        }

        /// <summary>
        /// フォーム上のすべてのコンポーネントをクリーンアップする
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container here before the base class disposes the form and its
            // controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Windows フォーム デザイナで生成されたコード
        // メモ: 以下のプロシージャは Windows フォーム デザイナで必要です。
        // Windows フォーム デザイナを使用して変更できます。
        // コード エディタを使って変更しないでください。
        private void InitializeComponent()
        {
            timMain = new Timer();
            SuspendLayout();
            // 
            // timMain
            // 
            timMain.Interval = 1000;
            timMain.Tick += new EventHandler(TimMainTick);
            // 
            // FrmInheritBase
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(284, 261);
            DoubleBuffered = true;
            Font = new Font("BIZ UDゴシック", 12F, FontStyle.Regular, GraphicsUnit.Point, 128);
            KeyPreview = true;
            Name = "FrmInheritBase";
            ShowIcon = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "RAKDEL";
            ResumeLayout(false);
        }

        #endregion
    }
}
