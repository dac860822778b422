/*
 * Exercises FrmInheritBase behaviour through the small FrmTest form, running on the UI thread
 * through Ui.Run and answering modal dialogs ahead of time with Ui.Answer. It covers the manager
 * authorization dialog, barcodes arriving from a TCP scanner, and the column-settings dialog that
 * applies to a grid and stores to M_GRID. The active form is selected by setting the private
 * static ActiveFormName through reflection, which all forms share.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// 権限確認 FrmAuth（ジョブ 23）、スキャナ FrmDocs（ジョブ 24）、表示列設定 FrmSetColumn（ジョブ 27）
    /// </summary>
    public class ScreenTests
    {
        public ScreenTests() => Env.Init();

        /// <summary>テスト用の画面</summary>
        private sealed class FrmTest : FrmInheritBase
        {
            public readonly DataGridViewEx Grid = new DataGridViewEx { Name = "dgvTest" };
            /// <summary>
            /// MaxLength 5 is why the 13-digit scan later shows only its first five characters,
            /// "49012".
            /// </summary>
            public readonly TextBoxEx Txt = new TextBoxEx { MaxLength = 5 };
            public int Scans;

            public FrmTest(string name, bool withGrid = false)
            {
                Name = name;
                Tag = "テスト画面";
                Controls.Add(Txt);
                // The base form writes a received code into TxtRecvBarcode and calls
                // ActRecvBarcode, so Scans counts delivered codes.
                TxtRecvBarcode = Txt;
                ActRecvBarcode = () => Scans++;
                if (!withGrid) return;
                foreach (string col in new[] { "colA", "colB", "colC" })
                    Grid.Columns.Add(new DataGridViewTextBoxColumn { Name = col, HeaderText = col, Width = 80 });
                Controls.Add(Grid);
                // InitialGridView runs after the columns and the grid are in place; a new form of
                // the same name picks up the stored M_GRID settings here.
                Grid.InitialGridView(this);
            }
        }

        [Fact]
        public void AuthAcceptsManagerAndRefusesOthers()
        {
            Ui.Run(() =>
            {
                var f = new FrmTest("FrmAuthTest");
                f.Show();

                // Ui.Answer handles the next FrmAuth that is shown; signing in as a manager makes
                // Auth return true.
                Ui.Answer<FrmAuth>(a => { a.txtUserId.Text = "admin"; a.txtPassword.Text = "admin123"; a.btnOk.PerformClick(); });
                Assert.True(f.Auth());

                var msgs = new List<string>();
                Ui.Answer<FrmAuth>(a =>
                {
                    // Ok fills in the fields, queues an answer for the warning FrmMsg, presses OK,
                    // and checks that the dialog stays open after each refusal.
                    void Ok(string id, string pw)
                    {
                        a.txtUserId.Text = id;
                        a.txtPassword.Text = pw;
                        Ui.Answer<FrmMsg>(m => { msgs.Add(m.lblMsg.Text); m.btnOk.PerformClick(); });
                        a.btnOk.PerformClick();
                        Assert.True(a.Visible);
                    }
                    // Empty input gives 90101, while a wrong password and an unknown user both
                    // give 90102; a valid non-manager gives 90103 with 作業者.
                    Ok("", "");
                    Ok("admin", "wrong");
                    Ok("nobody", "admin123");
                    Ok("user1", "user123");
                    a.btnCancel.PerformClick();
                });
                // Cancelling the dialog makes Auth return false.
                Assert.False(f.Auth());
                Assert.Equal(new[]
                {
                    Messages.GetInstance.GetMessage("MSG_W_90101"),
                    Messages.GetInstance.GetMessage("MSG_W_90102"),
                    Messages.GetInstance.GetMessage("MSG_W_90102"),
                    Messages.GetInstance.GetMessage("MSG_W_90103", "作業者"),
                }, msgs);
                f.Close();
            });
        }

        [Fact]
        public void ScannerCodesReachActiveScreenAndReconnect()
        {
            // The form connects to this port as a client, so the test plays the scanner's side by
            // listening on it.
            var listener = new TcpListener(IPAddress.Loopback, 50011);
            listener.Start();
            try
            {
                var f = Ui.Run(() =>
                {
                    var frm = new FrmTest("FrmScanTest") { UseScanner = true };
                    frm.Show();
                    return frm;
                });
                // ウィンドウマネージャが無いので、アクティブ化は画面名の設定で代える
                FieldInfo active = typeof(FrmInheritBase).GetField("ActiveFormName", BindingFlags.Static | BindingFlags.NonPublic);
                // The active name is set before accepting, so the first code is delivered to this
                // form.
                active.SetValue(null, f.Name);
                // AcceptTcpClient blocks until the form connects.
                TcpClient scanner = listener.AcceptTcpClient();
                void Send(TcpClient c, string text) { byte[] b = Encoding.ASCII.GetBytes(text); c.GetStream().Write(b, 0, b.Length); }

                // A CRLF-terminated 13-digit code; the text box keeps only five characters because
                // of MaxLength.
                Send(scanner, "4901234567894\r\n");
                Ui.Run(() => Assert.True(Ui.Pump(() => f.Scans == 1)));
                Assert.Equal("49012", Ui.Run(() => f.Txt.Text));

                // With UseScannerAsync off, a lone CR still ends a code.
                Ui.Run(() => f.UseScannerAsync = false);
                Send(scanner, "X2\r");
                Ui.Run(() => Assert.True(Ui.Pump(() => f.Scans == 2)));
                Assert.Equal("X2", Ui.Run(() => f.Txt.Text));

                // 他の画面がアクティブなら受け取らない
                active.SetValue(null, "FrmOther");
                // While another name is active, the code is dropped; pumping for 500 ms leaves
                // Scans unchanged.
                Send(scanner, "X3\n");
                Ui.Run(() => Ui.Pump(() => false, 500));
                Assert.Equal(2, f.Scans);
                active.SetValue(null, f.Name);

                // スタンドインの再起動後も受信する
                scanner.Close();
                listener.Stop();
                listener = new TcpListener(IPAddress.Loopback, 50011);
                listener.Start();
                scanner = listener.AcceptTcpClient();
                Send(scanner, "X4\n");
                Ui.Run(() => Assert.True(Ui.Pump(() => f.Scans == 3)));
                Assert.Equal("X4", Ui.Run(() => f.Txt.Text));
                scanner.Close();
                Ui.Run(() => f.Close());
            }
            finally
            {
                listener.Stop();
            }
        }

        /// <summary>
        /// Calls the private click handler with row index -1 (the header) and the right button,
        /// which opens FrmSetColumn.
        /// </summary>
        private static void RightClickHeader(DataGridViewEx grid) =>
            typeof(DataGridViewEx).GetMethod("DataGridViewEx_CellMouseClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(grid, new object[] { grid, new DataGridViewCellMouseEventArgs(0, -1, 0, 0, new MouseEventArgs(MouseButtons.Right, 1, 0, 0, 0)) });

        private static void SetColumns(FrmSetColumn s, bool ok)
        {
            // The dialog lists the grid's columns in order, with each name in cell 1; then colB is
            // hidden and colC is set to width 200.
            Assert.Equal(new object[] { "colA", "colB", "colC" }, new[] { s.dgvColumn.Rows[0].Cells[1].Value, s.dgvColumn.Rows[1].Cells[1].Value, s.dgvColumn.Rows[2].Cells[1].Value });
            s.dgvColumn.Rows[1].Cells["colDisp"].Value = false;
            s.dgvColumn.Rows[2].Cells["colWidth"].Value = "200";
            (ok ? s.btnOk : s.btnCancel).PerformClick();
        }

        [Fact]
        public void SetColumnAppliesAndStoresInMGrid()
        {
            Env.Exec("DELETE FROM M_GRID WHERE FORM_ID = 'FrmGridTest'");
            Ui.Run(() =>
            {
                var f = new FrmTest("FrmGridTest", true);
                f.Show();
                // Cancel leaves the grid unchanged.
                Ui.Answer<FrmSetColumn>(s => SetColumns(s, false));
                RightClickHeader(f.Grid);
                Assert.True(f.Grid.Columns["colB"].Visible);
                Assert.Equal(80, f.Grid.Columns["colC"].Width);

                // OK applies the changes to the grid and stores them.
                Ui.Answer<FrmSetColumn>(s => SetColumns(s, true));
                RightClickHeader(f.Grid);
                Assert.False(f.Grid.Columns["colB"].Visible);
                Assert.Equal(200, f.Grid.Columns["colC"].Width);
                f.Close();

                var g = new FrmTest("FrmGridTest", true);
                Assert.False(g.Grid.Columns["colB"].Visible);
                Assert.Equal(200, g.Grid.Columns["colC"].Width);
                g.Dispose();

                // 画面無し：グリッドにのみ反映
                var h = new FrmTest("FrmGridTest", true);
                h.Grid.Name = "dgvNoFrm";
                // With Frm null, the changes reach only the grid; M_GRID keeps its 3 rows for
                // FrmGridTest.
                h.Grid.Frm = null;
                Ui.Answer<FrmSetColumn>(s => SetColumns(s, true));
                RightClickHeader(h.Grid);
                Assert.False(h.Grid.Columns["colB"].Visible);
                h.Dispose();
            });
            // One row per column, and DISP_DV 0 marks the hidden colB.
            Assert.Equal(3, Env.Query("SELECT 1 FROM M_GRID WHERE FORM_ID = 'FrmGridTest'").Rows.Count);
            Assert.Equal(0, Util.GetInt(Env.Query("SELECT DISP_DV FROM M_GRID WHERE FORM_ID = 'FrmGridTest' AND ITEM_ID = 'colB'").Rows[0][0]));
        }
    }
}
