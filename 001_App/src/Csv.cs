/*
 * Writes grid or table contents to Shift_JIS CSV files with CRLF line ends. A DataGridView can be
 * written row by row in the user's on-screen column order, or transposed so that each column
 * becomes a line. A DataTable is written in column index order. Every field passes through the
 * same quoting rule, so output from all three methods follows the same escaping.
 */
using System;
using System.Data;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// csvクラス
    /// </summary>
    public class Csv
    {
        private const string delimiter = ",";
        private const string crlf = "\r\n";

        /// <summary>
        /// csvファイル作成
        /// </summary>
        /// <param name="dv">DataGridView</param>
        /// <param name="filenm">ファイル名</param>
        /// <param name="header">ヘッダ付加有無(false:ヘッダなし)</param>
        /// <param name="replaceCode">置き換え文字（改行コード）</param>
        public static void Save(DataGridView dv, string filenm, bool header = true, string replaceCode = "")
        {
            // dvMap turns a display position into a column index, so the loops below can follow
            // the order the user sees instead of the order the columns were added.
            int[] dvMap = new int[dv.Columns.Count];
            if (string.IsNullOrEmpty(filenm)) return;

            // 表示順で処理するため、整列情報をセットする
            for (int i = 0; i <= dv.Columns.Count - 1; i++)
            {
                // Example: columns A, B and C with DisplayIndex 2, 0 and 1 give dvMap = [1, 2, 0],
                // so the output order is B, C, A.
                dvMap[dv.Columns[i].DisplayIndex] = i;
            }

            // ファイルオープン（Shift-JIS）
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw = new StreamWriter(filenm, false, enc))
            {
                // 列ヘッダ部（オプション）
                if (header)
                {
                    string data = string.Empty;
                    for (int j = 0; j <= dv.Columns.Count - 1; j++)
                    {
                        if (!dv.Columns[dvMap[j]].Visible) continue;
                        // Only the exact pair CR LF is removed from header text. A lone CR or LF
                        // stays in the text and then causes the header to be quoted.
                        string wrk = dv.Columns[dvMap[j]].HeaderText.Replace(crlf, string.Empty);
                        wrk = EncloseDoubleQuotesIfNeed(wrk);
                        data += wrk + delimiter;
                    }
                    // Each field is followed by a comma, so the last character is cut off. If
                    // every column is hidden, data stays empty and only the line break is written.
                    if (data.Length > 0) { sw.Write(data.Substring(0, data.Length - 1)); }
                    sw.Write(crlf);
                }

                // 行毎に処理する
                foreach (DataGridViewRow dr in dv.Rows)
                {
                    string data = string.Empty;

                    for (int j = 0; j <= dv.Columns.Count - 1; j++)
                    {
                        if (!dv.Columns[dvMap[j]].Visible) continue;

                        string wrk;
                        // A null cell is written as an empty field rather than failing on
                        // ToString.
                        if (dr.Cells[dvMap[j]].Value == null)
                        {
                            wrk = string.Empty;
                        }
                        else
                        {
                            // Embedded CR LF pairs become replaceCode, which defaults to nothing,
                            // so a multi-line cell is joined onto one line.
                            wrk = dr.Cells[dvMap[j]].Value.ToString().Replace(crlf, replaceCode);
                        }
                        wrk = EncloseDoubleQuotesIfNeed(wrk);
                        data += wrk + delimiter;
                    }
                    if (data.Length > 0) { sw.Write(data.Substring(0, data.Length - 1)); }
                    sw.Write(crlf);
                }
            }
        }

        /// <summary>
        /// csvファイル作成（行列逆転対応）
        /// </summary>
        /// <param name="dv">DataGridView</param>
        /// <param name="filenm">ファイル名</param>
        /// <param name="header">ヘッダ付加有無(false:ヘッダなし)</param>
        public static void SaveReverse(DataGridView dv, string filenm, bool header = true)
        {
            int[] dvMap = new int[dv.Columns.Count];
            if (string.IsNullOrEmpty(filenm)) return;

            // 表示順で処理するため、整列情報をセットする
            for (int i = 0; i <= dv.Columns.Count - 1; i++)
            {
                dvMap[dv.Columns[i].DisplayIndex] = i;
            }

            // ファイルオープン（Shift-JIS）
            Encoding enc = Encoding.GetEncoding("Shift_JIS");
            using (StreamWriter sw = new StreamWriter(filenm, false, enc))
            {
                // データ先頭列（オプション）
                if (header)
                {
                    string data = string.Empty;
                    // Transposed output: the values of the first displayed column, read across all
                    // rows, become the header line. Each later displayed column becomes one line.
                    // Example: rows r1 and r2 with columns Name and Qty give "r1.Name,r2.Name" and
                    // then "r1.Qty,r2.Qty".
                    int jidx = dvMap[0];
                    // If the first displayed column is hidden, the header line is written empty.
                    if (dv.Columns[jidx].Visible)
                    {
                        foreach (DataGridViewRow dr in dv.Rows)
                        {
                            string wrk = (dr.Cells[jidx].Value == null) ? string.Empty : dr.Cells[jidx].Value.ToString();
                            // CR and LF are removed one by one here, unlike in Save, so no line
                            // break of any kind survives.
                            wrk = wrk.Replace("\r", string.Empty).Replace("\n", string.Empty);
                            wrk = EncloseDoubleQuotesIfNeed(wrk);
                            data += wrk + delimiter;
                        }
                    }
                    if (data.Length > 0) sw.Write(data.Substring(0, data.Length - 1));
                    sw.Write(crlf);
                }
                // 行毎に処理する
                if (dv.Rows.Count > 0)
                {
                    // j starts at 1 because display position 0 was used for the header line.
                    for (int j = 1; j <= dv.Columns.Count - 1; j++)
                    {
                        string data = string.Empty;
                        if (!dv.Columns[dvMap[j]].Visible) continue;
                        // A column is skipped when its value in the first row is null or empty.
                        // The first row decides whether the whole line is written.
                        if (dv.Rows[0].Cells[dvMap[j]].Value == null) continue;
                        if (string.IsNullOrEmpty(dv.Rows[0].Cells[dvMap[j]].Value.ToString())) continue;

                        foreach (DataGridViewRow dr in dv.Rows)
                        {
                            string wrk;
                            if (dr.Cells[dvMap[j]].Value == null)
                            {
                                wrk = string.Empty;
                            }
                            else
                            {
                                wrk = dr.Cells[dvMap[j]].Value.ToString();
                                wrk = wrk.Replace("\r", string.Empty);
                                wrk = wrk.Replace("\n", string.Empty);
                            }
                            wrk = EncloseDoubleQuotesIfNeed(wrk);
                            data += wrk + delimiter;
                        }
                        if (data.Length > 0) { sw.Write(data.Substring(0, data.Length - 1)); }
                        sw.Write(crlf);
                    }
                }
            }
        }

        /// <summary>
        /// csvファイル作成（DataTable）
        /// </summary>
        /// <param name="dt">DataTable</param>
        /// <param name="filenm">ファイル名</param>
        /// <param name="header">ヘッダ付加有無(false:ヘッダなし)</param>
        /// <param name="captions">タイトル配列（省略可能）</param>
        public static void SaveFromDataTable(DataTable dt, string filenm, bool header = true, string[] captions = null)
        {
            string wrk;
            // There is no check for an empty file name here, unlike the grid methods, so filenm
            // must be a usable path.
            using (StreamWriter sw = new StreamWriter(filenm, false, Encoding.GetEncoding("Shift_JIS")))
            {
                // 列ヘッダ部（オプション）
                if (header)
                {
                    // When captions is given, it replaces the column captions completely. Its
                    // length may differ from the number of data columns. Each entry must be
                    // non-null, since the quoting check calls methods on it.
                    if(captions == null)
                    {
                        for (int j = 0; j <= dt.Columns.Count - 1; j++)
                        {
                            wrk = dt.Columns[j].Caption;
                            wrk = EncloseDoubleQuotesIfNeed(wrk);
                            sw.Write(wrk);
                            if (j < dt.Columns.Count - 1)
                            {
                                // delimiter[0] writes the single comma as a char. A comma is
                                // written only between fields, so no trimming is needed
                                // afterwards.
                                sw.Write(delimiter[0]);
                            }
                        }
                        sw.Write(crlf);
                    }
                    else
                    {
                        for (int j = 0; j <= captions.Length - 1; j++)
                        {
                            wrk = captions[j];
                            wrk = EncloseDoubleQuotesIfNeed(wrk);
                            sw.Write(wrk);
                            if (j < captions.Length - 1)
                            {
                                sw.Write(delimiter[0]);
                            }
                        }
                        sw.Write(crlf);
                    }
                }

                // 行毎に処理する
                foreach(DataRow row in dt.Rows)
                {
                    for (int j = 0; j <= dt.Columns.Count - 1; j++)
                    {
                        // DBNull values turn into an empty string through ToString.
                        wrk = row[j].ToString();
                        wrk = EncloseDoubleQuotesIfNeed(wrk);
                        sw.Write(wrk);
                        if (j < dt.Columns.Count - 1)
                        {
                            sw.Write(delimiter[0]);
                        }
                    }
                    sw.Write(crlf);
                }
            }
        }

        #region ＣＳＶ用文字処理

        /// <summary>
        /// 必要に応じダブルクォーテーションで囲む
        /// </summary>
        /// <param name="val">対象データ</param>
        /// <returns>ダブルクォーテーションで囲んだ値</returns>
        private static string EncloseDoubleQuotesIfNeed(string val)
        {
            // Every field from all three writers passes through here, so this is the only place
            // the quoting rules are applied.
            if (IsNeedEncloseDoubleQuotes(val))
            {
                return EncloseDoubleQuotes(val);
            }
            return val;
        }

        //文字列にダブルクォートを付ける
        private static string EncloseDoubleQuotes(string val)
        {
            //もし、文字列にダブルクォートが含まれているとき
            if (val.IndexOf('\"') > -1)
            {
                //ダブルクォートを２つ重ねる
                val = val.Replace("\"", "\"\"");
            }
            //全体を"で囲む
            return "\"" + val + "\"";
        }

        //文字列が、ダブルクォートで囲まれるかどうかを判断する（設定値。MSExcelへ出力する場合は、true設定することが必須。）
        private static bool IsNeedEncloseDoubleQuotes(string val)
        {
            // A field is quoted if it contains a quote, a comma, CR or LF, or begins or ends with
            // a space or tab. This keeps readers from splitting the field or trimming its
            // surrounding whitespace.
            return (val.IndexOf("\"") > -1 || val.IndexOf(delimiter) > -1 ||
                 val.IndexOf("\r") > -1 || val.IndexOf("\n") > -1 ||
                 val.StartsWith(" ") || val.StartsWith("\t") || val.EndsWith(" ") || val.EndsWith("\t"));
        }
        #endregion
    }
}
