/*
 * Asks for a user ID and password and looks the user up in M_USER. The dialog returns OK only when
 * the stored password verifies and the user's USER_DV equals UserDv.Manage. Every failed check
 * shows a message and leaves the dialog open for another try. Cancel closes it with
 * DialogResult.Cancel through the designer settings, without any handler.
 */
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// 権限確認画面（管理者のユーザID・パスワードで OK を返す）
    /// </summary>
    public sealed class FrmAuth : FrmInheritBase
    {
        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FrmAuth()
        {
            // The controls are created inside InitializeComponent, so the Click handler can only
            // be attached after this call.
            InitializeComponent();
            // btnOk has no DialogResult of its own, so OK closes the form only when this handler
            // sets one. Enter also reaches the handler because btnOk is the AcceptButton.
            btnOk.Click += BtnOk_Click;
        }

        #endregion

        #region イベント

        /// <summary>
        /// OKボタン押下時処理
        /// </summary>
        private void BtnOk_Click(object sender, System.EventArgs e)
        {
            try
            {
                // 未入力
                if (string.IsNullOrEmpty(txtUserId.Text) || string.IsNullOrEmpty(txtPassword.Text))
                {
                    MsgBox("MSG_W_90101");
                    return;
                }

                StringBuilder sql = new StringBuilder();
                BindParams bp = new BindParams();

                sql.Append("SELECT USER_ID");
                sql.Append("     , USER_NM");
                sql.Append("     , USER_DV");
                sql.Append("     , PASSWORD");
                sql.Append("  FROM M_USER");
                sql.Append(" WHERE USER_ID = :p1");

                bp.Append("p1", DbParameterType.Varchar, txtUserId.Text);
                // The typed ID goes in as bind parameter p1, not as SQL text. An unregistered ID
                // returns zero rows, which the next check treats the same way as a wrong password.
                DataTable dt = Database.GetInstance.ExecuteGetReader(sql, bp);

                // ユーザ未登録・パスワード不一致
                if (dt.Rows.Count == 0 || !IdentityPassword.VerifyPassword(Util.GetStr(dt.Rows[0]["PASSWORD"]), txtPassword.Text))
                {
                    MsgBox("MSG_W_90102");
                    // Selecting the whole password means the next keystroke replaces it instead of
                    // appending to it.
                    txtPassword.SelectAll();
                    return;
                }

                // 管理者以外
                if (Util.GetInt(dt.Rows[0]["USER_DV"]) != UserDv.Manage)
                {
                    MsgBox("MSG_W_90103", Util.GetStr(dt.Rows[0]["USER_NM"]));
                    return;
                }

                // Setting DialogResult on a modally shown form closes it and hands OK back to the
                // caller.
                DialogResult = DialogResult.OK;
            }
            catch (System.Exception ex)
            {
                // Database or verification errors are shown here, and the dialog stays open
                // because DialogResult is left unset.
                ShowErrorMessage(ex);
            }
        }

        #endregion

        #region Windows フォーム デザイナで生成されたコード

        private void InitializeComponent()
        {
            lblUserId = new LabelEx();
            txtUserId = new TextBoxEx();
            lblPassword = new LabelEx();
            txtPassword = new TextBoxEx();
            btnOk = new ButtonEx();
            btnCancel = new ButtonEx();
            SuspendLayout();
            // 
            // lblUserId
            // 
            lblUserId.Location = new Point(24, 28);
            lblUserId.Name = "lblUserId";
            lblUserId.Size = new Size(120, 24);
            lblUserId.Text = "ユーザID";
            // 
            // txtUserId
            // 
            txtUserId.Location = new Point(152, 24);
            txtUserId.MaxLength = 20;
            txtUserId.Name = "txtUserId";
            txtUserId.Size = new Size(200, 24);
            txtUserId.TabIndex = 0;
            // 
            // lblPassword
            // 
            lblPassword.Location = new Point(24, 68);
            lblPassword.Name = "lblPassword";
            lblPassword.Size = new Size(120, 24);
            lblPassword.Text = "パスワード";
            // 
            // txtPassword
            // 
            txtPassword.Location = new Point(152, 64);
            txtPassword.MaxLength = 50;
            txtPassword.Name = "txtPassword";
            txtPassword.Size = new Size(200, 24);
            txtPassword.TabIndex = 1;
            txtPassword.UseSystemPasswordChar = true;
            // 
            // btnOk
            // 
            btnOk.Location = new Point(104, 112);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(112, 40);
            btnOk.TabIndex = 2;
            btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(232, 112);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(112, 40);
            btnCancel.TabIndex = 3;
            btnCancel.Text = "キャンセル";
            // 
            // FrmAuth
            // 
            AcceptButton = btnOk;
            CancelButton = btnCancel;
            ClientSize = new Size(384, 172);
            Controls.Add(lblUserId);
            Controls.Add(txtUserId);
            Controls.Add(lblPassword);
            Controls.Add(txtPassword);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmAuth";
            Tag = "権限確認";
            Text = "権限確認";
            ResumeLayout(false);
            PerformLayout();
        }

        #endregion

        #region コントロール

        private LabelEx lblUserId;
        /// <summary>ユーザID</summary>
        public TextBoxEx txtUserId;
        private LabelEx lblPassword;
        /// <summary>パスワード</summary>
        public TextBoxEx txtPassword;
        /// <summary>OKボタン</summary>
        public ButtonEx btnOk;
        /// <summary>キャンセルボタン</summary>
        public ButtonEx btnCancel;

        #endregion
    }
}
