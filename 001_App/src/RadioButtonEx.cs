/*
 * Radio button that changes its colours when checked and exposes its state as 1 or 0.
 * OnCheckedChanged applies the selected colours on check and resets to a transparent background
 * and black text on uncheck. GetValue and SetValue convert between Checked and that integer form.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// 拡張RadioButtonS
    /// </summary>
    public class RadioButtonEx : RadioButton
    {
        #region 公開プロパティ
        /// <summary>選択時背景色</summary>
        [Category("表示")]
        [Description("選択時の背景色")]
        [DefaultValue(typeof(Color), "Transparent")]
        public Color BackColorSelected { get; set; } = Color.Transparent;
        /// <summary>選択時前景色</summary>
        [Category("表示")]
        [Description("選択時の前景色")]
        [DefaultValue(typeof(Color), "Black")]
        public Color ForeColorSelected { get; set; } = Color.Black;
        #endregion

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RadioButtonEx() : base() { }

        /// <summary>
        /// 状態変化時処理
        /// </summary>
        /// <param name="e">引数</param>
        protected override void OnCheckedChanged(EventArgs e)
        {
            base.OnCheckedChanged(e);
            // Unchecking always restores Transparent and Black rather than any BackColor or
            // ForeColor set earlier, so those two colours are the only unselected look.
            this.BackColor = this.Checked ? this.BackColorSelected : Color.Transparent;
            this.ForeColor = this.Checked ? this.ForeColorSelected : Color.Black;
        }

        /// <summary>
        /// DBメンター用の状態取得
        /// </summary>
        /// <returns>1：真，0：偽</returns>
        public int GetValue()
        {
            return this.Checked ? 1 : 0;
        }

        /// <summary>
        ///  DBメンター用の状態設定
        /// </summary>
        /// <param name="obj">元データ</param>
        /// <returns>オブジェクト</returns>
        public void SetValue(object obj)
        {
            // Checks the button only when the value's text is exactly "1": int 1 or the string "1"
            // checks it, while true (text "True") or "01" unchecks it. A null obj throws
            // NullReferenceException.
            this.Checked = obj.ToString() == 1.ToString();
        }
    }
}
