/*
 * Draws a button cell that can be shown as disabled. When the Enabled flag is false, Paint draws
 * the background, the border, a grayed push button and gray text itself instead of calling the
 * base painter. The flag is kept in one field per cell. Clone copies it to new copies, which is
 * how a column template's setting reaches the cells made from it.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace App
{
    /// <summary>
    /// DataGridViewButtonを拡張したセル。
    /// </summary>
    public class DataGridViewButtonExCell : DataGridViewButtonCell
    {
        //ボタンの使用可+否
        private bool enabledValue;

        /// <summary>
        /// ボタンの使用可+否を取得または設定します。
        /// </summary>
        public bool Enabled
        {
            get
            {
                return enabledValue;
            }
            set
            {
                enabledValue = value;
            }
        }

        public DataGridViewButtonExCell()
        {
            // Cells start enabled, so a cell that nobody configures looks and behaves like an
            // ordinary button cell.
            enabledValue = true;
        }

        public override object Clone()
        {
            DataGridViewButtonExCell dgvbc
                = (DataGridViewButtonExCell)base.Clone();
            // base.Clone copies only the members the base cell knows about. Without this line,
            // every copy, including cells created from a column template, would be enabled again.
            dgvbc.Enabled = Enabled;

            return dgvbc;
        }

        /// <summary>
        /// ボタンが使用可能であるかどうかに応じて指定された値で、
        /// ボタンを描画します。
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds,
            Rectangle cellBounds, int rowIndex,
            DataGridViewElementStates elementState,
            object value, object formattedValue, string errorText,
            DataGridViewCellStyle cellStyle,
            DataGridViewAdvancedBorderStyle advancedBorderStyle,
            DataGridViewPaintParts paintParts)
        {
            // Enabled cells take the else branch and are painted entirely by the base class; only
            // the disabled look below is custom.
            if (!enabledValue)
            {
                //背景を描画する
                if ((paintParts & DataGridViewPaintParts.Background) == DataGridViewPaintParts.Background)
                {
                    // The fill uses BackColor even when the row is selected, so a disabled button
                    // cell never shows the selection background.
                    SolidBrush cellBackground = new SolidBrush(cellStyle.BackColor);
                    graphics.FillRectangle(cellBackground, cellBounds);
                    cellBackground.Dispose();
                }

                //セルの境界線を描画する
                if ((paintParts & DataGridViewPaintParts.Border) == DataGridViewPaintParts.Border)
                {
                    // The border is drawn around the whole cell first, and the button is then
                    // placed inside it.
                    PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
                }

                //ボタンの境界を求める
                Rectangle buttonArea = cellBounds;
                // BorderWidths reports the border thickness for the style the grid passes in, and
                // the next four lines move and shrink the button area by those widths so the
                // button does not cover the border.
                Rectangle buttonAdjustment = this.BorderWidths(advancedBorderStyle);
                buttonArea.X += buttonAdjustment.X;
                buttonArea.Y += buttonAdjustment.Y;
                buttonArea.Height -= buttonAdjustment.Height;
                buttonArea.Width -= buttonAdjustment.Width;
                //ボタンを描画する
                ButtonRenderer.DrawButton(graphics, buttonArea, System.Windows.Forms.VisualStyles.PushButtonState.Disabled);
                //フォーマットされたデータを表示する
                if (formattedValue is String)
                {
                    // Uses the formattedValue parameter, and skips anything that is not a string.
                    TextRenderer.DrawText(graphics, (string)formattedValue, cellStyle.Font, buttonArea, SystemColors.GrayText);
                }
            }
            else
            {
                //通常どおりに描画する
                base.Paint(graphics, clipBounds, cellBounds, rowIndex, elementState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
            }
        }
    }
}
