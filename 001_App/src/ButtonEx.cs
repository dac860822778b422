/*
 * A Button whose colours follow its enabled state when that state is changed through EnableButton.
 * EnableButton applies either the Default pair or the Disable pair of the four colour properties,
 * then sets Enabled. Setting Enabled directly leaves the colours as they were. Editing a colour
 * property later has no effect until EnableButton is called again.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace App
{
    /// <summary>
    /// 拡張Button
    /// </summary>
    public class ButtonEx : Button
    {
        #region プロパティ

        /// <summary>
        /// 背景色：通常   default：Control
        /// </summary>
        [Category("表示")]
        [Description("通常時の背景色")]
        [DefaultValue(typeof(Color), "Control")]
        public Color BackColorDefault { get; set; } = SystemColors.Control;

        /// <summary>
        /// 背景色：無効   default：ControlDark
        /// </summary>
        [Category("表示")]
        [Description("無効時の背景色")]
        [DefaultValue(typeof(Color), "ControlDark")]
        public Color BackColorDisable { get; set; } = SystemColors.ControlDark;

        /// <summary>
        /// 文字色：通常   default：ControlText
        /// </summary>
        [Category("表示")]
        [Description("通常時の前景色")]
        [DefaultValue(typeof(Color), "ControlText")]
        public Color ForeColorDefault { get; set; } = SystemColors.ControlText;

        /// <summary>
        /// 文字色：無効   default：White
        /// </summary>
        [Category("表示")]
        [Description("無効時の前景色")]
        [DefaultValue(typeof(Color), "White")]
        public Color ForeColorDisable { get; set; } = Color.White;

        #endregion


        public ButtonEx()
        {
        }

        /// <summary>
        /// ボタン使用/使用不可
        /// </summary>
        public void EnableButton(bool enable)
        {
            // Both colours are picked from the same flag as Enabled, so the look and the state
            // change together. For example, false gives ControlDark behind White text while the
            // defaults are kept.
            this.BackColor = (enable) ? BackColorDefault : BackColorDisable;
            this.ForeColor = (enable) ? ForeColorDefault : ForeColorDisable;
            this.Enabled = enable;
        }
    }
}
