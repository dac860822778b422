/*
 * A text cell that ignores its formatted text and paints its value as a horizontal progress bar
 * with a centered percentage. Paint turns the value into an integer, clamps it to the cell's
 * Mimimum to Maximum range, and derives a rate from 0 to 1 that sets both the bar width and the
 * label. Each cell holds its own range, and Clone copies it so cells made from a column template
 * keep the template's range.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// 進捗度を表示するセル。
    /// </summary>
    public class DataGridViewProgressBarCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// 最大値
        /// </summary>
        public int Maximum { get; set; }

        /// <summary>
        /// 最小値
        /// </summary>
        public int Mimimum { get; set; }

        /// <summary>
        /// DataGridViewProgressBarCellクラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public DataGridViewProgressBarCell()
        {
            // The default range of 0 to 100 means an integer value reads directly as a percent.
            Maximum = 100;
            Mimimum = 0;
        }

        /// <summary>
        /// このセルを複製します。
        /// </summary>
        /// <returns>複製されたインスタンス</returns>
        public override object Clone()
        {
            DataGridViewProgressBarCell dgvpbc =
                (DataGridViewProgressBarCell)base.Clone();
            //付加した情報もコピーする
            dgvpbc.Maximum = Maximum;
            dgvpbc.Mimimum = Mimimum;

            return dgvpbc;
        }

        /// <summary>
        /// セルを描画します。
        /// </summary>
        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // 表示する値を取得する
            int progressValue;
            // A null value, DBNull, or text that is not an integer, such as 12.5, counts as the
            // minimum and draws an empty bar labeled 0%.
            if (value == null || value == DBNull.Value ||
                !int.TryParse(value.ToString(), out progressValue))
            {
                progressValue = Mimimum;
            }

            //最小値から最大値の間に値を丸める
            if (progressValue < Mimimum)
            {
                progressValue = Mimimum;
            }

            // Values above Maximum are cut back, so 150 in a 0 to 100 range paints as 100. After
            // clamping, the rate computed next lies from 0 to 1; for example, 50 in a 0 to 200
            // range gives 50 / 200 = 0.25.
            if (progressValue > Maximum)
            {
                progressValue = Maximum;
            }

            //セルの値から進捗度を求める
            double progressRate = (double)(progressValue - Mimimum) /
                (Maximum - Mimimum);

            //セルの境界線を描画する
            if ((paintParts & DataGridViewPaintParts.Border) ==
                DataGridViewPaintParts.Border)
            {
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            }
            //ボーダーを除いた部分の描画範囲
            Rectangle borderWidths = BorderWidths(advancedBorderStyle);
            // The drawing area is the cell shifted past the left and top borders and reduced by
            // the right and bottom border widths.
            Rectangle valBounds = new Rectangle(
                cellBounds.Left + borderWidths.Left,
                cellBounds.Top + borderWidths.Top,
                cellBounds.Width - borderWidths.Right,
                cellBounds.Height - borderWidths.Bottom);

            //セルの背景・前景の内容を描画する
            if ((paintParts & DataGridViewPaintParts.ContentForeground) ==
                DataGridViewPaintParts.ContentForeground)
            {
                // The background fill, the bar and the label are painted only when the
                // ContentForeground part is requested. This cell never draws the plain Background
                // part.
                Color backColor, foreColor, lineColor;

                //選択されているか
                if ((cellState & DataGridViewElementStates.Selected) ==
                    DataGridViewElementStates.Selected)
                {
                    backColor = cellStyle.SelectionBackColor;
                    // When the cell is selected, the label is black once the rounded percent
                    // reaches 50 and white below that; 49.6 rounds to 50 and is black.
                    foreColor = Math.Round(progressRate * 100) >= 50 ?
                        Color.Black : Color.White;
                    lineColor = Color.Gold;
                }
                else
                {
                    backColor = cellStyle.BackColor;
                    foreColor = cellStyle.ForeColor;
                    lineColor = Color.Gold;
                }

                //背景を塗りつぶす
                using (SolidBrush backBrush = new SolidBrush(backColor))
                {
                    graphics.FillRectangle(backBrush, valBounds);
                }

                //進捗度バーを描画する
                using (SolidBrush progressLineBrush = new SolidBrush(lineColor))
                {
                    // The bar is inset 1 pixel at the sides and 4 at the top and bottom. Its width
                    // is the inset width times the rate, rounded, so a 102-pixel area at rate 0.25
                    // gives a 25-pixel bar.
                    Rectangle progressLineBounds = new Rectangle(
                        valBounds.Left + 1,
                        valBounds.Top + 4,
                        valBounds.Width - 2,
                        valBounds.Height - 8);
                    progressLineBounds.Width = (int)Math.Round(
                        progressLineBounds.Width * progressRate);

                    graphics.FillRectangle(progressLineBrush,
                        progressLineBounds);
                }

                //進捗度を文字列で描画する
                string s = string.Format("{0}%", Math.Round(progressRate * 100));

                // The label uses the same rounded percent as the color choice. Math.Round sends
                // halves to the even neighbor, so a rate of 0.125 shows 12%.
                TextFormatFlags flags =
                    TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                //表示幅にPaddingを考慮する
                valBounds.Inflate(-2, -2);

                TextRenderer.DrawText(
                    graphics, s, cellStyle.Font, valBounds, foreColor, flags);
            }
        }
    }
}
