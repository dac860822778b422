/*
 * Checks which rows ComboBoxEx.SetData puts into its DataTable source for each ComboDiv, and
 * checks that ReadOnly changes only the back color. Items builds a combo on a shown form through
 * Ui.Run and returns each row as key=val. Each list is then compared with the rows inserted into
 * the tables first.
 */
using System.Data;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// ComboBoxEx.SetData と ReadOnly（ジョブ 28）
    /// </summary>
    public class ComboBoxTests
    {
        public ComboBoxTests() => Env.Init();

        private static string[] Items(ComboDiv div, object val = null, bool addAll = false, bool addEmp = false)
        {
            return Ui.Run(() =>
            {
                using (var form = new Form())
                {
                    var combo = new ComboBoxEx();
                    // Adding the combo to a form gives it a binding context, so the DataSource is
                    // bound before SelectedIndex is read.
                    form.Controls.Add(combo);
                    form.Show();
                    combo.SetData(div, val, addAll, addEmp);
                    // Every list is expected to start at index 0, whether or not the extra rows
                    // are added.
                    Assert.Equal(0, combo.SelectedIndex);
                    return ((DataTable)combo.DataSource).Rows.Cast<DataRow>().Select(r => $"{r["key"]}={r["val"]}").ToArray();
                }
            });
        }

        [Fact]
        public void ListsFixedAndDatabaseSources()
        {
            // Clearing the tables first means only the rows inserted below can appear in the
            // lists.
            Env.Exec("DELETE FROM M_CODE; DELETE FROM M_LINE; DELETE FROM M_PROC; DELETE FROM T_ORDER");
            Env.Exec("INSERT INTO M_CODE VALUES (3, '0', '未作業'), (3, '1', '作業済'), (4, '9', '別区分')");
            Env.Exec("INSERT INTO M_PROC VALUES (1, '出荷'), (2, '返品'), (3, '未使用')");
            Env.Exec("INSERT INTO M_LINE (PROC_NO, LINE_NO) VALUES (1, 1), (1, 2), (2, 2), (2, 3)");
            Env.Exec("INSERT INTO T_ORDER (CLIENT_CD, CLIENT_NM) VALUES ('C1', '得意先A'), ('C1', '得意先A'), ('C2', '得意先B')");

            // With both flags set, the empty row keyed -2 comes first and the -1 row second,
            // followed by the seven days keyed 0 to 6.
            Assert.Equal(new[] { "-2=", "-1=全て", "0=日", "1=月", "2=火", "3=水", "4=木", "5=金", "6=土" }, Items(ComboDiv.Week, null, true, true));
            Assert.Equal(31, Items(ComboDiv.Date).Length);
            // Only rows of code type 3 appear; the type 4 row is left out.
            Assert.Equal(new[] { "0=未作業", "1=作業済" }, Items(ComboDiv.WorkSt));
            // Only the rows whose keys do not start with TX_ are compared.
            Assert.Equal(new[] { "admin=admin：管理者", "user1=user1：作業者" }, Items(ComboDiv.User).Where(i => !i.StartsWith("TX_")));
            // ProcNo lists only processes that have lines in M_LINE, so process 3 is missing.
            // ProcNoAll below lists every M_PROC row.
            Assert.Equal(new[] { "1=出荷", "2=返品" }, Items(ComboDiv.ProcNo));
            Assert.Equal(new[] { "-1=全て", "1=出荷", "2=返品", "3=未使用" }, Items(ComboDiv.ProcNoAll, null, true));
            // The four M_LINE rows give the distinct line numbers 1 to 3. Passing 2 as val keeps
            // only the lines of process 2.
            Assert.Equal(new[] { "1=1", "2=2", "3=3" }, Items(ComboDiv.LineNo));
            Assert.Equal(new[] { "2=2", "3=3" }, Items(ComboDiv.LineNo, 2));
            // With no device rows, only the added empty row is left.
            Assert.Equal(new[] { "-2=" }, Items(ComboDiv.DeviceNo, null, false, true));
            // The two T_ORDER rows for C1 collapse into one entry.
            Assert.Equal(new[] { "C1=C1 - 得意先A", "C2=C2 - 得意先B" }, Items(ComboDiv.Client));
            Assert.Equal(new[] { "1=ヤマト運輸", "2=日本郵便", "3=SBS即配", "4=西濃運輸" }, Items(ComboDiv.Ship));
            Assert.Equal(new[] { "0=親番", "1=子番", "2=孫番" }, Items(ComboDiv.NumbDv));
            Assert.Equal(8, Items(ComboDiv.ItemSizeYamato).Length);
            Assert.Equal("170=170サイズ", Items(ComboDiv.ItemSizeJp).Last());
            Assert.Equal(new[] { "=-" }, Items(ComboDiv.ItemSizeNo));
            Assert.Equal(new[] { "午前中=午前中", "=指定なし" }, Items(ComboDiv.DelvTimeDv));
        }

        [Fact]
        public void ReadOnlyGreysAndKeepsValue()
        {
            Ui.Run(() =>
            {
                var form = new Form();
                var combo = new ComboBoxEx();
                form.Controls.Add(combo);
                form.Show();
                combo.SetData(ComboDiv.Week);
                combo.SelectedValue = "3";
                combo.ReadOnly = true;
                Assert.Equal(SystemColors.Control, combo.BackColor);
                // Switching ReadOnly on greys the control but keeps the selected value.
                Assert.Equal("3", combo.SelectedValue);
                combo.ReadOnly = false;
                Assert.Equal(SystemColors.Window, combo.BackColor);
                form.Close();
            });
        }
    }
}
