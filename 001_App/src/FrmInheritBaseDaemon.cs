/*
 * Minimized log window for screens that run in the background. On load it positions itself, reads
 * the line limit, and retries the database connection and system-data load on a worker thread
 * every five seconds until it succeeds or the form closes; only then does it call
 * LoadingInitialize. Report writes each message to the file logger, to the top of the list view
 * and, when DbLog is true, to the database log. Each one-second timer tick reports a change of day
 * before calling TimerTick. The title-bar close is ignored, while Alt+F4 and the Exit menu item
 * close the form.
 */
using System;
using System.Configuration;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading.Tasks;
using System.Security.Permissions;

namespace App
{
    /// <summary>
    /// アプリケーション基本フォーム
    /// </summary>
    public class FrmInheritBaseDaemon : FrmInheritBase
    {
        #region "プロパティ"
        /// <summary>画面終了制御</summary>
        private bool Terminated { get; set; } = false;

        /// <summary>DBログ制御</summary>
        public bool DbLog { get; set; } = true;

        /// <summary>
        /// Line limit of the list view, read in InitializeApplication; 0 from the setting becomes
        /// 100.
        /// </summary>
        private int MaxLine { get; set; }

        // 日付変更検知
        private int LastDay = DateTime.Now.Day;

        /// <summary>
        /// Separate designer container disposed in this class's Dispose; nothing shown assigns it.
        /// </summary>
        private IContainer components = null;
        #endregion

        #region "フォームメソッド"

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FrmInheritBaseDaemon()
        {
            // Windows フォーム デザイナ サポートに必要
            InitializeComponent();
        }

