/*
 * Drives the base form, form transitions, FrmWait, DataGridViewEx, the custom grid cells, the
 * calendar and clock controls and several small controls on real, shown forms. Private fields and
 * handlers are reached through reflection wherever a test needs a tick, a click or a label that
 * has no public access. Protected paint methods are called directly onto bitmaps, so exact pixel
 * colours can be checked. FrmKeys is a minimal FrmInheritBase whose counters record which
 * overrides and function-key handlers ran.
 */
using System;
using System.Data;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// 基底画面（ジョブ 23）、画面遷移（ジョブ 25）、FrmWait（ジョブ 26）、DataGridViewEx（ジョブ 27）、
    /// グリッドのセル（ジョブ 29）、UsrCalendar・UsrTime（ジョブ 30）、小さなコントロール（ジョブ 31）
    /// </summary>
    public class ControlTests
    {
        public ControlTests() => Env.Init();

        /// <summary>ファンクションボタンを持つテスト画面</summary>
        private sealed class FrmKeys : FrmInheritBase
        {
            /// <summary>
            /// Counters raised by the overrides and key handlers below and read back by the tests.
            /// </summary>
            public int F1, F2, Enter, Back, Ticks;
            /// <summary>
            /// BaseUnloadConfirm returns this value, so a test can veto closing the form.
            /// </summary>
            public bool AllowUnload = true;
            /// <summary>
            /// The button text 登録 is expected to turn into "F1 登録" once F01 is registered. A button
            /// that is never registered, like btnF03, ends up hidden.
            /// </summary>
            public ButtonEx BtnF01 = new ButtonEx { Name = "btnF01", Text = "登録" };
            public ButtonEx BtnF02 = new ButtonEx { Name = "btnF02" };
            public ButtonEx BtnF03 = new ButtonEx { Name = "btnF03" };

            public FrmKeys(string name = "FrmKeys")
            {
                Name = name;
                Tag = "キー";
                // The buttons and the label sit inside a Panel, so FindButton and FindLabel must
                // search nested controls to find them.
                Controls.Add(new Panel { Controls = { BtnF01, BtnF02, BtnF03, new LabelEx { Name = "lblA" } } });
            }

            protected override void BaseLoadingInitialize()
            {
                InitFuncButton(FuncButton.F01, () => { F1++; BtnF01.PerformClick(); }, true);
                // 同じキーの二度目の登録は一度目を置き換える
                InitFuncButton(FuncButton.F02, "一回目", () => F2 += 10);
                // This is the second registration for F02, so it replaces the first. The button
                // shows "F2 戻る", and one press adds 1 instead of 10.
                InitFuncButton(FuncButton.F02, "戻る", () => F2++);
            }

            protected override void BaseTimerTick() => Ticks++;

            protected override void BaseEnterKeyDown() => Enter++;
            protected override bool BaseUnloadConfirm() => AllowUnload;
            public override void TransitionBackCallback(FrmInheritBase frm) => Back++;
            /// <summary>
            /// Calls OnKeyDown directly, so the test needs neither focus nor real keyboard input.
            /// </summary>
            public void Key(Keys key) => OnKeyDown(new KeyEventArgs(key));
        }

        [Fact]
        public void FunctionKeysPressRegisteredButtonsOnly()
        {
            Ui.Run(() =>
            {
                var f = new FrmKeys();
                f.Show();
                Assert.Equal("F1 登録", f.BtnF01.Text);
                Assert.Equal("F2 戻る", f.BtnF02.Text);
                Assert.False(f.BtnF03.Visible);

                f.Key(Keys.F1);
                // One F1 press counts exactly once.
                Assert.Equal(1, f.F1);
                f.Key(Keys.F2);
                f.Key(Keys.F3);
                f.Key(Keys.Return);
                Assert.Equal(1, f.F1);
                // F2 is 1 rather than 10, which proves the replacement. F3 has no handler, and
                // Return goes to BaseEnterKeyDown.
                Assert.Equal(1, f.F2);
                Assert.Equal(1, f.Enter);

                Assert.Same(f.BtnF01, f.FindButton("btnF01"));
                // A name that no control has gives null.
                Assert.Null(f.FindButton("btnF09"));
                Assert.Equal("lblA", f.FindLabel("lblA").Name);

                f.AllowUnload = false;
                // While BaseUnloadConfirm returns false, Unload leaves the form undisposed. Once
                // it returns true, the same call disposes the form.
                f.Unload();
                Assert.False(f.IsDisposed);
                f.AllowUnload = true;
                f.Unload();
                Assert.True(f.IsDisposed);
            });
        }

        [Fact]
        public void TransitionsKeepAndCloseTheChain()
        {
            Ui.Run(() =>
            {
                var first = new FrmKeys("FrmFirst");
                AppContext.GetInstance.Initialize(first);
                first.Show();
                var second = new FrmKeys("FrmSecond");
                // Transition stores the argument in TranArgs, links the new form's OldForm to the
                // current form and hides the current form.
                AppContext.GetInstance.Transition(second, "引数");
                Assert.Equal("引数", second.TranArgs);
                Assert.Same(first, second.OldForm);
                Assert.False(first.Visible);
                Assert.True(second.Visible);

                // TransitionBack shows OldForm again, makes it the MainForm, calls its
                // TransitionBackCallback once and clears second.OldForm. Closing second is left to
                // the caller.
                AppContext.GetInstance.TransitionBack(second);
                Assert.Same(first, AppContext.GetInstance.MainForm);
                Assert.True(first.Visible);
                Assert.Equal(1, first.Back);
                Assert.Null(second.OldForm);
                second.Close();

                var b = new FrmKeys("FrmB");
                AppContext.GetInstance.Transition(b);
                var c = new FrmKeys("FrmC");
                // The chain is now first, then b, then c.
                AppContext.GetInstance.Transition(c);
                // 最初の画面を主画面にしてから後の画面を閉じ（ループは終わらない）、そのタイマーを再開する
                int exits = 0;
                EventHandler exit = (s, e) => exits++;
                // Counting ThreadExit shows whether switching the main form ended the message
                // loop; the test expects zero.
                AppContext.GetInstance.ThreadExit += exit;
                // Ticks is reset so that the later check proves the timer runs again after
                // TransitionFirst.
                first.Ticks = 0;
                // Starting from c, TransitionFirst makes first the MainForm and disposes every
                // later form in the chain, here b and c.
                AppContext.GetInstance.TransitionFirst(c);
                AppContext.GetInstance.ThreadExit -= exit;
                Assert.Same(first, AppContext.GetInstance.MainForm);
                Assert.True(b.IsDisposed && c.IsDisposed);
                Assert.Equal(0, exits);
                Assert.True(Ui.Pump(() => first.Ticks > 0, 3000));
                // 主画面を閉じるとメッセージループが終わるので、外してから閉じる
                AppContext.GetInstance.MainForm = null;
                first.Close();
            });
        }

        [Fact]
        public void WaitEndsOkOrAbortWithException()
        {
            Ui.Run(() =>
            {
                bool ran = false;
                // The async ExecFunction is awaited before the dialog returns OK, so ran is
                // already true when the test checks it.
                using (var w = new FrmWait { ExecFunction = async () => { await Task.Delay(50); ran = true; } })
                    Assert.Equal(DialogResult.OK, w.ShowDialog());
                Assert.True(ran);
                // A synchronous RecvFunction also ends with OK; it sets ran back to false.
                using (var w = new FrmWait { RecvFunction = () => ran = false })
                    Assert.Equal(DialogResult.OK, w.ShowDialog());
                Assert.False(ran);
                // An exception from the function ends the dialog with Abort and is kept in Ex.
                using (var w = new FrmWait { RecvFunction = () => throw new InvalidOperationException("失敗") })
                {
                    Assert.Equal(DialogResult.Abort, w.ShowDialog());
                    Assert.Equal("失敗", w.Ex.Message);
                }

                // 表示ラベルは 1 文字ずつ伸びて、全部出たら空に戻る
                using (var w = new FrmWait())
                {
                    // lblStatus and TimView_Tick are private, so reflection drives the animation
                    // one tick at a time.
                    var lbl = (LabelEx)typeof(FrmWait).GetField("lblStatus", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(w);
                    MethodInfo tick = typeof(FrmWait).GetMethod("TimView_Tick", BindingFlags.Instance | BindingFlags.NonPublic);
                    // On a new FrmWait, the first tick leaves the label empty and the second tick
                    // shows one character.
                    tick.Invoke(w, new object[] { null, EventArgs.Empty });
                    Assert.Equal("", lbl.Text);
                    tick.Invoke(w, new object[] { null, EventArgs.Empty });
                    Assert.Equal("N", lbl.Text);
                }
            });
        }

        [Fact]
        public void GridFlagsCheckBoxPositionAndError()
        {
            Ui.Run(() =>
            {
                var f = new Form { Size = new Size(400, 300) };
                var grid = new DataGridViewEx { DrawLine = true, UseHeaderCheckBox = true, Dock = DockStyle.Fill };
                grid.Columns.Add(new DataGridViewCheckBoxColumn { Name = "chk", DataPropertyName = "chk" });
                grid.Columns.Add(new DataGridViewTextBoxColumn { Name = "no", DataPropertyName = "no" });
                f.Controls.Add(grid);
                f.Show();
                // The first call is expected to give a read-only grid with row headers and rows 33
                // high. The second call, after setting EditView, turns ReadOnly off and switches
                // to cell selection, so InitialGridView reads EditView on every call.
                grid.InitialGridView();
                Assert.True(grid.ReadOnly);
                Assert.True(grid.RowHeadersVisible);
                Assert.Equal(33, grid.RowTemplate.Height);
                grid.EditView = true;
                grid.InitialGridView();
                Assert.False(grid.ReadOnly);
                Assert.Equal(DataGridViewSelectionMode.CellSelect, grid.SelectionMode);

                var dt = new DataTable();
                dt.Columns.Add("chk", typeof(bool));
                dt.Columns.Add("no", typeof(int));
                // Thirty rows make the grid scroll, which the scroll-position check below needs.
                for (int i = 0; i < 30; i++) dt.Rows.Add(false, i);
                grid.SetDataSource(dt);
                // Row 1 is greyed, and the header checkbox is expected to leave greyed rows
                // unchanged; row 1 stays false below.
                grid.Rows[1].DefaultCellStyle.ForeColor = Color.Gray;
                var header = (CheckBox)grid.Controls["HeaderCheckBox"];
                header.Checked = true;
                Assert.Equal(true, grid.Rows[0].Cells[0].Value);
                Assert.Equal(false, grid.Rows[1].Cells[0].Value);
                // 行の編集中に見出しを外しても、その行は見出しの値になる
                grid.Rows[2].Cells[0].Value = false;
                grid.CurrentCell = grid.Rows[2].Cells[0];
                // The editor shows true while the cell value is still false. Unchecking the header
                // must win over the pending edit, so the committed value ends up false.
                grid.BeginEdit(false);
                ((IDataGridViewEditingCell)grid.CurrentCell).EditingCellFormattedValue = true;
                grid.NotifyCurrentCellDirty(true);
                header.Checked = false;
                Assert.Equal(false, grid.Rows[2].Cells[0].Value);

                // The grid scrolls to row 10 and sorts descending before reloading, so the reload
                // can be checked for keeping both.
                grid.FirstDisplayedScrollingRowIndex = 10;
                grid.Sort(grid.Columns["no"], System.ComponentModel.ListSortDirection.Descending);
                int first = grid.FirstDisplayedScrollingRowIndex;
                // With the second argument true, SetDataSource is expected to keep the first
                // displayed row and the sort. Row 0 then holds 29, the largest of 0 to 29.
                grid.SetDataSource(dt.Copy(), true);
                Assert.Equal(first, grid.FirstDisplayedScrollingRowIndex);
                Assert.Equal(SortOrder.Descending, grid.SortOrder);
                Assert.Equal(29, grid.Rows[0].Cells["no"].Value);

                // SetError paints the cell red, makes it the current cell and clears the
                // selection.
                grid.SetError(grid.Rows[2].Cells[1]);
                Assert.Equal(Color.Red, grid.Rows[2].Cells[1].Style.BackColor);
                Assert.Same(grid.Rows[2].Cells[1], grid.CurrentCell);
                Assert.Equal(0, grid.SelectedCells.Count);
                f.Close();
            });
        }

        /// <summary>
        /// Calls the protected Paint with the argument order of DataGridViewCell.Paint: graphics,
        /// clip and cell bounds, row 0, state, value, formatted value, error text, style, border
        /// and parts. The bitmap is cleared to black first, so any pixel that is not black was
        /// drawn by the cell.
        /// </summary>
        private static Bitmap PaintCell(DataGridViewCell cell, object value, DataGridViewCellStyle style)
        {
            var bmp = new Bitmap(100, 30);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                g.Clear(Color.Black);
                cell.GetType().GetMethod("Paint", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(cell, new object[]
                {
                    g, new Rectangle(0, 0, 100, 30), new Rectangle(0, 0, 100, 30), 0, DataGridViewElementStates.None, value, value, "",
                    style, new DataGridViewAdvancedBorderStyle { All = DataGridViewAdvancedCellBorderStyle.None }, DataGridViewPaintParts.All
                });
            }
            return bmp;
        }

        [Fact]
        public void GridCellsPaintTheirValues()
        {
            Ui.Run(() =>
            {
                var f = new Form();
                var grid = new DataGridView();
                grid.Columns.Add(new DataGridViewProgressBarColumn { Name = "p", Maximum = 100 });
                grid.Columns.Add(new DataGridViewStackedBarColumn { Name = "s" });
                grid.Columns.Add(new DataGridViewButtonExColumn { Name = "b" });
                f.Controls.Add(grid);
                f.Show();
                // Row 0 holds 50 for the progress bar, "0,99,50,20" for the stacked bar and the
                // text 押す for the button.
                grid.Rows.Add(50, "0,99,50,20", "押す");
                var style = new DataGridViewCellStyle { BackColor = Color.White, ForeColor = Color.Black, Font = f.Font };

                // Painting 150 against a Maximum of 100 still shows gold at x 90, so a value above
                // the maximum fills the whole bar.
                Bitmap p = PaintCell(grid.Rows[0].Cells["p"], 150, style);
                Assert.Equal(Color.Gold.ToArgb(), p.GetPixel(90, 6).ToArgb());
                p = PaintCell(grid.Rows[0].Cells["p"], 50, style);
                // For 50 of 100, the 100-pixel cell is gold at x 10 and white at x 90, which means
                // about half is filled.
                Assert.Equal(Color.Gold.ToArgb(), p.GetPixel(10, 6).ToArgb());
                Assert.Equal(Color.White.ToArgb(), p.GetPixel(90, 6).ToArgb());

                // 現在 50 ＞ 前回 20：前回までと 50 以降は橙、その間は白煙
                Bitmap s = PaintCell(grid.Rows[0].Cells["s"], "0,99,50,20", style);
                // The pixels at x 5, 35 and 90 sample the three stretches described above.
                Assert.Equal(Color.Orange.ToArgb(), s.GetPixel(5, 15).ToArgb());
                Assert.Equal(Color.WhiteSmoke.ToArgb(), s.GetPixel(35, 15).ToArgb());
                Assert.Equal(Color.Orange.ToArgb(), s.GetPixel(90, 15).ToArgb());
                // 現在と前回が同じなら差の橙は出ない
                s = PaintCell(grid.Rows[0].Cells["s"], "0,99,50,50", style);
                Assert.Equal(Color.WhiteSmoke.ToArgb(), s.GetPixel(50, 15).ToArgb());

                // 表示中の列の範囲を変えると列が描き直される
                foreach (DataGridViewColumn column in new DataGridViewColumn[] { grid.Columns["p"], grid.Columns["s"] })
                {
                    Ui.Pump(() => false, 300);
                    int painted = 0;
                    DataGridViewCellPaintingEventHandler count = (o, e) => { if (e.ColumnIndex == column.Index && e.RowIndex >= 0) painted++; };
                    grid.CellPainting += count;
                    // Changing Maximum, or the property named Mimimum, must repaint that column.
                    // Only painting of data rows in that column is counted.
                    if (column is DataGridViewProgressBarColumn pc) pc.Maximum = 200; else ((DataGridViewStackedBarColumn)column).Mimimum = 10;
                    Assert.True(Ui.Pump(() => painted > 0, 2000), column.Name);
                    grid.CellPainting -= count;
                }

                var button = (DataGridViewButtonExCell)grid.Rows[0].Cells["b"];
                button.Enabled = false;
                // Clone is expected to carry Enabled false over to the copy.
                Assert.False(((DataGridViewButtonExCell)button.Clone()).Enabled);
                Bitmap b = PaintCell(button, "押す", style);
                // A disabled button cell still draws at its centre; the pixel is no longer the
                // black background.
                Assert.NotEqual(Color.Black.ToArgb(), b.GetPixel(50, 15).ToArgb());
                f.Close();
            });
        }

        [Fact]
        public void CalendarPicksDatesAndClockShowsTime()
        {
            Ui.Run(() =>
            {
                var f = new Form { Size = new Size(400, 400) };
                var cal = new UsrCalendar();
                var time = new UsrTime();
                f.Controls.Add(cal);
                f.Controls.Add(time);
                f.Show();
                cal.SelectDate = new DateTime(2026, 2, 10);
                Assert.Equal(new DateTime(2026, 2, 10), cal.SelectDate);

                // 当月の日付ラベルを押すとその日を選ぶ
                var days = (Array)typeof(UsrCalendar).GetField("Days", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cal);
                MethodInfo click = typeof(UsrCalendar).GetMethod("DayLabel_Click", BindingFlags.Instance | BindingFlags.NonPublic);
                foreach (object label in days)
                {
                    var l = (Label)label;
                    DateTime d = (DateTime)l.GetType().GetProperty("Date").GetValue(l);
                    if (d == new DateTime(2026, 2, 20) && l.Parent != null)
                    {
                        click.Invoke(cal, new[] { label, EventArgs.Empty });
                        break;
                    }
                }
                Assert.Equal(new DateTime(2026, 2, 20), cal.SelectDate);

                // 今日の印は年まで同じ日だけに付く（前年の同じ月日には付かない）
                cal.SelectDate = DateTime.Today.AddYears(-1);
                foreach (object label in days)
                {
                    PropertyInfo date = label.GetType().GetProperty("Date"), today = label.GetType().GetProperty("Today");
                    Assert.Equal((DateTime)date.GetValue(label) == DateTime.Today, (bool)today.GetValue(label));
                }

                // 既定の大きさで今日ボタンは枠内に見え、押すと別の月から今日の月へ戻って今日を選ぶ
                var todayLabel = (Label)typeof(UsrCalendar).GetField("TodayLabel", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cal);
                // The bounds are added to the failure text, so a layout that pushes the today
                // button outside the control shows where it ended up.
                Assert.True(cal.ClientRectangle.Contains(todayLabel.Bounds), todayLabel.Bounds + " / " + cal.ClientRectangle);
                MethodInfo onClick = typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic);
                // Control.OnClick is protected, so reflection raises the click. The private
                // currentDate field is checked afterwards to confirm that the shown month moved
                // back to today's month.
                onClick.Invoke(todayLabel, new object[] { EventArgs.Empty });
                Assert.True(Ui.Pump(() => cal.SelectDate == DateTime.Today));
                Assert.Equal(DateTime.Today, typeof(UsrCalendar).GetField("currentDate", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(cal));
                // 今日の月の別の日を選んでいても、今日ボタンは今日を選ぶ
                cal.SelectDate = DateTime.Today.AddDays(DateTime.Today.Day == 1 ? 1 : -1);
                onClick.Invoke(todayLabel, new object[] { EventArgs.Empty });
                Assert.Equal(DateTime.Today, cal.SelectDate);

                var lbl = (LabelEx)typeof(UsrTime).GetField("lblTime", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(time);
                // The clock label is expected to start with today's date in yyyy/MM/dd form.
                Assert.StartsWith(DateTime.Now.ToString("yyyy/MM/dd"), lbl.Text);
                f.Close();
            });
        }

        [Fact]
        public void SmallControlsKeepTheirState()
        {
            Ui.Run(() =>
            {
                var f = new Form();
                var button = new ButtonEx();
                var check = new CheckBoxEx();
                var panel = new PanelEx();
                var r1 = new RadioButtonEx { Tag = "1", BackColorSelected = Color.Yellow };
                var r2 = new RadioButtonEx { Tag = "2" };
                panel.Controls.Add(r1);
                panel.Controls.Add(r2);
                var label = new LabelEx { UnderLine = true, Size = new Size(50, 20), ForeColor = Color.Blue };
                var clear = new TransparentLabel { BackAlpha = 300 };
                f.Controls.AddRange(new Control[] { button, check, panel, label, clear });
                f.Show();

                // EnableButton(false) disables the button and applies BackColorDisable.
                // EnableButton(true) restores ForeColorDefault.
                button.EnableButton(false);
                Assert.False(button.Enabled);
                Assert.Equal(button.BackColorDisable, button.BackColor);
                button.EnableButton(true);
                Assert.Equal(button.ForeColorDefault, button.ForeColor);

                // SetValue(1) reads back as 1, but the string "true" reads back as 0, so that text
                // does not check the box.
                check.SetValue(1);
                Assert.Equal(1, check.GetValue());
                check.SetValue("true");
                Assert.Equal(0, check.GetValue());

                // With no radio button checked, the panel returns "0". SetValue(1) checks the
                // button tagged "1", which takes its yellow BackColorSelected.
                Assert.Equal("0", panel.GetValue());
                panel.SetValue(1);
                Assert.Equal("1", panel.GetValue());
                Assert.Equal(Color.Yellow, r1.BackColor);
                Assert.Equal(1, r1.GetValue());
                // Checking r2 switches the panel value to "2" and returns r1 to a transparent
                // background.
                r2.SetValue("1");
                Assert.Equal("2", panel.GetValue());
                Assert.Equal(Color.Transparent, r1.BackColor);

                var bmp = new Bitmap(50, 20);
                label.DrawToBitmap(bmp, new Rectangle(0, 0, 50, 20));
                // UnderLine is expected to draw in ForeColor near the bottom, at y 18 of the
                // 20-pixel label.
                Assert.Equal(Color.Blue.ToArgb(), bmp.GetPixel(25, 18).ToArgb());

                // The 300 set in the initializer is clamped to 255. Further down, -5 is clamped to
                // 0.
                Assert.Equal(255, clear.BackAlpha);
                // α値 255 の背景は不透明の黒で塗られる
                var under = new Bitmap(10, 10);
                using (Graphics g = Graphics.FromImage(under))
                {
                    g.Clear(Color.White);
                    typeof(TransparentLabel).GetMethod("OnPaint", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(clear, new object[] { new PaintEventArgs(g, new Rectangle(0, 0, 10, 10)) });
                }
                // OnPaint with alpha 255 covers the white bitmap in opaque black.
                Assert.Equal(Color.Black.ToArgb(), under.GetPixel(5, 5).ToArgb());
                clear.BackAlpha = -5;
                Assert.Equal(0, clear.BackAlpha);
                f.Close();
            });
        }
    }
}
