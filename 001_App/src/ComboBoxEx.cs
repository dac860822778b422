/*
 * Fills a combo box with key/display pairs for a chosen category and can lock the box against user
 * input. SetData builds a two-column table of strings, optionally puts a blank row and an all row
 * first, appends either a fixed list or rows from a database query, binds the table and selects
 * the first item. A category with no case in the switch yields only the optional rows. The
 * ReadOnly setter switches background color, context menu and control styles together, so the look
 * and the behavior always change as a pair.
 */
using Npgsql.PostgresTypes;
using System.ComponentModel;
using System.Data;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using static System.Runtime.InteropServices.Marshal;

namespace App
{
    /// <summary>
    /// コンボボックス拡張
    /// </summary>
    public class ComboBoxEx : ComboBox
    {
        #region 参照変更の可否
        /// <summary>
        /// 参照変更の可否
        /// </summary>
        [Category("動作")]
        [Description("項目の変更可否を設定します。")]
        [DefaultValue(false)]
        public bool ReadOnly
        {
            // Returns the backing field; the visual and input changes happen only in the setter.
            get { return readOnly; }
            set
            {
                readOnly = value;

                // When locked, the box gets the Control background, an empty context menu in place
                // of the default edit menu, and Selectable turned off so it cannot take focus.
                // UserMouse makes the control handle mouse input itself.
                if (value == true)
                {
                    this.BackColor = System.Drawing.SystemColors.Control;
                    this.ContextMenu = new ContextMenu();
                    this.SetStyle(ControlStyles.Selectable, false);
                    this.SetStyle(ControlStyles.UserMouse, true);
                }
                else
                {
                    // Unlocking restores the Window background, the default context menu and
                    // normal focus and mouse behavior.
                    this.BackColor = System.Drawing.SystemColors.Window;
                    this.ContextMenu = null;
                    this.SetStyle(ControlStyles.Selectable, true);
                    this.SetStyle(ControlStyles.UserMouse, false);
                }
            }
        }
        /// <summary>
        /// Starts false, matching the DefaultValue attribute, so the designer does not write the
        /// default out.
        /// </summary>
        private bool readOnly = false;
        #endregion

        public ComboBoxEx()
        {
        }

        /// <summary>
        /// 指定区分に対応した DataSource で DataBind する
        /// </summary>
        /// <param name="div">指定区分（ComboDiv：コード値とマスタ参照元の対応）</param>
        /// <param name="val">指定値（指定区分により引数パラメータの値に利用　region => ｘｘｘ 等）</param>
        /// <param name="addAll">全て選択可を追加するかを指定</param>
        /// <param name="addEmp">空白を追加するかを指定</param>
        public void SetData(ComboDiv div, object? val = null, bool addAll = false, bool addEmp = false)
        {
            // strBld1 holds the SQL text. strBld2 holds optional extra conditions and is only used
            // by the LineNo case.
            var strBld1 = new StringBuilder();
            var strBld2 = new StringBuilder();
            var bindPs = new BindParams();
            DataTable dtb;

            // Both columns are strings, so integer keys such as -2 or 60 are stored as "-2" and
            // "60". As a result SelectedValue always returns a string.
            DataTable dt = new();
            dt.Columns.Add("key", typeof(string));
            dt.Columns.Add("val", typeof(string));

            // 空白追加
            if (addEmp)
            {
                // The blank row uses key -2 and comes before every other row.
                dt.Rows.Add(-2, string.Empty);
            }

            // 全て追加
            if (addAll)
            {
                // The all row uses key -1. With both flags set, the order is blank, all, then the
                // category rows.
                dt.Rows.Add(-1, "全て");
            }

            switch (div)
            {
                // Keys 0 to 6 run from the Sunday label to the Saturday label.
                case ComboDiv.Week:
                    dt.Rows.Add(0, "日");
                    dt.Rows.Add(1, "月");
                    dt.Rows.Add(2, "火");
                    dt.Rows.Add(3, "水");
                    dt.Rows.Add(4, "木");
                    dt.Rows.Add(5, "金");
                    dt.Rows.Add(6, "土");
                    break;

                case ComboDiv.Date:
                    // Day numbers 1 to 31 serve as both key and display text.
                    for (int i = 1; i <= 31; i++)
                    {
                        dt.Rows.Add(i, i);
                    }
                    break;

                // 作業状態
                case ComboDiv.WorkSt:
                    strBld1.Clear();
                    strBld1.Append("SELECT");
                    strBld1.Append("  KEY");
                    strBld1.Append(", VAL");
                    strBld1.Append("  FROM M_CODE");
                    strBld1.Append(" WHERE CODE_DV = :p1");
                    strBld1.Append(" ORDER BY");
                    strBld1.Append("       KEY");

                    bindPs.Clear();
                    // CODE_DV is matched against the numeric value of the ComboDiv member itself,
                    // so M_CODE rows are picked by the enum value of WorkSt.
                    bindPs.Append("p1", DbParameterType.Numeric, (int)div);

                    dtb = Database.GetInstance.ExecuteGetReader(strBld1, bindPs, true);
                    // An empty result adds nothing, and only the optional blank and all rows
                    // remain.
                    if (dtb.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtb.Rows)
                        {
                            dt.Rows.Add(dr["KEY"], dr["VAL"]);
                        }
                    }
                    break;
                // ユーザ情報
                case ComboDiv.User:
                    strBld1.Clear();
                    strBld1.Append("SELECT");
                    strBld1.Append("  USER_ID AS KEY");
                    // The display text joins ID and name, for example an ID followed by "：" and
                    // the name.
                    strBld1.Append(", USER_ID || '：' || USER_NM AS VAL");
                    strBld1.Append("  FROM M_USER");
                    strBld1.Append(" ORDER BY");
                    strBld1.Append("       USER_ID");

                    dtb = Database.GetInstance.ExecuteGetReader(strBld1, null, true);
                    if (dtb.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtb.Rows)
                        {
                            dt.Rows.Add(dr["KEY"], dr["VAL"]);
                        }
                    }
                    break;