        /// <summary>
        /// フォームベースの初期化時に行われるイベント
        /// </summary>
        protected override async void BaseLoadingInitialize()
        {
            // Being async void, this returns to the base Load handler at the first await, so
            // BaseLoadingInitializeAfterAction and the timer start run before the database is
            // connected; failures after the await are caught here and reported.
            try
            {
                // 初期化処理
                await InitializeApplication();

                // The form may be closed while the connection loop waits; then the subclass
                // initialization is skipped.
                if (!Terminated)
                {
                    LoadingInitialize();
                }
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        protected override void BaseShownInitialize()
        {
            try
            {
                ShownInitialize();
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        protected override void BaseFormResize()
        {
            try
            {
                FormResize();
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        protected override void BaseTerminate()
        {
            try
            {
                // Set before Terminate so that the connection loop in Initialize sees it and
                // exits.
                Terminated = true;
                Terminate();
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        protected override void BaseTimerTick()
        {
            try
            {
                // 日付が変わったら連絡
                if (LastDay != DateTime.Now.Day)
                {
                    LastDay = DateTime.Now.Day;
                    Report(string.Format("日付が変わりました。{0:yyyy/MM/dd}", DateTime.Now));
                }

                TimerTick();
            }
            catch (Exception ex)
            {
                Report(ex);
            }
        }

        /// <summary>
        /// The form closes only after the confirmation; if ExitProcess throws, the error is
        /// reported and the form still closes.
        /// </summary>
        private void ExitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                // 確認
                if (!Messages.GetInstance.Show("MSG_A_90006"))
                {
                    return;
                }

                ExitProcess();
            }
            catch (Exception ex)
            {
                Report(ex);
            }

            Close();
        }
        #endregion

        #region "コントロールメソッド"

        /// <summary>
        /// The window goes to the left edge of the main screen at y 0.
        /// </summary>
        protected async Task InitializeApplication()
        {
            // 画面をプライマリモニタの左上に表示
            DesktopLocation = new Point(Util.GetMainScreen().Bounds.Left, 0);

            // 行数上限2024-07-04
            MaxLine = Util.GetInt(ConfigurationManager.AppSettings["MaxLine"]);
            if (MaxLine == 0)
                MaxLine = 100;

            // 起動
            await Initialize();
        }

        /// <summary>
        /// 根幹部分初期化処理をスレッドで実行
        /// </summary>
        /// <returns></returns>
        private async Task Initialize()
        {
            // The loop checks Terminated once a second and attempts a connection once every five
            // seconds; LastUpdate starts a day in the past, so the first attempt happens
            // immediately.
            await Task.Run(() =>
            {
                while (true)
                {
                    if (Terminated)
                        return;

                    if (LastUpdate.AddSeconds(5) <= DateTime.Now)
                    {
                        LastUpdate = DateTime.Now;

                        try
                        {
                            // DB接続
                            Database.GetInstance.Server = Config.GetInstance.DbServer;
                            Database.GetInstance.Port = Config.GetInstance.DbPort;
                            Database.GetInstance.Sid = Config.GetInstance.DbSid;
                            Database.GetInstance.Uid = Config.GetInstance.DbUid;
                            Database.GetInstance.Pwd = Config.GetInstance.DbPwd;
                            Database.GetInstance.ConnectTimeout = Config.GetInstance.DbConnectTimeout;
                            Database.GetInstance.CommandTimeout = Config.GetInstance.DbCommandTimeout;
                            Database.GetInstance.Open();

                            // シスパラ取得
                            Session.GetInstance.GetSystemData(true);
                            // Leaves the loop only after both the database open and the
                            // system-data load succeed; a failure is reported and retried on the
                            // next five-second slot.
                            break;
                        }
                        catch (Exception ex)
                        {
                            Report(ex);
                        }
                    }

                    System.Threading.Thread.Sleep(1000);
                }
            });
        }

        /// <summary>
        /// フォームリサイズ時の処理
        /// </summary>
        protected void FormResize()
        {
            // Sizes the single column to the client width minus a vertical scrollbar's width and 8
            // pixels, so log lines fill the list without a horizontal scrollbar.
            colLog.Width = this.ClientSize.Width - new VScrollBar().Width - 8;
        }

        /// <summary>
        /// 画面にメッセージ表示
        /// </summary>
        /// <param name="val">オブジェクト</param>
        /// <param name="lvl">ログレベル</param>
        protected void Report(object val, int lvl = NoticeDv.Success)
        {
            // Invoke lets worker threads report, such as the connection loop; the caller waits
            // until the UI thread has shown the line.
            Invoke(new Action(() =>
            {
                try
                {
                    string text = val.ToString();

                    // 例外の場合ログレベル特記
                    Exception ex = val as Exception;
                    if (ex != null)
                    {
                        // An exception is always logged as a failure with only its Message shown,
                        // whatever level was passed.
                        lvl = NoticeDv.Failure;
                        text = ex.Message;
                    }

                    // 表示情報
                    string k = lvl == NoticeDv.Success ? "i" : lvl == NoticeDv.Warning ? "w" : "e";
                    Logger.Output(lvl, val);
                    // Newest lines go to the top; after an insert that brings the count to MaxLine
                    // the oldest is removed, so with MaxLine 100 the list holds at most 99 lines.
                    lvwLog.Items.Insert(0, string.Format("{0:HH:mm:ss.fff} {1} {2}", DateTime.Now, k, text));
                    if (lvwLog.Items.Count >= MaxLine) lvwLog.Items.RemoveAt(lvwLog.Items.Count - 1);

                    // 実行ログ
                    if (DbLog)
                        Database.GetInstance.PutLog(lvl, text, Tag, 0);
                }
                catch (Exception ex)
                {
                    Logger.Output(NoticeDv.Failure, ex);
                }

                // Processes pending messages so the new line is painted even during long work on
                // the UI thread.
                Application.DoEvents();
            }));
        }
        /// <summary>
        /// 画面表示時の初期化処理
        /// </summary>
        protected virtual void LoadingInitialize()
        {
        }

        /// <summary>
        /// 画面表示時の初期化処理
        /// </summary>
        protected virtual void ShownInitialize()
        {
        }

        /// <summary>
        /// 終了処理
        /// </summary>
        protected virtual void Terminate()
        {
        }

        /// <summary>
        /// タイマー起動時の処理
        /// </summary>
        protected virtual void TimerTick()
        {
        }

        /// <summary>
        /// メニューから終了する前の処理
        /// </summary>
        protected virtual void ExitProcess()
        {
        }

        /// <summary>
        /// 閉じるボタンによる終了を無効にする
        /// </summary>
        /// <param name="m"></param>
        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override void WndProc(ref Message m)
        {
            // Win32 system-command values; the low four bits of the wParam are masked off before
            // comparing, as WM_SYSCOMMAND requires.
            const int WM_SYSCOMMAND = 0x0112;
            const int SC_CLOSE = 0XF060;
            if (m.Msg == WM_SYSCOMMAND)
            {
                // 閉じるが指示されたとき
                long command = m.WParam.ToInt64() & 0xfff0;
                if (command == SC_CLOSE)
                {
                    // なにもしない
                    m.Result = IntPtr.Zero;
                    // Swallowing SC_CLOSE disables the title-bar close button and the system-menu
                    // Close.
                    return;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Alt-F4モードで閉じるを有効に
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="keyData"></param>
        /// <returns></returns>
        [SecurityPermissionAttribute(SecurityAction.Demand, Flags = SecurityPermissionFlag.UnmanagedCode)]
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            const int WM_SYSKEYDOWN = 0x0104;
            // WM_SYSKEYDOWN with F4 is Alt+F4; closing here directly avoids the SC_CLOSE path
            // blocked in WndProc.
            if (msg.Msg == WM_SYSKEYDOWN && msg.WParam.ToInt32() == (int)Keys.F4)
            {
                Close();
                return true;
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// フォーム上のすべてのコンポーネントをクリーンアップする
        /// </summary>
        protected override void Dispose(bool disposing)
        {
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
            lvwLog = new ListView();
            colLog = new ColumnHeader();
            mstMain = new MenuStrip();
            MenuToolStripMenuItem = new ToolStripMenuItem();
            ExitToolStripMenuItem = new ToolStripMenuItem();
            mstMain.SuspendLayout();
            SuspendLayout();
            // 
            // lvwLog
            // 
            lvwLog.BackColor = Color.FromArgb(64, 64, 64);
            lvwLog.Columns.AddRange(new ColumnHeader[] { colLog });
            lvwLog.Dock = DockStyle.Fill;
            lvwLog.Font = new Font("ＭＳ ゴシック", 9F, FontStyle.Regular, GraphicsUnit.Point, 128);
            lvwLog.ForeColor = Color.WhiteSmoke;
            lvwLog.FullRowSelect = true;
            lvwLog.HeaderStyle = ColumnHeaderStyle.None;
            lvwLog.HideSelection = false;
            lvwLog.Location = new Point(0, 24);
            lvwLog.Name = "lvwLog";
            lvwLog.Size = new Size(624, 257);
            lvwLog.TabIndex = 0;
            lvwLog.UseCompatibleStateImageBehavior = false;
            lvwLog.View = View.Details;
            // 
            // colLog
            // 
            colLog.Text = "ログ";
            colLog.Width = 233;
            // 
            // mstMain
            // 
            mstMain.Items.AddRange(new ToolStripItem[] { MenuToolStripMenuItem });
            mstMain.Location = new Point(0, 0);
            mstMain.Name = "mstMain";
            mstMain.Size = new Size(624, 24);
            mstMain.TabIndex = 1;
            // 
            // MenuToolStripMenuItem
            // 
            MenuToolStripMenuItem.DropDownItems.AddRange(new ToolStripItem[] { ExitToolStripMenuItem });
            MenuToolStripMenuItem.Name = "MenuToolStripMenuItem";
            MenuToolStripMenuItem.Size = new Size(71, 20);
            MenuToolStripMenuItem.Text = "メニュー(&M)";
            // 
            // ExitToolStripMenuItem
            // 
            ExitToolStripMenuItem.Name = "ExitToolStripMenuItem";
            ExitToolStripMenuItem.Size = new Size(112, 22);
            ExitToolStripMenuItem.Text = "終了(&E)";
            ExitToolStripMenuItem.Click += ExitToolStripMenuItem_Click;
            // 
            // FrmInheritBaseDaemon
            // 
            AutoScaleMode = AutoScaleMode.None;
            ClientSize = new Size(624, 281);
            Controls.Add(lvwLog);
            Controls.Add(mstMain);
            MainMenuStrip = mstMain;
            Name = "FrmInheritBaseDaemon";
            ShowInTaskbar = true;
            WindowState = FormWindowState.Minimized;
            mstMain.ResumeLayout(false);
            mstMain.PerformLayout();
            ResumeLayout(false);
            PerformLayout();

        }

        private MenuStrip mstMain;
        private ToolStripMenuItem MenuToolStripMenuItem;
        private ToolStripMenuItem ExitToolStripMenuItem;

        // ListView
        private ColumnHeader colLog;
        /// <summary>
        /// Public, so code outside the class can read or change the log list directly, bypassing
        /// Report and its line limit.
        /// </summary>
        public ListView lvwLog;
        #endregion
    }
}
