using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
    partial class FrmWait : FrmInheritBase
    {
        #region コンポーネントデザイナー変数

        private System.ComponentModel.IContainer components = null;

        #endregion

        #region メソッド

        /// <summary>
        /// 使用中のリソースをすべてクリーンアップします。
        /// </summary>
        /// <param name="disposing">マネージ リソースを破棄する場合は true を指定し、その他の場合は false を指定します。</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region コンポーネント デザイナーで生成されたコード

        /// <summary>
        /// デザイナー サポートに必要なメソッドです。このメソッドの内容を
        /// コード エディターで変更しないでください。
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
            this.lblMsg = new LabelEx();
            this.lblStatus = new LabelEx();
            this.timView = new System.Windows.Forms.Timer(this.components);
            this.lblTitle = new LabelEx();
            this.bgwMain = new System.ComponentModel.BackgroundWorker();
            this.SuspendLayout();
            // 
            // lblMsg
            // 
            this.lblMsg.Font = new System.Drawing.Font("BIZ UDゴシック", 15.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblMsg.ForeColor = System.Drawing.Color.White;
            this.lblMsg.Location = new System.Drawing.Point(0, 176);
            this.lblMsg.Name = "lblMsg";
            this.lblMsg.Size = new System.Drawing.Size(465, 60);
            this.lblMsg.TabIndex = 0;
            this.lblMsg.Text = "しばらくお待ちください。";
            this.lblMsg.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // lblStatus
            // 
            this.lblStatus.ForeColor = System.Drawing.Color.White;
            this.lblStatus.Location = new System.Drawing.Point(152, 120);
            this.lblStatus.Name = "lblStatus";
            this.lblStatus.Size = new System.Drawing.Size(160, 20);
            this.lblStatus.TabIndex = 0;
            this.lblStatus.Tag = "Now Excuting ...";
            this.lblStatus.Text = "Now Excuting ...";
            this.lblStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // timView
            // 
            this.timView.Enabled = true;
            this.timView.Tick += new System.EventHandler(this.TimView_Tick);
            // 
            // lblTitle
            // 
            this.lblTitle.AutoSize = true;
            this.lblTitle.Font = new System.Drawing.Font("Meiryo UI", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTitle.ForeColor = System.Drawing.Color.White;
            this.lblTitle.Location = new System.Drawing.Point(16, 16);
            this.lblTitle.Name = "lblTitle";
            this.lblTitle.Size = new System.Drawing.Size(78, 20);
            this.lblTitle.TabIndex = 0;
            this.lblTitle.Tag = "";
            this.lblTitle.Text = "RAKDEL";
            this.lblTitle.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // FrmWait
            // 
            this.BackColor = System.Drawing.Color.RoyalBlue;
            this.ClientSize = new System.Drawing.Size(464, 281);
            this.ControlBox = false;
            this.Controls.Add(this.lblTitle);
            this.Controls.Add(this.lblStatus);
            this.Controls.Add(this.lblMsg);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FrmWait";
            this.Tag = "待ち画面";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
        #endregion

        #region コントロール

        /// <summary>処理中メッセージを表示するラベル</summary>
        public LabelEx lblMsg;
        /// <summary>処理中を注視させる演出に使うラベル</summary>
        private LabelEx lblStatus;
        /// <summary>処理中を注視させるタイマー</summary>
        private Timer timView;
        /// <summary>タイトルを表示するラベル</summary>
        private LabelEx lblTitle;
        /// <summary>バックグラウンド処理用ワーカー</summary>
        private System.ComponentModel.BackgroundWorker bgwMain;

        #endregion
    }
}