                // 工場ラインNO
                case ComboDiv.ProcNo:
                    strBld1.Clear();
                    strBld1.Append("SELECT");
                    strBld1.Append("  L.PROC_NO AS KEY");
                    strBld1.Append(", P.PROC_NM AS VAL");
                    strBld1.Append("  FROM M_LINE L");
                    // The LEFT JOIN keeps lines whose process has no M_PROC row, with a null
                    // display value. The GROUP BY folds many lines of one process into a single
                    // entry.
                    strBld1.Append("  LEFT JOIN M_PROC P");
                    strBld1.Append("  ON L.PROC_NO = P.PROC_NO");
                    strBld1.Append(" GROUP BY");
                    strBld1.Append("       L.PROC_NO");
                    strBld1.Append("     , P.PROC_NM");
                    strBld1.Append(" ORDER BY");
                    strBld1.Append("       L.PROC_NO");

                    dtb = Database.GetInstance.ExecuteGetReader(strBld1, null, true);
                    if (dtb.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtb.Rows)
                        {
                            dt.Rows.Add(dr["KEY"], dr["VAL"]);
                        }
                    }
                    break;

                // 工場ラインNO ALL
                case ComboDiv.ProcNoAll:
                    strBld1.Clear();
                    strBld1.Append("SELECT");
                    strBld1.Append("  PROC_NO AS KEY");
                    strBld1.Append(", PROC_NM AS VAL");
                    strBld1.Append("  FROM M_PROC");
                    strBld1.Append(" ORDER BY");
                    strBld1.Append("       PROC_NO");

