/*
 * A user control that shows the current local date and time in a LabelEx and updates it each
 * second from a one-second Timer. On Load the text is set at once and the label takes the
 * control's ForeColor. On each Tick the text is refreshed, except in the designer. Any exception
 * in either handler is logged as a failure rather than raised.
 */
using System;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// 時刻表示コントロールクラス
    /// </summary>
    public class UsrTime : UserControl
	{
		#region デザイン

		private System.Windows.Forms.Timer TimTime;
		protected LabelEx lblTime;
		private System.ComponentModel.IContainer components = null;
        
		/// <summary>
		/// アンマネージ リソースの解放
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region コンポーネント デザイナ生成コード
		/// <summary> 
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を 
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            this.TimTime = new System.Windows.Forms.Timer(this.components);
            this.lblTime = new LabelEx();
            this.SuspendLayout();
            // 
            // TimTime
            // 
            this.TimTime.Enabled = true;
            this.TimTime.Interval = 1000;
            this.TimTime.Tick += new System.EventHandler(this.TimTimerTick);
            // 
            // lblTime
            // 
            this.lblTime.BackColor = System.Drawing.Color.Transparent;
            this.lblTime.Font = new System.Drawing.Font("BIZ UDゴシック", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
            this.lblTime.ForeColor = System.Drawing.Color.White;
            this.lblTime.Location = new System.Drawing.Point(0, 0);
            this.lblTime.Name = "lblTime";
            this.lblTime.Size = new System.Drawing.Size(200, 21);
            this.lblTime.TabIndex = 0;
            this.lblTime.Text = "2026/07/01（水）12:34:56";
            this.lblTime.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // UsrTime
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.lblTime);
            this.ForeColor = System.Drawing.Color.White;
            this.Name = "UsrTime";
            this.Size = new System.Drawing.Size(312, 21);
            this.Load += new System.EventHandler(this.FormLoad);
            this.ResumeLayout(false);
		}
		#endregion
		
		#endregion


		public UsrTime()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Formロード時処理
		/// </summary>
		private void FormLoad(object sender, EventArgs e)
		{
			try 
			{
				lblTime.Text = GetTime();
                lblTime.ForeColor = this.ForeColor;
            }
			catch (Exception err)
			{
				Logger.Output(NoticeDv.Failure, err);
			}
		}

		private void TimTimerTick(object sender, EventArgs e)
		{
			try 
			{
                // In the designer the tick is ignored, so the label keeps its design-time sample
                // text.
                if (this.DesignMode) return;
				lblTime.Text = GetTime();
            }
			catch (Exception err)
			{
				Logger.Output(NoticeDv.Failure, err);
			}
		}

        private string GetTime()
        {
            // The day name in parentheses comes from the current culture's abbreviated day names.
            return DateTime.Now.ToString("yyyy/MM/dd（ddd）HH:mm:ss");
        }
    }
}
