/*
 * Extends DataGridView with one-call setup, data binding that can keep the scroll position and
 * sort, error highlighting, and column visibility and widths read per screen from the M_GRID
 * table. InitialGridView is the entry point: it applies fixed styles, then uses the designer flags
 * to hook optional handlers for row numbers and a select-all check box in a column header, and
 * finally loads column settings. Those flags must therefore be set before it runs. The constructor
 * always hooks Escape, which clears the current cell, and a right click on a column header, which
 * opens a column settings dialog owned by Frm.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace App
{
    public class DataGridViewEx : DataGridView
    {
        /// <summary>
        /// There is no initializer, so the property starts at 0 despite the DefaultValue attribute,
        /// which only guides the designer. InitialGridView replaces 0 with 10 before any fonts are
        /// created.
        /// </summary>
        [Category("デザイン")]
        [Description("フォントサイズを指定します。")]
        [DefaultValue(10f)]
        public float FontSize { get; set; }

        /// <summary>
        /// The owner form is the parent of the column dialog, and its Name is a lookup key in
        /// SetGridColumn. InitialGridView overwrites it with its argument, including null.
        /// </summary>
        public FrmInheritBase Frm { get; set; }

        /// <summary>
        /// Picks between two row-number insets and two row heights: true keeps 32-pixel rows, false
        /// makes them 33.
        /// </summary>
        [Category("デザイン")]
        [Description("管理端末用のデザインで実行します。")]
        [DefaultValue(false)]
        public bool Client { get; set; } = false;

        [Category("デザイン")]
        [Description("行番号描画の有無を指定します。")]
        [DefaultValue(false)]
        public bool DrawLine { get; set; } = false;

        /// <summary>
        /// When true, InitialGridView makes the grid editable with single-cell selection and
        /// overrides MultiLineSelect.
        /// </summary>
        [Category("動作")]
        [Description("編集の有無を指定します。")]
        [DefaultValue(false)]
        public bool EditView { get; set; } = false;

        [Category("動作")]
        [Description("複数行選択の有無を指定します。")]
        [DefaultValue(false)]
        public bool MultiLineSelect { get; set; } = false;

        [Category("動作")]
        [Description("ヘッダチェックボックスの使用有無を指定します。")]
        [DefaultValue(false)]
        public bool UseHeaderCheckBox { get; set; } = false;

        /// <summary>
        /// Index of the boolean column that the header check box fills. It also picks the header
        /// cell in which the box is centered.
        /// </summary>
        [Category("動作")]
        [Description("ヘッダチェックボックスの列インデックスを指定します。")]
        [DefaultValue(0)]
        public int HeaderCheckBoxColumnIndex { get; set; } = 0;

        /// <summary>
        /// The width and height are used both to size the box and to center it in the header.
        /// </summary>
        [Category("デザイン")]
        [Description("ヘッダチェックボックスの幅を指定します。")]
        [DefaultValue(15)]
        public int HeaderCheckBoxWidth { get; set; } = 15;

        [Category("デザイン")]
        [Description("ヘッダチェックボックスの高さを指定します。")]
        [DefaultValue(15)]
        public int HeaderCheckBoxHeight { get; set; } = 15;

        /// <summary>
        /// Each grid creates one check box. It is sized, wired and added to Controls only when
        /// UseHeaderCheckBox is on at the time InitialGridView runs.
        /// </summary>
        private CheckBox HeaderCheckBox = new CheckBox();

        public DataGridViewEx()
        {
            KeyDown += DataGridViewEx_KeyDown;
            CellMouseClick += DataGridViewEx_CellMouseClick;
        }

        private void DataGridViewEx_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Escape:
                    // Pressing Escape leaves the grid with no current cell.
                    CurrentCell = null;
                    break;
            }
        }

        /// <summary>
        /// Hooked only when DrawLine is on. It paints row headers (column index -1) itself and
        /// shows the 1-based row number right-aligned, so row index 0 shows 1.
        /// </summary>
        private void DataGridViewEx_CellPainting(object sender, DataGridViewCellPaintingEventArgs e)
        {
            if (e.ColumnIndex < 0) //line no view
            {
                // Row index -1 here is the top-left header cell, which is left to the default
                // painter so its No caption is still drawn.
                if (e.RowIndex >= 0)
                {
                    DataGridViewEx dgv = (DataGridViewEx)sender;
                    // The color is chosen from the row's selection state so the number matches a
                    // selected row, whose header colors InitialGridView copies from the data
                    // cells.
                    Color foreColor = dgv.Rows[e.RowIndex].Selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor;
                    // Paints the background, border and selection but not the header's own
                    // content. Handled then stops the grid from drawing its default header content
                    // over the number.
                    e.Paint(e.ClipBounds, DataGridViewPaintParts.All & ~(DataGridViewPaintParts.ContentBackground | DataGridViewPaintParts.ContentForeground));
                    e.Handled = true;
                    // Client screens trim 2 pixels from the top and bottom and other screens trim
                    // 3. Both trim 5 at the sides, so the number ends 5 pixels from the right
                    // edge.
                    if (Client)
                    {
                        Rectangle rect = e.CellBounds;
                        rect.Inflate(-5, -2);
                        using (Font font = new Font("BIZ UDゴシック", FontSize, FontStyle.Regular))
                        {
                            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), font, rect, foreColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
                        }
                    }
                    else
                    {
                        Rectangle rect = e.CellBounds;
                        rect.Inflate(-5, -3);
                        using (Font font = new Font("BIZ UDゴシック", FontSize, FontStyle.Regular))
                        {
                            TextRenderer.DrawText(e.Graphics, (e.RowIndex + 1).ToString(), font, rect, foreColor, TextFormatFlags.Right | TextFormatFlags.VerticalCenter);
                        }
                    }
                }
            }
        }

        private void DataGridViewEx_CellMouseClick(object sender, DataGridViewCellMouseEventArgs e)
        {
            // RowIndex -1 with a column index of 0 or more is a column header. The row header
            // column and the top-left cell are excluded.
            if(e.RowIndex < 0 && e.ColumnIndex > -1)
            {
                switch (e.Button)
                {
                    case MouseButtons.Right:
                        FrmSetColumn f = new FrmSetColumn
                        {
                            Grid = this
                        };
                        // The dialog receives this grid through Grid, is shown modally with Frm as
                        // its owner, and is disposed once it closes.
                        f.ShowDialog(Frm);
                        f.Dispose();
                        break;
                }
            }
        }

        /// <summary>
        /// Writes the header box's state into the check column of every row except rows whose
        /// default text color is gray, so those rows keep their own value.
        /// </summary>
        private void HeaderCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // Clears the current cell first, so that a cell left in edit commits before the new
            // value is written and does not overwrite it.
            CurrentCell = null;
            foreach (DataGridViewRow row in Rows)
            {
                if (row.DefaultCellStyle.ForeColor != Color.Gray)
                {
                    // HeaderCheckBoxColumnIndex must be a valid index into each row's Cells.
                    row.Cells[HeaderCheckBoxColumnIndex].Value = HeaderCheckBox.Checked;
                }
            }
        }

        private void DataGridViewEx_ColumnWidthChanged(object sender, DataGridViewColumnEventArgs e)
        {
            // Only resizing the check box's own column moves the box; width changes in other
            // columns are ignored.
            if (e.Column.Index == HeaderCheckBoxColumnIndex)
            {
                SetHeaderCheckBoxLocation();
            }
        }

        private void SetHeaderCheckBoxLocation()
        {
            // Centers the box in the header cell with a 1-pixel nudge right and down, using
            // integer division. A 100-pixel column and a 36-pixel header with a 15 by 15 box give
            // offsets of 43 and 11. When the column is not displayed, the rectangle is empty and
            // both offsets become (0 - 15) / 2 + 1 = -6.
            Rectangle rect = GetCellDisplayRectangle(HeaderCheckBoxColumnIndex, -1, true);
            rect.X = rect.Location.X + (rect.Size.Width - HeaderCheckBoxWidth) / 2 + 1;
            rect.Y = rect.Location.Y + (rect.Size.Height - HeaderCheckBoxHeight) / 2 + 1;
            rect.Width = rect.Size.Width;
            rect.Height = rect.Size.Height;
            HeaderCheckBox.Location = rect.Location;
        }

        /// <summary>
        /// データグリッドの初期化
        /// </summary>
        public void InitialGridView(FrmInheritBase frm = null)
        {
            // Frm is set first because SetGridColumn, at the end of this method, reads Frm.Name.
            Frm = frm;

            // This must come before the font constructions below, which all use FontSize; 0
            // becomes 10.
            FontSize = FontSize == 0 ? 10f : FontSize;
            AllowUserToAddRows = false;
            AllowUserToResizeColumns = true;
            AllowUserToResizeRows = false;
            AlternatingRowsDefaultCellStyle.BackColor = Color.GhostWhite;
            // Columns have to be defined beforehand, because binding a table does not add any.
            AutoGenerateColumns = false;
            BorderStyle = BorderStyle.None;
            ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.DisableResizing;
            ColumnHeadersDefaultCellStyle.Alignment = DataGridViewContentAlignment.MiddleCenter;
            ColumnHeadersDefaultCellStyle.Font = new Font("BIZ UDゴシック", FontSize, FontStyle.Regular);
            ColumnHeadersDefaultCellStyle.SelectionBackColor = SystemColors.Control;
            ColumnHeadersDefaultCellStyle.SelectionForeColor = SystemColors.ControlText;
            ColumnHeadersDefaultCellStyle.WrapMode = DataGridViewTriState.False;
            ColumnHeadersHeight = 36;
            DefaultCellStyle.Font = new Font("BIZ UDゴシック", FontSize, FontStyle.Regular);
            DefaultCellStyle.BackColor = Color.White;
            DefaultCellStyle.ForeColor = Color.Black;
            DefaultCellStyle.SelectionBackColor = Color.RoyalBlue;
            DefaultCellStyle.SelectionForeColor = Color.White;
            DefaultCellStyle.Padding = new Padding(3, 0, 3, 0);
            DoubleBuffered = true;
            EnableHeadersVisualStyles = false;
            // Taken from MultiLineSelect here, but the EditView branch below forces it off.
            MultiSelect = MultiLineSelect;
            RowsDefaultCellStyle.BackColor = Color.White;
            RowHeadersVisible = false;
            RowTemplate.Height = 32;
            // Full-row selection is the default; EditView switches to single-cell selection.
            SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            StandardTab = true;

            //行番号を表示する
            if (DrawLine)
            {
                // Row headers reuse the data cells' selection colors, so the number cell of a
                // selected row matches the rest of the row.
                RowHeadersDefaultCellStyle.SelectionBackColor = DefaultCellStyle.SelectionBackColor;
                RowHeadersDefaultCellStyle.SelectionForeColor = DefaultCellStyle.SelectionForeColor;
                RowHeadersVisible = true;
                RowHeadersWidth = 64;
                RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
                TopLeftHeaderCell.Value = "No";
                // Removing the handler before adding it keeps a single subscription when
                // InitialGridView is called more than once. The check box and column width
                // handlers below use the same pattern.
                CellPainting -= DataGridViewEx_CellPainting;
                CellPainting += DataGridViewEx_CellPainting;
            }

            //編集モードで起動
            if (EditView)
            {
                MultiSelect = false;
                ReadOnly = false;
                SelectionMode = DataGridViewSelectionMode.CellSelect;
            }
            else
            {
                // Outside edit view every cell is read-only.
                ReadOnly = true;
            }

            //Client＝管理系画面かどうか
            if (!Client)
            {
                // Rows are 33 pixels high unless Client is on, in which case the 32 set above
                // stays.
                RowTemplate.Height = 33;
            }

            //ヘッダにチェックボックスを表示する
            if (UseHeaderCheckBox)
            {
                HeaderCheckBox.Name = "HeaderCheckBox";
                HeaderCheckBox.Size = new Size(HeaderCheckBoxWidth, HeaderCheckBoxHeight);

                HeaderCheckBox.CheckedChanged -= HeaderCheckBox_CheckedChanged;
                HeaderCheckBox.CheckedChanged += HeaderCheckBox_CheckedChanged;

                // Prevents a second Controls entry when this method is called again.
                if (!Controls.Contains(HeaderCheckBox))
                {
                    Controls.Add(HeaderCheckBox);
                }

                ColumnWidthChanged -= DataGridViewEx_ColumnWidthChanged;
                ColumnWidthChanged += DataGridViewEx_ColumnWidthChanged;

                // Places the box once now; after this, only width changes of its own column move
                // it.
                SetHeaderCheckBoxLocation();
            }

            //表示列情報を設定
            if (Frm != null)
            {
                // Runs only when there is an owner form, because the column settings are looked up
                // by the form's name.
                SetGridColumn();
            }
        }

        /// <summary>
        /// データグリッドへのデータセット
        /// </summary>
        /// <param name="dt">表示対象データ</param>
        /// <param name="posRestore">表示位置の復元要否</param>
        public void SetDataSource(DataTable dt, bool posRestore = false)
        {
            DataGridViewColumn col = null;
            SortOrder sortMethod = SortOrder.Ascending;
            int firstDispRow = -1;

            // With posRestore, the first visible row and the sort column and direction are saved
            // before the new table is bound, so they can be applied again afterwards.
            if (posRestore)
            {
                firstDispRow = FirstDisplayedScrollingRowIndex;
                col = SortedColumn;
                sortMethod = SortOrder;
            }

            DataSource = dt;

            // Leaves no row highlighted after binding.
            ClearSelection();

            if (posRestore)
            {
                if (firstDispRow > -1)
                {
                    // The old scroll row is used only if the new table still reaches it. For
                    // example, a saved row 50 with 30 new rows keeps the default scroll position.
                    if (Rows.Count > firstDispRow)
                    {
                        FirstDisplayedScrollingRowIndex = firstDispRow;
                    }

                    // The sort is applied again only inside the firstDispRow check. SortOrder.None
                    // matches neither case and is skipped.
                    if (col != null)
                    {
                        switch (sortMethod)
                        {
                            case SortOrder.Ascending:
                                Sort(col, ListSortDirection.Ascending);
                                break;
                            case SortOrder.Descending:
                                Sort(col, ListSortDirection.Descending);
                                break;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// エラーフラグ設定
        /// </summary>
        /// <param name="obj">エラーセル</param>
        public void SetError(DataGridViewCell obj)
        {
            // The colors go on the cell's own Style, so they stay until that style is changed.
            // Making the cell current scrolls it into view, and ClearSelection then removes the
            // highlight so the red shows.
            obj.Style.BackColor = Color.Red;
            obj.Style.ForeColor = Color.White;
            CurrentCell = obj;
            ClearSelection();
        }

        /// <summary>
        /// グリッド設定情報の表示設定
        /// </summary>
        public void SetGridColumn()
        {
            // Reads the M_GRID rows for this process, the owning form's Name and this grid's Name,
            // then applies each row to the column whose Name equals ITEM_ID. Rows for columns that
            // do not exist are skipped.
            var sql = new StringBuilder();
            var param = new BindParams();

            sql.Clear();
            sql.Append("SELECT ITEM_ID");
            sql.Append("     , DISP_DV");
            // A null WIDTH comes back as 0, which the width check below treats as keeping the
            // current width.
            sql.Append("     , CASE WHEN WIDTH IS NULL THEN 0 ELSE WIDTH END AS WIDTH");
            sql.Append("  FROM M_GRID");
            sql.Append(" WHERE PROC_NM = :p1");
            sql.Append("   AND FORM_ID = :p2");
            sql.Append("   AND GRID_ID = :p3");

            param.Clear();
            param.Append("p1", DbParameterType.Varchar, Util.GetProcessName());
            // Frm must not be null here; InitialGridView calls this method only when Frm is set.
            param.Append("p2", DbParameterType.Varchar, Frm.Name);
            param.Append("p3", DbParameterType.Varchar, Name);

            var dt = Database.GetInstance.ExecuteGetReader(sql, param, true);

            if(dt.Rows.Count > 0)
            {
                foreach(DataRow dr in dt.Rows)
                {
                    if(Columns.Contains(dr["ITEM_ID"].ToString()))
                    {
                        // A DISP_DV of 0 hides the column, and any other value shows it.
                        Columns[dr["ITEM_ID"].ToString()].Visible = Util.GetInt(dr["DISP_DV"]) != 0;
                        // Only positive widths are applied. For example, 120 sets 120 pixels,
                        // while 0 or a negative value leaves the width unchanged.
                        if (Util.GetInt(dr["WIDTH"]) > 0)
                        {
                            Columns[dr["ITEM_ID"].ToString()].Width = Util.GetInt(dr["WIDTH"]);
                        }
                    }
                }
            }
        }
    }
}
