/*
 * A Label that lets its parent show through and darkens that background by a black overlay whose
 * alpha is BackAlpha. The window is created with the transparent extended style, and the Opaque
 * style stops WinForms from painting a background. Whatever the parent drew stays underneath, and
 * OnPaint lays the overlay and then the text on top. A change of BackAlpha calls Redraw, which
 * repaints either the label alone or the parent area behind it.
 */
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace App
{
    /// <summary>
    /// 透過Label
    /// </summary>
    public class TransparentLabel : Label
    {
        #region 変数

        private int _BackAlpha = 0;
        [DefaultValue(typeof(int), "0")]
        [Description("背景のα値を取得または設定します。(0～255)")]
        public int BackAlpha
        {
            get { return _BackAlpha; }
            // Out-of-range values are clamped rather than rejected: 300 is stored as 255 and -5 as
            // 0. Each assignment triggers a redraw.
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                else if (value > 255)
                {
                    value = 255;
                }
                _BackAlpha = value;
                Redraw();
            }
        }

        #endregion


        #region 透過メソッド

        /// <summary>
        /// 再描画
        /// </summary>
        public void Redraw()
        {
            //背景が不透明な場合は、自身を再描画する
            if (_BackAlpha == 255)
            {
                this.Invalidate();
            }
            else
            {
                //背景が透明の場合、フォームに対してリドロー要求をする。
                if (this.Parent != null)
                {
                    // The true argument also invalidates child controls in that rectangle, so the
                    // parent background and then this label are repainted. Without it, earlier
                    // overlay layers would stay on screen.
                    this.Parent.Invalidate(new Rectangle(this.Left, this.Top, this.Width, this.Height), true);
                }
            }
        }
        #endregion


        public TransparentLabel()
        {
            //コントロールが親の背景を描画するようにしている（バグ？で設定しないとだめ）
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            // Opaque means no background is erased before OnPaint. This leaves the parent's pixels
            // in place for the overlay to darken.
            SetStyle(ControlStyles.Opaque, true);
            SetStyle(ControlStyles.OptimizedDoubleBuffer, false);
        }
        
        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                cp.ExStyle |= 0x00000020;       //WS_EX_TRANSPARENT //透明機能ON
                return cp;
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            //アルファ値（PNG画像の透明度とは異なる）を設定。
            if (_BackAlpha > 0)
            {
                // The overlay is black with BackAlpha as its alpha; 0 draws no overlay.
                using (SolidBrush brush = new SolidBrush(Color.FromArgb(_BackAlpha, 0, 0, 0)))
                {
                    Graphics g = e.Graphics;
                    g.FillRectangle(brush, g.VisibleClipBounds);
                }
            }

            // The text is drawn after the overlay, so it is never darkened by it.
            base.OnPaint(e);
        }
    }
}
