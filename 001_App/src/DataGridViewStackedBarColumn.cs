/*
 * Column for stacked bar cells. It installs DataGridViewStackedBarCell as the template, rejects
 * any other template type, and exposes the template's range as Maximum and Mimimum. Setting either
 * one writes the value to the template and to every row's cell in the owning grid, then repaints
 * the column. A cell whose value has four parts replaces these bounds with its own when it paints.
 */
using System;
using System.Windows.Forms;

namespace App
{
    public sealed class DataGridViewStackedBarColumn : DataGridViewTextBoxColumn
    {
        public DataGridViewStackedBarColumn()
        {
            //CellTemplateの型をDataGridViewStackedBarCellにする
            CellTemplate = new DataGridViewStackedBarCell();
        }

        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                //DataGridViewStackedBarCellかどうか確認する
                if (!(value is DataGridViewStackedBarCell))
                {
                    // Thrown before the base setter runs, so the existing template stays and the
                    // casts below keep working.
                    throw new InvalidCastException("DataGridViewStackedBarCellオブジェクトを指定してください。");
                }

                base.CellTemplate = value;
            }
        }

        /// <summary>
        /// 最大値
        /// </summary>
        public long Maximum
        {
            get
            {
                // Reads only the template; an individual cell's bounds can differ once it has
                // painted a four-part value.
                return ((DataGridViewStackedBarCell)CellTemplate).Maximum;
            }
            set
            {
                // Equal values are ignored, so neither the loop nor the repaint runs.
                if (Maximum != value)
                {
                    ((DataGridViewStackedBarCell)CellTemplate).Maximum = value;

                    //列全体を再描画する
                    if (DataGridView != null)
                    {
                        int rowCount = DataGridView.RowCount;
                        for (int i = 0; i < rowCount; i++)
                        {
                            // SharedRow returns the row without unsharing it, so rows that share
                            // one row object are all updated through it.
                            DataGridViewRow r = DataGridView.Rows.SharedRow(i);
                            ((DataGridViewStackedBarCell)r.Cells[Index]).Maximum = value;
                        }
                        DataGridView.InvalidateColumn(Index);
                    }
                }
            }
        }

        /// <summary>
        /// 最小値
        /// </summary>
        public long Mimimum
        {
            get
            {
                return ((DataGridViewStackedBarCell)CellTemplate).Mimimum;
            }
            set
            {
                // Same update and repaint steps as the Maximum setter, applied to the lower bound.
                if (Mimimum != value)
                {
                    ((DataGridViewStackedBarCell)CellTemplate).Mimimum = value;

                    //列全体を再描画する
                    if (DataGridView != null)
                    {
                        int rowCount = DataGridView.RowCount;
                        for (int i = 0; i < rowCount; i++)
                        {
                            DataGridViewRow r = DataGridView.Rows.SharedRow(i);
                            ((DataGridViewStackedBarCell)r.Cells[Index]).Mimimum = value;
                        }
                        DataGridView.InvalidateColumn(Index);
                    }
                }
            }
        }
    }
}