                    dtb = Database.GetInstance.ExecuteGetReader(strBld1, null, true);
                    if (dtb.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtb.Rows)
                        {
                            dt.Rows.Add(dr["KEY"], dr["VAL"]);
                        }
                    }
                    break;

                // 工場ラインRegionNo
                case ComboDiv.LineNo:

                    strBld2.Clear();

                    bindPs.Clear();
                    // The process filter is added only when val yields a positive number. For
                    // example, 3 adds " AND PROC_NO = :p1" with p1 = 3; otherwise lines from all
                    // processes are listed.
                    if (Util.GetInt(val) > 0)
                    {
                        strBld2.Append(" AND PROC_NO = :p1");
                        bindPs.Append("p1", DbParameterType.Numeric, Util.GetInt(val));
                    }

                    strBld1.Clear();
                    strBld1.Append("SELECT DISTINCT");
                    strBld1.Append("  LINE_NO AS KEY");
                    strBld1.Append(", LINE_NO AS VAL");
                    strBld1.Append("  FROM M_LINE ");
                    // The always-true condition lets the optional AND clause be appended or left
                    // out without changing the rest of the SQL.
                    strBld1.Append(" WHERE 1 = 1");
                    strBld1.Append(strBld2);
                    strBld1.Append(" GROUP BY");
                    // Grouping is by process and line, and DISTINCT then folds line numbers that
                    // repeat across processes into one row.
                    strBld1.Append("       PROC_NO");
                    strBld1.Append("     , LINE_NO");
                    strBld1.Append(" ORDER BY");
                    strBld1.Append("       LINE_NO");

                    dtb = Database.GetInstance.ExecuteGetReader(strBld1, bindPs, true);
                    if (dtb.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtb.Rows)
                        {
                            dt.Rows.Add(dr["KEY"], dr["VAL"]);
                        }
                    }
                    break;

                // 得意先
                case ComboDiv.Client:
                    strBld1.Clear();
                    strBld1.Append("SELECT");
                    strBld1.Append("  CLIENT_CD AS KEY");
                    // Grouping by client code with MIN picks one name per code even when orders
                    // store different names for it.
                    strBld1.Append(", CLIENT_CD || ' - ' || MIN(CLIENT_NM) AS VAL");
                    strBld1.Append("  FROM T_ORDER");
                    strBld1.Append(" GROUP BY");
                    strBld1.Append("       CLIENT_CD");
                    strBld1.Append(" ORDER BY");
                    strBld1.Append("       CLIENT_CD");

                    dtb = Database.GetInstance.ExecuteGetReader(strBld1, null, true);
                    if (dtb.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtb.Rows)
                        {
                            dt.Rows.Add(dr["KEY"], dr["VAL"]);
                        }
                    }
                    break;

                // 出荷先
                case ComboDiv.Ship:
                    strBld1.Clear();
                    strBld1.Append("SELECT");
                    strBld1.Append("  SHIP_CD AS KEY");
                    strBld1.Append(", SHIP_NM AS VAL");
                    strBld1.Append("  FROM M_SHIP");
                    strBld1.Append(" ORDER BY");
                    strBld1.Append("       SHIP_CD");

                    dtb = Database.GetInstance.ExecuteGetReader(strBld1, null, true);
                    if (dtb.Rows.Count > 0)
                    {
                        foreach (DataRow dr in dtb.Rows)
                        {
                            dt.Rows.Add(dr["KEY"], dr["VAL"]);
                        }
                    }
                    break;

                // A fixed list of three numbering levels, keyed 0 to 2.
                case ComboDiv.NumbDv:
                    dt.Rows.Add(0, "親番");
                    dt.Rows.Add(1, "子番");
                    dt.Rows.Add(2, "孫番");
                    break;

                // The two size lists differ only at the top: this one goes 60 to 200 in steps of
                // 20, and the next ends with 170 after 160.
                case ComboDiv.ItemSizeYamato:
                    dt.Rows.Add(60, "60サイズ");
                    dt.Rows.Add(80, "80サイズ");
                    dt.Rows.Add(100, "100サイズ");
                    dt.Rows.Add(120, "120サイズ");
                    dt.Rows.Add(140, "140サイズ");
                    dt.Rows.Add(160, "160サイズ");
                    dt.Rows.Add(180, "180サイズ");
                    dt.Rows.Add(200, "200サイズ");
                    break;

                case ComboDiv.ItemSizeJp:
                    dt.Rows.Add(60, "60サイズ");
                    dt.Rows.Add(80, "80サイズ");
                    dt.Rows.Add(100, "100サイズ");
                    dt.Rows.Add(120, "120サイズ");
                    dt.Rows.Add(140, "140サイズ");
                    dt.Rows.Add(160, "160サイズ");
                    dt.Rows.Add(170, "170サイズ");
                    break;

                case ComboDiv.ItemSizeNo:
                    // A single row with an empty key, displayed as "-".
                    dt.Rows.Add("", "-");
                    break;

                case ComboDiv.DelvTimeDv:
                    dt.Rows.Add("午前中", "午前中");
                    // The unspecified option uses an empty key; the other row uses its label as
                    // its key.
                    dt.Rows.Add("", "指定なし");
                    break;
            }
            
            // Member names are set before DataSource so that binding uses the key and val columns
            // from the moment the table is attached.
            this.ValueMember = "key";
            this.DisplayMember = "val";
            this.DataSource = dt;

            if (this.Items.Count > 0)
            {
                // Index 0 is the blank row when addEmp is set, otherwise the all row when addAll
                // is set, otherwise the first category row.
                this.SelectedIndex = 0;
            }
        }
    }
}
