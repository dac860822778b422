/*
 * A text cell that paints its value as a bar comparing two numbers within a range. The value is
 * read as comma-separated text holding the minimum, maximum, current and before values. Paint
 * stores the first two in the cell's Mimimum and Maximum, then picks one layering case based on
 * which numbers lie in the range and which is larger. DrawBar fills a left-aligned strip whose
 * width is a fraction of the full width, and each later call paints over the earlier ones, so the
 * final bar is built from Orange and WhiteSmoke segments.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// 積み上げバーを表示するセル。
    /// </summary>
    public class DataGridViewStackedBarCell : DataGridViewTextBoxCell
    {
        /// <summary>
        /// 最大値
        /// </summary>
        public long Maximum { get; set; }

        /// <summary>
        /// 最小値
        /// </summary>
        public long Mimimum { get; set; }

        public DataGridViewStackedBarCell()
        {
            // These defaults matter only while the value has fewer than four parts, because a
            // four-part value replaces both at paint time.
            Maximum = 100;
            Mimimum = 0;
        }

        /// <summary>
        /// Copies the range so cells made from a column template start with the template's bounds.
        /// </summary>
        public override object Clone()
        {
            DataGridViewStackedBarCell dgvpbc =
                (DataGridViewStackedBarCell)base.Clone();
            //付加した情報もコピーする
            dgvpbc.Maximum = Maximum;
            dgvpbc.Mimimum = Mimimum;

            return dgvpbc;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState, object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            // A null value becomes minimum 100, maximum 0, current 0 and before 0. With those
            // numbers neither point is in range, current is not above before, and the last branch
            // paints a full WhiteSmoke bar.
            if (value == null)
                value = "100,0,0,0";

            string[] val;
            decimal currentVal, beforeVal;
            val = value.ToString().Split(',');
            currentVal = 0;
            beforeVal = 0;

            // With four or more parts, the first four must parse as whole numbers and any extra
            // parts are ignored. With fewer, the stored range is kept and current and before stay
            // 0.
            if (val.Length >= 4)
            {
                // The parsed range is written to the cell's own properties, so it replaces what
                // the column set and remains after painting.
                Mimimum = long.Parse(val[0]);
                Maximum = long.Parse(val[1]);
                currentVal = long.Parse(val[2]);
                beforeVal = long.Parse(val[3]);
            }
            // minus is true when current is larger than before, for example current 60 and before
            // 40.
            bool minus = currentVal > beforeVal;
            // Both bounds count as inside the range.
            bool inRangeCurrent = (currentVal >= Mimimum && currentVal <= Maximum);
            bool inRangeBefore = (beforeVal >= Mimimum && beforeVal <= Maximum);

            //セルの境界線を描画する
            if ((paintParts & DataGridViewPaintParts.Border) ==
                DataGridViewPaintParts.Border)
            {
                PaintBorder(graphics, clipBounds, cellBounds, cellStyle, advancedBorderStyle);
            }
            //ボーダーを除いた部分の描画範囲
            Rectangle borderWidths = BorderWidths(advancedBorderStyle);
            Rectangle valBounds = new Rectangle(
                cellBounds.Left + borderWidths.Left,
                cellBounds.Top + borderWidths.Top,
                cellBounds.Width - borderWidths.Right,
                cellBounds.Height - borderWidths.Bottom);

            //セルの背景・前景の内容を描画する
            if ((paintParts & DataGridViewPaintParts.ContentForeground) ==
                DataGridViewPaintParts.ContentForeground)
            {
                Color backColor, foreColor, lineColor;

                backColor = cellStyle.BackColor;
                foreColor = cellStyle.ForeColor;
                lineColor = Color.Gold;

                //選択されているか
                if ((cellState & DataGridViewElementStates.Selected) ==
                    DataGridViewElementStates.Selected)
                {
                    // Selection changes only the background fill around the strip; the bars keep
                    // their fixed Orange and WhiteSmoke colors.
                    backColor = cellStyle.SelectionBackColor;
                    lineColor = cellStyle.ForeColor;
                    foreColor = Color.Gold;
                }

                //背景を塗りつぶす
                using (SolidBrush backBrush = new SolidBrush(backColor))
                {
                    graphics.FillRectangle(backBrush, valBounds);
                }

                // The strip is inset 1 pixel at the sides and 10 at the top and bottom, so a
                // 36-pixel-high area gives a 16-pixel strip. initW is its width at a rate of 1.
                Rectangle progressLineBounds = new Rectangle(
                        valBounds.Left + 1,
                        valBounds.Top + 10,
                        valBounds.Width - 2,
                        valBounds.Height - 20);

                int initW = progressLineBounds.Width;

                if (inRangeCurrent && inRangeBefore)
                {
                    // When current is above before, the layers are full Orange, WhiteSmoke up to
                    // current, then Orange up to before. The result is Orange up to before,
                    // WhiteSmoke from before to current, and Orange after current.
                    if (minus)
                    {
                        DrawBar(graphics, progressLineBounds, initW, 1, Color.Orange);
                        // Range 0 to 99, current 49: (49 - 0 + 1) / (99 - 0 + 1) = 0.5 of the
                        // width. The division is in decimal, so it does not truncate.
                        DrawBar(graphics, progressLineBounds, initW, (double)((currentVal - Mimimum + 1) / (Maximum - Mimimum + 1)), Color.WhiteSmoke);
                        // In a 0 to 99 range, a before of 9 gives (9 + 1) / 100 = 0.1 of the
                        // width.
                        DrawBar(graphics, progressLineBounds, initW, (double)((beforeVal - Mimimum + 1) / (Maximum - Mimimum + 1)), Color.Orange);
                    }
                    else
                    {
                        // When current is at or below before, the layers are full WhiteSmoke,
                        // Orange up to before, then WhiteSmoke up to current. Orange remains only
                        // between current and before.
                        DrawBar(graphics, progressLineBounds, initW, 1, Color.WhiteSmoke);
                        DrawBar(graphics, progressLineBounds, initW, (double)((beforeVal - Mimimum + 1) / (Maximum - Mimimum + 1)), Color.Orange);
                        DrawBar(graphics, progressLineBounds, initW, (double)((currentVal - Mimimum + 1) / (Maximum - Mimimum + 1)), Color.WhiteSmoke);
                    }
                }
                else if (inRangeCurrent)
                {
                    // When only current is in range, the bar is WhiteSmoke up to current and
                    // Orange beyond it.
                    DrawBar(graphics, progressLineBounds, initW, 1, Color.Orange);
                    DrawBar(graphics, progressLineBounds, initW, (double)((currentVal - Mimimum + 1) / (Maximum - Mimimum + 1)), Color.WhiteSmoke);
                }
                else if (inRangeBefore)
                {
                    // When only before is in range, the bar is Orange up to before and WhiteSmoke
                    // beyond it.
                    DrawBar(graphics, progressLineBounds, initW, 1, Color.WhiteSmoke);
                    DrawBar(graphics, progressLineBounds, initW, (double)((beforeVal - Mimimum + 1) / (Maximum - Mimimum + 1)), Color.Orange);
                }
                else
                {
                    // When neither point is in range, the bar is one solid color. With current
                    // above before, it is Orange when current is below the minimum or before is
                    // above the maximum; for example, a 10 to 20 range with current 8 and before 5
                    // gives Orange.
                    if (minus)
                    {
                        if (Mimimum > currentVal || Maximum < beforeVal)
                        {
                            DrawBar(graphics, progressLineBounds, initW, 1, Color.Orange);
                        }
                        else
                        {
                            DrawBar(graphics, progressLineBounds, initW, 1, Color.WhiteSmoke);
                        }
                    }
                    else
                    {
                        // With current at or below before, the bar is Orange only when current is
                        // below the minimum and before is above the maximum, as with a 10 to 20
                        // range, current 5 and before 25. Otherwise it is WhiteSmoke.
                        if (Mimimum > currentVal && Maximum < beforeVal)
                        {
                            DrawBar(graphics, progressLineBounds, initW, 1, Color.Orange);
                        }
                        else
                        {
                            DrawBar(graphics, progressLineBounds, initW, 1, Color.WhiteSmoke);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 積み上げバーを描画
        /// </summary>
        /// <param name="graphics">描画オブジェクト</param>
        /// <param name="barRect">バーコンポーネントの領域</param>
        /// <param name="initWidth">100%表示時のバーの幅</param>
        /// <param name="rate">描画位置</param>
        /// <param name="barColor">バーの色</param>
        private void DrawBar(Graphics graphics, Rectangle barRect, int initWidth, double rate, Color barColor)
        {
            // A rate of 0 draws nothing.
            if (rate == 0) return;
            using (SolidBrush barBrush = new SolidBrush(barColor))
            {
                // The width is rounded up, so a 98-pixel strip at rate 0.1 gives 9.8 and is drawn
                // 10 pixels wide. barRect is a copy of the caller's struct, so every call starts
                // from the same left edge and full rectangle.
                barRect.Width = (int)Math.Ceiling(initWidth * rate);

                graphics.FillRectangle(barBrush, barRect);
            }
        }
    }
}
