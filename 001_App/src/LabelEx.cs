/*
 * A Label that can draw a two-pixel underline. After the normal paint, it draws a white line on
 * the bottom pixel row and a line in ForeColor on the row above it.
 */
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;

namespace App
{
    /// <summary>
    /// 拡張Label
    /// </summary>
    public class LabelEx : Label
    {
        #region プロパティ

        /// <summary>
        /// 下線の描画   default：false
        /// </summary>
        [Category("表示")]
        [Description("下線の描画")]
        [DefaultValue(false)]
        public bool UnderLine { get; set; } = false;

        #endregion


        public LabelEx()
        {
        }


        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (UnderLine)
            {
                var g = e.Graphics;
                using (var p = new Pen(this.ForeColor))
                {
                    // The white line uses the shared Pens.White and is not disposed. Only the
                    // ForeColor pen created above is owned by the using block.
                    g.DrawLine(Pens.White, 0, this.Height - 1, this.Width, this.Height - 1);
                    g.DrawLine(p, 0, this.Height - 2, this.Width, this.Height - 2);
                }
            }
        }
    }
}
