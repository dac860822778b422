/*
 * Column for progress bar cells. It installs DataGridViewProgressBarCell as the template, rejects
 * other template types, and exposes the template's Maximum and Mimimum. Setting either one writes
 * the new value to the template and, when the column belongs to a grid, to the matching cell of
 * every row, then repaints the column, so existing rows and rows added later share the range.
 */
using System;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// 進捗度を表示するセル。
    /// </summary>
    public sealed class DataGridViewProgressBarColumn : DataGridViewTextBoxColumn
    {
        /// <summary>
        /// DataGridViewProgressBarColumnクラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public DataGridViewProgressBarColumn()
        {
            //CellTemplateの型をDataGridViewProgressBarCellにする
            CellTemplate = new DataGridViewProgressBarCell();
        }

        /// <summary>
        /// このセルの元となるセルを取得または設定します。
        /// </summary>
        /// <value>このセルの元となるセル</value>
        /// <exception cref="System.InvalidCastException">
        /// DataGridViewProgressBarCell以外が指定された場合に発生します。
        /// </exception>
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                //DataGridViewProgressBarCellかどうか確認する
                if (!(value is DataGridViewProgressBarCell))
                {
                    // Throwing before base.CellTemplate is assigned leaves the old template in
                    // place, which keeps the casts in Maximum and Mimimum valid.
                    throw new InvalidCastException("DataGridViewProgressBarCellオブジェクトを指定してください。");
                }

                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// 最大値
        /// </summary>
        public int Maximum
        {
            get
            {
                // Reads the template rather than individual cells, so a cell whose range was
                // changed on its own is not reflected here.
                return ((DataGridViewProgressBarCell)CellTemplate).Maximum;
            }
            set
            {
                // Setting the current value again does nothing, not even a repaint.
                if (Maximum != value)
                {
                    ((DataGridViewProgressBarCell)CellTemplate).Maximum = value;

                    //列全体を再描画する
                    if (DataGridView != null)
                    {
                        // Without a grid, only the template changes and new cells get the value
                        // through Clone. SharedRow returns rows without unsharing them; rows that
                        // share one row object also share its cells, so a single write reaches all
                        // of them.
                        int rowCount = DataGridView.RowCount;
                        for (int i = 0; i < rowCount; i++)
                        {
                            DataGridViewRow r = DataGridView.Rows.SharedRow(i);
                            ((DataGridViewProgressBarCell)r.Cells[Index]).Maximum = value;
                        }
                        // Invalidating the column makes every visible cell repaint with the new
                        // range.
                        DataGridView.InvalidateColumn(Index);
                    }
                }
            }
        }

        /// <summary>
        /// 最小値
        /// </summary>
        public int Mimimum
        {
            get
            {
                return ((DataGridViewProgressBarCell)CellTemplate).Mimimum;
            }
            set
            {
                // Same steps as the Maximum setter, applied to the lower bound.
                if (Mimimum != value)
                {
                    ((DataGridViewProgressBarCell)CellTemplate).Mimimum = value;

                    //列全体を再描画する
                    if (DataGridView != null)
                    {
                        int rowCount = DataGridView.RowCount;
                        for (int i = 0; i < rowCount; i++)
                        {
                            DataGridViewRow r = DataGridView.Rows.SharedRow(i);
                            ((DataGridViewProgressBarCell)r.Cells[Index]).Mimimum = value;
                        }
                        DataGridView.InvalidateColumn(Index);
                    }
                }
            }
        }
    }
}
