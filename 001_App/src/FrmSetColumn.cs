/*
 * Lists the target grid's columns in on-screen order with their name, header, visibility and
 * width, and lets the user change visibility and width. OK writes the edits back to the grid
 * columns. If the grid belongs to a form, OK also replaces that grid's rows in M_GRID inside one
 * transaction. Grid must be set before the form loads, since BaseLoadingInitialize reads it.
 * Cancel closes the dialog without touching the grid.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// 表示列設定画面（DataGridViewEx のヘッダ右クリックから表示）
    /// OK で表示有無・幅をグリッドに反映し、M_GRID に保存する。
    /// </summary>
    public sealed class FrmSetColumn : FrmInheritBase
    {
        #region 変数

        /// <summary>対象グリッド</summary>
        public DataGridViewEx Grid { get; set; }

        #endregion

        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FrmSetColumn()
        {
            InitializeComponent();
            btnOk.Click += BtnOk_Click;
        }

        #endregion

        #region イベント

        /// <summary>
        /// [LOADING]初期化処理：グリッドの列を表示順に一覧
        /// </summary>
        protected override void BaseLoadingInitialize()
        {
            // DisplayIndex is the order the user sees, which can differ from the columns' index
            // order after reordering.
            foreach (DataGridViewColumn col in Grid.Columns.Cast<DataGridViewColumn>().OrderBy(c => c.DisplayIndex))
            {
                // The hidden colItemId cell keeps the column Name, which is the key used on OK to
                // find the grid column again.
                dgvColumn.Rows.Add(col.Name, col.HeaderText, col.Visible, col.Width);
            }
        }

        /// <summary>
        /// OKボタン押下時処理
        /// </summary>
        private void BtnOk_Click(object sender, EventArgs e)
        {
            try
            {
                // EndEdit commits a checkbox or width cell that is still being edited. Without it,
                // the last change could be missing from the loop below.
                dgvColumn.EndEdit();

                // グリッドへ反映
                foreach (DataGridViewRow row in dgvColumn.Rows)
                {
                    // Because AllowUserToAddRows is false, every row here stands for one real grid
                    // column, so the lookup by Name has a match.
                    DataGridViewColumn col = Grid.Columns[row.Cells[colItemId.Index].Value.ToString()];
                    col.Visible = Convert.ToBoolean(row.Cells[colDisp.Index].Value);
                    int width = Util.GetInt(row.Cells[colWidth.Index].Value);
                    // Only a positive width is applied. Zero or a negative entry keeps the
                    // column's current width.
                    if (width > 0)
                    {
                        col.Width = width;
                    }
                }

                // 画面が無ければ保存しない（SetGridColumn も読込まない）
                if (Grid.Frm != null)
                {
                    SaveGridColumn();
                }

                // OK is returned only after the save succeeds. If the save throws, the grid
                // already shows the new settings while the dialog stays open.
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                ShowErrorMessage(ex);
            }
        }

        #endregion

        #region メソッド

        /// <summary>
        /// M_GRID へ保存（対象グリッドの行を置換え）
        /// </summary>
        private void SaveGridColumn()
        {
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();

            // The delete and all the inserts share one transaction, so a failure midway leaves the
            // previous M_GRID rows in place.
            Database.GetInstance.BeginTrans();
            try
            {
                sql.Append("DELETE FROM M_GRID");
                sql.Append(" WHERE PROC_NM = :p1");
                sql.Append("   AND FORM_ID = :p2");
                sql.Append("   AND GRID_ID = :p3");

                // Process name, form Name and grid Name form the key. The same three values are
                // used for the delete and for every insert.
                bp.Append("p1", DbParameterType.Varchar, Util.GetProcessName());
                bp.Append("p2", DbParameterType.Varchar, Grid.Frm.Name);
                bp.Append("p3", DbParameterType.Varchar, Grid.Name);
                Database.GetInstance.Execute(sql, bp);

                sql.Clear();
                sql.Append("INSERT INTO M_GRID (PROC_NM, FORM_ID, GRID_ID, ITEM_ID, DISP_DV, WIDTH)");
                sql.Append(" VALUES (:p1, :p2, :p3, :p4, :p5, :p6)");

                foreach (DataGridViewColumn col in Grid.Columns)
                {
                    BindParams ip = new BindParams();
                    // Each insert gets a new BindParams that copies p1 to p3 and adds that
                    // column's own values, so bp itself is never changed by the loop.
                    ip.AddRange(bp);
                    ip.Append("p4", DbParameterType.Varchar, col.Name);
                    // Visibility is stored as 1 or 0. For example, a hidden column of width 80
                    // inserts DISP_DV 0 and WIDTH 80.
                    ip.Append("p5", DbParameterType.Numeric, col.Visible ? 1 : 0);
                    ip.Append("p6", DbParameterType.Numeric, col.Width);
                    Database.GetInstance.Execute(sql, ip);
                }

                Database.GetInstance.Commit();
            }
            catch
            {
                // After the rollback the exception is thrown again, so BtnOk_Click shows it and
                // keeps the dialog open.
                Database.GetInstance.RollBack();
                throw;
            }
        }

        #endregion

        #region Windows フォーム デザイナで生成されたコード

        /// <summary>
        /// Disabling user-added rows keeps the list at exactly one row per grid column, which the
        /// loop in BtnOk_Click relies on.
        /// </summary>
        private void InitializeComponent()
        {
            dgvColumn = new DataGridView();
            colItemId = new DataGridViewTextBoxColumn();
            colHeader = new DataGridViewTextBoxColumn();
            colDisp = new DataGridViewCheckBoxColumn();
            colWidth = new DataGridViewTextBoxColumn();
            btnOk = new ButtonEx();
            btnCancel = new ButtonEx();
            ((System.ComponentModel.ISupportInitialize)dgvColumn).BeginInit();
            SuspendLayout();
            // 
            // dgvColumn
            // 
            dgvColumn.AllowUserToAddRows = false;
            dgvColumn.AllowUserToDeleteRows = false;
            dgvColumn.Columns.AddRange(new DataGridViewColumn[] { colItemId, colHeader, colDisp, colWidth });
            dgvColumn.Location = new Point(12, 12);
            dgvColumn.Name = "dgvColumn";
            dgvColumn.RowHeadersVisible = false;
            dgvColumn.Size = new Size(400, 320);
            dgvColumn.TabIndex = 0;
            // 
            // colItemId
            // 
            colItemId.Name = "colItemId";
            colItemId.Visible = false;
            // 
            // colHeader
            // 
            colHeader.HeaderText = "項目";
            colHeader.Name = "colHeader";
            colHeader.ReadOnly = true;
            colHeader.Width = 220;
            // 
            // colDisp
            // 
            colDisp.HeaderText = "表示";
            colDisp.Name = "colDisp";
            colDisp.Width = 60;
            // 
            // colWidth
            // 
            colWidth.HeaderText = "幅";
            colWidth.Name = "colWidth";
            colWidth.Width = 80;
            // 
            // btnOk
            // 
            btnOk.Location = new Point(164, 344);
            btnOk.Name = "btnOk";
            btnOk.Size = new Size(112, 40);
            btnOk.TabIndex = 1;
            btnOk.Text = "OK";
            // 
            // btnCancel
            // 
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(292, 344);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(112, 40);
            btnCancel.TabIndex = 2;
            btnCancel.Text = "キャンセル";
            // 
            // FrmSetColumn
            // 
            CancelButton = btnCancel;
            ClientSize = new Size(424, 396);
            Controls.Add(dgvColumn);
            Controls.Add(btnOk);
            Controls.Add(btnCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FrmSetColumn";
            Tag = "表示列設定";
            Text = "表示列設定";
            ((System.ComponentModel.ISupportInitialize)dgvColumn).EndInit();
            ResumeLayout(false);
        }

        #endregion

        #region コントロール

        /// <summary>列一覧</summary>
        public DataGridView dgvColumn;
        private DataGridViewTextBoxColumn colItemId;
        private DataGridViewTextBoxColumn colHeader;
        private DataGridViewCheckBoxColumn colDisp;
        private DataGridViewTextBoxColumn colWidth;
        /// <summary>OKボタン</summary>
        public ButtonEx btnOk;
        /// <summary>キャンセルボタン</summary>
        public ButtonEx btnCancel;

        #endregion
    }
}
