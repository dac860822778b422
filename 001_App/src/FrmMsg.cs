/*
 * Shows the message text looked up by MsgId, with MsgParams filled in, and colours the banner by
 * the message's type. The caller must set the properties before the form loads, because they are
 * read only in BaseLoadingInitialize. The Cancel button appears only for types other than 1 and 2,
 * and DefaultCancel has an effect only then.
 */
using System.Drawing;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// メッセージ画面（Messages.Show から表示）
    /// </summary>
    public sealed class FrmMsg : FrmInheritBase
    {
        #region 変数

        /// <summary>メッセージID</summary>
        public string MsgId { get; set; }
        /// <summary>置換パラメータ</summary>
        public object[] MsgParams { get; set; }
        /// <summary>キャンセルを既定のボタンにする</summary>
        public bool DefaultCancel { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FrmMsg()
        {
            InitializeComponent();
        }

        #endregion

        #region イベント

        /// <summary>
        /// [LOADING]初期化処理
        /// </summary>
        protected override void BaseLoadingInitialize()
        {
            // MsgId and MsgParams are read only here, so changing them after loading does not
            // change the displayed text.
            lblMsg.Text = Messages.GetInstance.GetMessage(MsgId, MsgParams);

            // 種別で色分け（1:エラー 2:警告 その他:確認・情報）
            switch (Messages.GetInstance.GetMessageType(MsgId))
            {
                case 1:
                    pnlType.BackColor = Color.Red;
                    lblType.Text = "エラー";
                    break;
                case 2:
                    pnlType.BackColor = Color.Orange;
                    lblType.Text = "警告";
                    break;
                default:
                    pnlType.BackColor = Color.RoyalBlue;
                    lblType.Text = "確認";
                    // エラー・警告以外はキャンセルを表示
                    btnCancel.Visible = true;
                    break;
            }

            // For type 1 or 2, Cancel stays hidden, so DefaultCancel is ignored. For example, type
            // 2 with DefaultCancel true still focuses OK.
            if (DefaultCancel && btnCancel.Visible)
            {
                // With Cancel as the AcceptButton, pressing Enter returns Cancel instead of OK.
                AcceptButton = btnCancel;
                ActiveControl = btnCancel;
            }
            else
            {
                ActiveControl = btnOk;
            }
        }

        #endregion

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// Both buttons carry a DialogResult, so a click closes the form without a handler. TopMost
        /// and CenterScreen keep the message on top of other windows and in the middle of the
        /// screen.
        /// </summary>
        private void InitializeComponent()
        {
            pnlType = new Panel();
            lblType = new LabelEx();
            lblMsg = new LabelEx();
            btnOk = new ButtonEx();
            btnCancel = new ButtonEx();
            pnlType.SuspendLayout();
            SuspendLayout();
            // 
            // pnlType
            // 
            pnlType.Controls.Add(lblType);
            pnlType.Dock = DockStyle.Top;
            pnlType.Name = "pnlType";
            pnlType.Size = new Size(480, 36);
            // 
            // lblType
            // 
            lblType.Dock = DockStyle.Fill;
            lblType.ForeColor = Color.White;
            lblType.Name = "lblType";
            lblType.TextAlign = ContentAlignment.MiddleLeft;
            // 
            // lblMsg
            // 
            lblMsg.Location = new Point(16, 48);
            lblMsg.Name = "lblMsg";
            lblMsg.Size = new Size(448, 120);
            lblMsg.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // btnOk
            // 
            btnOk.DialogResult = DialogResult.OK;
            btnOk.Location = new Point(120, 180);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(112, 40);
            btnOk.TabIndex = 0;
            btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(248, 180);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(112, 40);
            btnCancel.TabIndex = 1;
            btnCancel.Text = "キャンセル";
            btnCancel.Visible = false;
            // 
            // FrmMsg
            // 
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(480, 236);
            Controls.Add(lblMsg);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            Controls.Add(pnlType);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmMsg";
            StartPosition = FormStartPosition.CenterScreen;
            Tag = "メッセージ";
            TopMost = true;
            pnlType.ResumeLayout(false);
            ResumeLayout(false);
        }

        #endregion

        #region コントロール

        /// <summary>種別を示すパネル</summary>
        private Panel pnlType;
        /// <summary>種別</summary>
        private LabelEx lblType;
        /// <summary>メッセージ</summary>
        public LabelEx lblMsg;
        /// <summary>OKボタン</summary>
        public ButtonEx btnOk;
        /// <summary>キャンセルボタン</summary>
        public ButtonEx btnCancel;

        #endregion
    }
}
