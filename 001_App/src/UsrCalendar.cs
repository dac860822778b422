/*
 * Shows a month calendar as a user control: a title with the month, previous and next buttons, a
 * 7×7 grid of day labels (row 0 holds the weekday names) and a "today" link at the bottom. There
 * are two body panels, each with its own grid. Only the panel at curIndex is visible; the other is
 * filled with the target month and slid in by a timer when the month changes. Clicking a day in
 * the shown month moves the selection to it. Clicking a grey day from a neighbouring month, a
 * navigation button or the today link starts the slide, and the moving flag blocks new moves until
 * it ends. setDayLabelPreferredDate fills a grid's dates and clears its selection, so the callers
 * put the highlight back on SelectDayLabel afterwards.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// カレンダー画面。
    /// </summary>
    /// <remarks>
    /// <list type="number">
    /// 
    /// <item>
    /// <arg>［属性］Font</arg>：
    /// <br/>UserControlでは「初期化時」と「ロード時」の値が違うので、
    /// 本クラスでフォント管理する。
    /// </item>
    /// 
    /// <item>
    /// <arg>［親］SizeChanged</arg>：
    /// <br/>UserControlとして親コントロール上に表示されている場合、
    /// 親コントロールのサイズ変更の通知が来ないので
    /// 本クラスで割り込むように<code>OnSizeChanged</code>を利用する。
    /// </item>
    /// 
    /// </list>
    /// </remarks>
    [ClassInterface(ClassInterfaceType.AutoDispatch)]
    [ComVisible(true)]
    [DefaultEvent("Load")]
    [DesignerCategory("UserControl")]
    public class UsrCalendar : UserControl
    {
        /// <summary>
        /// [内部クラス] 日付を表わすと共にボタンとしても動作するラベル。
        /// </summary>
        private class DayLabel : Label
        {
            /// <summary>[定数] 状態(マウス移動無し) 値=0（<code>state</code>の範囲内）。</summary>
            private const int MOUSE_NONE = 0;
            /// <summary>[定数] 状態(マウスが進入した) 値=1（<code>state</code>の範囲内）。</summary>
            private const int MOUSE_ENTER = 1;
            /// <summary>[定数] 状態(マウスが退出した) 値=2（<code>state</code>の範囲内）。</summary>
            private const int MOUSE_LEAVE = 2;
            /// <summary>[定数] 状態(マウス ボタンが押された) 値=3（<code>state</code>の範囲内）。</summary>
            private const int MOUSE_DOWN = 3;
            /// <summary>[定数] 状態(マウス ボタンが離された) 値=0（<code>state</code>の範囲内）。</summary>
            private const int MOUSE_UP = 0;
            /// <summary>[定数] 状態(日付選択) 値=4（<code>state</code>の範囲外）。</summary>
            private const int MOUSE_SELECT = 4;

            /// <summary>[定数] 今日の強調表示用線の半径（ピクセル）。</summary>
            private const int radius = 3;

            /// <summary>[定数] 各状態での背景色。</summary>
            private Color[] BackColors = new Color[]
            {
                Color.Transparent,
                Color.LightCyan,
                Color.Transparent,
                Color.RoyalBlue
            };

            /// <summary>[定数] 各状態での前景色。</summary>
            private Color[] ForeColors = new Color[]
            {
                Color.Black,
                Color.Black,
                Color.Black,
                Color.White
            };

            /// <summary>[定数] 今日の強調表示用線の色。</summary>
            private Color TODAY_LINE_COLOR = Color.RoyalBlue;

            /// <summary>
            /// 今日の日付を表わすかどうか。
            /// </summary>
            /// <value>
            /// <c>true</c>は、強調表示する。
            /// <c>false</c>は、通常表示する。
            /// </value>
            public bool Today
            {
                get;
                set;
            } = false;

            /// <summary>[定数] 日付選択時の背景色。</summary>
            private Color SELECTED_BACK_COLOR = Color.RoyalBlue;
            /// <summary>[定数] 日付選択時の文字色。</summary>
            private Color SELECTED_FORE_COLOR = Color.White;

            /// <summary>
            /// MOUSE_NONE，MOUSE_ENTER，MOUSE_LEAVE，MOUSE_DOWN，MOUSE_UP，MOUSE_SELECT の値を持つ状態。
            /// </summary>
            private int state = MOUSE_NONE;

            /// <summary>今日の日付が含まれる月の日付かどうか。標準では<code>true</code>。</summary>
            private bool curMonth = true;

            /// <summary>
            /// 今日の日付が含まれる月の日付かどうかのアクセサ。
            /// </summary>
            /// <value>
            /// <c>true</c>は、今日の日付が含まれる月の日付。
            /// <c>false</c>は、今日の日付が含まれない月の日付。
            /// </value>
            public bool CurrentMonth
            {
                get { return curMonth; }
                set
                {
                    curMonth = value;
                    // Days outside the shown month get grey text. Selected and SetCurrentColor
                    // recompute the colour afterwards, so this is only the starting colour.
                    this.ForeColor = value ? Color.Black : Color.LightGray;
                }
            }

            /// <summary>
            /// 日付選択されているかどうか。標準では<c>false</c>。
            /// </summary>
            /// <value>
            /// <c>true</c>は、日付選択されている。
            /// <c>false</c>は、日付選択されていない。
            /// </value>
            private bool selectd;

            /// <summary>
            /// 日付フィールド。
            /// </summary>
            private DateTime date;

            /// <summary>
            /// Setting true paints the selected colours. Setting false goes back to the colours of
            /// the current mouse state, with grey text for an idle other-month day, the same rule
            /// SetCurrentColor uses.
            /// </summary>
            public bool Selected
            {
                get { return selectd; }
                set
                {
                    selectd = value;
                    this.BackColor = !value ? (this.BackColor = BackColors[state]) : SELECTED_BACK_COLOR;
                    this.ForeColor = !value ? (this.ForeColor = (!curMonth && (state == MOUSE_NONE || state == MOUSE_LEAVE)) ? Color.LightGray : ForeColors[state]) : SELECTED_FORE_COLOR;
                }
            }

            /// <summary>
            /// 日付格納アクセサ。
            /// </summary>
            public DateTime Date
            {
                get { return date; }
                set
                {
                    // Only the day number is shown. Callers that need other text, such as
                    // TodayLabel, must set Text after Date or it is overwritten.
                    date = value;
                    int day = date.Day;
                    if (day == 0)
                    {
                        this.Text = string.Empty;
                    }
                    else if (day < 10)
                    {
                        // Days 1–9 are left-padded to two characters, e.g. 5 becomes " 5", so
                        // every cell's text has the same width.
                        this.Text = day.ToString().PadLeft(2);
                    }
                    else
                    {
                        this.Text = day.ToString();
                    }
                }
            }

            /// <summary>
            /// 曜日欄かどうかを表す。曜日欄ならば、操作無効になる。
            /// </summary>
            /// <value>
            /// <c>true</c>は、曜日欄。
            /// <c>false</c>は、一般の日付欄。
            /// </value>
            public bool WeekLabel
            {
                get;
                set;
            }

            /// <summary>
            /// Labels are sized by their owner rather than by their text, are not tab stops, and
            /// center their text. The transparent background lets the panel show through in idle
            /// states.
            /// </summary>
            public DayLabel
            (
            ) : base()
            {
                this.AutoSize = false;
                this.BackColor = Color.Transparent;
                this.TabIndex = 0;
                TabStop = false;
                TextAlign = ContentAlignment.MiddleCenter;
            }

            protected override void OnMouseDown(MouseEventArgs e)
            {
                base.OnMouseDown(e);
                // Weekday header labels keep no mouse state, so they never show hover or pressed
                // colours.
                if (WeekLabel) return;
                state = MOUSE_DOWN;
                SetCurrentColor();
            }

            protected override void OnMouseEnter(EventArgs e)
            {
                base.OnMouseEnter(e);
                if (WeekLabel) return;
                state = MOUSE_ENTER;
                SetCurrentColor();
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                if (WeekLabel) return;
                state = MOUSE_LEAVE;
                SetCurrentColor();
            }

            protected override void OnMouseUp(MouseEventArgs e)
            {
                base.OnMouseUp(e);
                if (WeekLabel) return;
                // MOUSE_UP has the same value as MOUSE_NONE, so releasing the button shows the
                // idle colours even while the pointer is still over the label.
                state = MOUSE_UP;
                SetCurrentColor();
            }

            /// <summary>
            /// After the normal label painting, a label marked as today gets a rounded RoyalBlue
            /// outline. The outline is drawn dashed when the label is selected.
            /// </summary>
            protected override void OnPaint(PaintEventArgs e)
            {
                base.OnPaint(e);
                if (!Today) return;
                int x = 0;
                int y = 0;
                // The right and bottom edges are one pixel in so that the one-pixel pen stays
                // inside the client area.
                int w = this.Width - 1;
                int h = this.Height - 1;
                using (Pen p = new Pen(TODAY_LINE_COLOR)) {
                    if (selectd) {
                        p.DashStyle = DashStyle.Dash;
                    }
                    using (GraphicsPath rp = GenerateGraphicsPath(x, y, w, h, radius))
                    {
                        e.Graphics.DrawPath(p, rp);
                    }
                }
            }

            private GraphicsPath GenerateGraphicsPath(int x, int y, int w, int h, int radius)
            {
                // AddArc takes the size of the ellipse's bounding box, so the corner radius is
                // doubled into a diameter: 3 becomes 6.
                radius = radius << 1;
                GraphicsPath gp = new GraphicsPath();
                // The four quarter arcs go clockwise from the top-right corner (starting at 270°),
                // and CloseFigure joins them with straight sides into a rounded rectangle.
                gp.AddArc(x + w - radius, y + 0, radius, radius, 270, 90);
                gp.AddArc(x + w - radius, y + h - radius, radius, radius, 0, 90);
                gp.AddArc(x + 0, y + h - radius, radius, radius, 90, 90);
                gp.AddArc(x + 0, y + 0, radius, radius, 180, 90);
                gp.CloseFigure();
                return gp;
            }

            /// <summary>
            /// Picks colours from the state arrays indexed by state (0–3). A selected label keeps
            /// the selected colours in every state except while pressed, when the pressed colours
            /// show as feedback.
            /// </summary>
            private void SetCurrentColor
            (
            )
            {
                if (!curMonth && (state == MOUSE_NONE || state == MOUSE_LEAVE))
                {
                    this.ForeColor = Color.LightGray;
                }
                else
                {
                    this.ForeColor = ForeColors[state];
                }
                if (state != MOUSE_DOWN && selectd)
                {
                    this.BackColor = SELECTED_BACK_COLOR;
                    this.ForeColor = SELECTED_FORE_COLOR;
                }
                else
                {
                    this.BackColor = BackColors[state];
                }
            }
        }

        /// <summary>[定数] 月タイトルに表わす書式。</summary>
        private const string MONTH_FORMAT = "yyyy年M月";
        /// <summary>[定数] 日付を表わす書式。</summary>
        private const string DATE_FORMAT = "yyyy年M月d日";

        /// <summary>[定数] 曜日タイトル。</summary>
        private string[] WEEKS = new string[]
        {
            "日", "月", "火", "水", "木", "金", "土"
        };

        /// <summary>
        /// 外部から指定されたフォントサイズ。
        /// <p>baseFont 反映済み、反映前の判定を兼ねる。</p>
        /// </summary>
        [Browsable(true), DefaultValue(12)]
        public int FontSize
        {
            // Returns the current font size truncated to whole points. Setting it replaces the
            // base font with a new Meiryo UI font of that size.
            get => (int)this.Font.Size;
            set => SetBaseFont(new Font("Meiryo UI", value
                , FontStyle.Regular, GraphicsUnit.Point, 128
            ));
        }

        /// <summary>
        /// 外部から指定されたフォント。標準のサイズは12pt。
        /// </summary>
        private Font baseFont;
        /// <summary>
        /// Fonts of the previous and next buttons. This control creates and disposes them.
        /// </summary>
        private Font prevFont;
        private Font nextFont;

        /// <summary>
        /// 外部から指定されたフォントを適用する。
        /// </summary>
        /// <param name="f">The font.</param>
        private void SetBaseFont(Font f)
        {
            // The new font is assigned before the old one is disposed, so Font never refers to a
            // disposed font.
            Font o = baseFont;
            baseFont = f;
            this.Font = f;
            o?.Dispose();
        }

        /// <summary>
        /// Frees the fonts this control created, then lets the base class dispose the child
        /// controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                baseFont?.Dispose();
                prevFont?.Dispose();
                nextFont?.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 現在表示されている日付。
        /// </summary>
        private DateTime currentDate;

        /// <summary>
        /// Reads as the date of the selected label, or default(DateTime) when nothing is selected.
        /// Setting it jumps to the month of the value without animation.
        /// </summary>
        [Browsable(false), DefaultValue(typeof(DateTime))]
        public DateTime SelectDate
        {
            get
            {
                return (SelectDayLabel == null) ? default(DateTime) : SelectDayLabel.Date;
            }
            set
            {
                // A value with zero ticks, the DateTime default, is ignored.
                if (value.Ticks > 0)
                {
                    currentDate = value.Date;
                    // Refills the visible grid directly for the new month with no selection. The
                    // slide in MoveMonth is not used here.
                    setDayLabelPreferredDate(curIndex, currentDate, false);
                    if (SelectDayLabel != null && SelectDayLabel.Selected)
                    {
                        SelectDayLabel.Selected = false;
                    }
                    // The label is looked up by day number in the refilled month. It is null when
                    // no cell of that month has the day, and then nothing stays selected.
                    SelectDayLabel = getCurrentDayLabel(value.Day);
                    if (SelectDayLabel != null)
                    {
                        SelectDayLabel.Selected = true;
                    }
                    Title.Text = currentDate.Date.ToString(MONTH_FORMAT);
                }
            }
        }

        /// <summary>
        /// The height of the month title. The body panels get their height from it in OnLoad:
        /// control height minus twice this value minus 1.
        /// </summary>
        [Browsable(true), DefaultValue(26)]
        public int TilteHeight
        {
            get => Title.Height;
            set
            {
                Title.Height = value;
                this.Invalidate();
            }
        }

        /// <summary>
        /// タイトル(画像a月)。
        /// ※ウィンドウの大きさに合わせる場合「横サイズ一杯」「左右固定」
        /// </summary>
        private Label Title = new Label();

        /// <summary>
        /// [2][7][7] => [2]カレンダー切替用画面, [7]つの週, [7]日分。
        /// 曜日の場合は[0][x]。
        /// </summary>
        private DayLabel[,,] Days = new DayLabel[2, 7, 7];

        /// <summary>
        /// 前画面への移動ボタン。（画像≪， ≫）
        /// ※マスタ表示、絶対右。文字表示、相対移動で安心、右ずらし。
        /// </summary>
        private DayLabel PrevButton = new DayLabel();
        private DayLabel NextButton = new DayLabel();

        /// <summary>
        /// 今日を示す区画（実際選択後は、現在はずし）
        /// </summary>
        private DayLabel TodayLabel = new DayLabel();

        /// <summary>
        /// Index (0 or 1) of the body panel being shown.
        /// </summary>
        private int curIndex = 0;
        /// <summary>
        /// The one label drawn as selected, or null when none is. It always refers to a label in
        /// the grid being shown, or to the first day of the grid being slid in.
        /// </summary>
        private DayLabel SelectDayLabel = null;
        /// <summary>
        /// True from the start of a month change until its animation ends. The click handlers
        /// return early while it is set.
        /// </summary>
        private volatile bool moving = false;

        /// <summary>
        /// [2] カレンダー切替用画面
        /// </summary>
        private Panel[] BodyPanel = new Panel[2];

        /// <summary>
        /// Builds both grids, the title, the buttons and the today link with a 320×240 starting
        /// layout. Both grids start at the current date, and OnLoad replaces the layout with one
        /// sized to the control.
        /// </summary>
        public UsrCalendar ()
        {
            currentDate = DateTime.Now.Date;

            // ガワだけ決める。
            BodyPanel[0] = new Panel();
            BodyPanel[1] = new Panel();

            // ロジックを含めた画面構築開始。
            this.SuspendLayout();

            // 日付部分ラベル。
            for (int bp = 0; bp < 2; bp++)
            {
                // 線。
                Panel line = new Panel();
                line.Anchor = AnchorStyles.Left | AnchorStyles.Right;
                line.BackColor = Color.FromArgb(64, 64, 64); // 暗い灰色。
                line.Location = new Point(0, 0);
                line.Size = new Size(1, 1);
                // The separator line is added first, so it is always Controls[0] of its panel.
                // setDayLabelPreferredSize relies on that index.
                BodyPanel[bp].Controls.Add(line);
                // 日付ラベル。
                for (int w = 0; w < 7; w++)
                {
                    for (int d = 0; d < 7; d++)
                    {
                        DayLabel lbl = new DayLabel();
                        // Row 0 holds the weekday names from Sunday to Saturday. Rows 1–6 are
                        // clickable date cells.
                        if (w == 0)
                        {
                            lbl.Text = WEEKS[d];
                            lbl.WeekLabel = true;
                        }
                        else
                        {
                            lbl.Date = currentDate;
                            lbl.Click += new EventHandler(DayLabel_Click);
                        }
                        // These are only starting positions in a 40×30 grid.
                        // setDayLabelPreferredSize replaces them with sizes computed from the
                        // panel.
                        lbl.Location = new Point(d * 40 + 5, 30 * w + 5);
                        lbl.Size = new Size(40, 30);
                        Days[bp, w, d] = lbl;
                        BodyPanel[bp].Controls.Add(lbl);
                    }
                }
            }

            // メインコントロールの初期化、サイズ調整
            this.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left
                | AnchorStyles.Right;
            this.AutoScaleMode = AutoScaleMode.Dpi;
            // Sets the starting 12pt base font. The button fonts below are derived from FontSize,
            // so this call must come first.
            SetBaseFont(new Font("Meiryo UI", 12f, FontStyle.Regular, GraphicsUnit.Point, 128));
            this.MinimumSize = new Size(240, 200);

            int w1 = 320;
            int h1 = 240;
            int TitleH = 26;
            int TitleW = 240;
            this.Size = new Size(w1, h1);

            // タイトル月。
            Title.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            Title.AutoSize = false;
            // Centers the title: (320 − 240) >> 1 = 40.
            Title.Location = new Point((w1 - TitleW) >> 1, 0);
            Title.Size = new Size(TitleW, TitleH);
            Title.Text = currentDate.ToString(MONTH_FORMAT);
            Title.TextAlign = ContentAlignment.MiddleCenter;

            // 今日の日付ボタン。
            TodayLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            TodayLabel.AutoSize = true; // false にしたいけど、TextRenderer.MesureText は拡張メソッドではないか。
            // Date is set before Text because setting Date replaces Text with the day number.
            // Clicks and today marking use this date, which is fixed when the control is created.
            TodayLabel.Date = currentDate;
            TodayLabel.Text = "□ 今日：" + currentDate.ToString(DATE_FORMAT);
            // Places the link near the bottom: 240 − 26 + 2 = 216.
            TodayLabel.Location = new Point(32, h1 - TitleH + 2);
            TodayLabel.CurrentMonth = true;
            TodayLabel.Click += new EventHandler(Today_Click);

            // 前月、翌月移動ボタン。
            PrevButton.Anchor = AnchorStyles.Top | AnchorStyles.Left;
            PrevButton.CurrentMonth = true;
            // +2 は，体調を見て調整してる。
            prevFont = new Font("Meiryo UI", FontSize + 2, FontStyle.Regular, GraphicsUnit.Point, 128);
            // FontSize is 12 at this point, so the button font is 14pt.
            PrevButton.Font = prevFont;
            PrevButton.ForeColor = Color.Black;
            PrevButton.Location = new Point(5, 0);
            PrevButton.Size = new Size(TitleH, TitleH);
            PrevButton.Text = "≪";
            PrevButton.Click += new EventHandler(PrevButton_Click);
            NextButton.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            NextButton.CurrentMonth = true;
            // +2 は，体調を見て調整してる。
            nextFont = new Font("Meiryo UI", FontSize + 2, FontStyle.Regular, GraphicsUnit.Point, 128);
            NextButton.Font = nextFont;
            NextButton.ForeColor = Color.Black;
            // Anchored right at 320 − 26 − 5 = 289.
            NextButton.Location = new Point((w1 - TitleH - 5), 0);
            NextButton.Size = new Size(TitleH, TitleH);
            NextButton.Text = "≫";
            NextButton.Click += new EventHandler(NextButton_Click);

            // 日付個別サイズ調整。
            // どうしてもサイズ変更が伝わらずアプリケーションの起動時問題が出る。
            // ロード完了イベントまでに、サイズ調整しておく。
            BodyPanel[0].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left
                | AnchorStyles.Right;
            BodyPanel[0].Location = new Point(0, TitleH);
            // Leaves room for the title and the today link: 240 − 26 − 26 − 1 = 187.
            BodyPanel[0].Size = new Size(w1, h1 - TitleH - TitleH - 1);
            BodyPanel[0].SizeChanged += (s, e) =>
            {
                setDayLabelPreferredSize((Control)s);
            };
            BodyPanel[1].Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left
                | AnchorStyles.Right;
            BodyPanel[1].Location = new Point(0, TitleH);
            // OnLoad later gives both panels the same size. Each panel resize runs
            // setDayLabelPreferredSize through these handlers.
            BodyPanel[1].Size = new Size(w1 - TitleW, h1 - TitleH - 1);
            BodyPanel[1].SizeChanged += (s, e) =>
            {
                setDayLabelPreferredSize((Control)s);
            };
            // The second grid stays hidden until MoveMonth slides it in.
            BodyPanel[1].Visible = false;
            this.Controls.Add(Title);
            this.Controls.Add(NextButton);
            this.Controls.Add(PrevButton);
            this.Controls.Add(TodayLabel);
            this.Controls.Add(BodyPanel[0]);
            this.Controls.Add(BodyPanel[1]);
            // Lays out the cells and fills the dates before the first show.
            setDayLabelPreferredSize(BodyPanel[0]);

            // ロジックを含めた画面構築終了。
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Once the real size is known, both panels are resized and the grids laid out again. For
        /// example, a 320×240 control with a 26px title gets 320×187 panels.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            int ow = this.Width;
            int oh = this.Height;
            int h = Title.Height;
            BodyPanel[0].Size = new Size(ow, oh - h - h - 1);
            BodyPanel[1].Size = new Size(ow, oh - h - h - 1);
            setDayLabelPreferredSize(BodyPanel[0]);

            // 起動時、first day にチェック表示を付けておく。
            if (SelectDayLabel != null)
            {
                // Refilling the grids clears every Selected flag, so any selection set before
                // loading is drawn again.
                SelectDayLabel.Selected = true;
            }
        }

        /// <summary>
        /// A resize reaches setDayLabelPreferredSize through the anchored panels, which clears
        /// selections. The current selection is painted again here.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            base.OnSizeChanged(e);
            if (SelectDayLabel != null)
            {
                SelectDayLabel.Selected = true;
            }
        }

        /// <summary>
        /// Moves back one month. The title is set at once and set again when the animation ends.
        /// </summary>
        private void PrevButton_Click(object sender, EventArgs e)
        {
            if (moving) return;
            moving = true;
            DateTime nxt = currentDate.AddMonths(-1);
            MoveMonth(nxt);
            Title.Text = nxt.ToString(MONTH_FORMAT);
        }

        private void NextButton_Click(object sender, EventArgs e)
        {
            if (moving) return;
            moving = true;
            DateTime nxt = currentDate.AddMonths(+1);
            MoveMonth(nxt);
            Title.Text = nxt.ToString(MONTH_FORMAT);
        }

        /// <summary>
        /// Returns to the month of TodayLabel.Date and selects today's label. When that month is
        /// already shown, MoveMonth runs the callback right away.
        /// </summary>
        private void Today_Click(object sender, EventArgs e)
        {
            if (moving) return;
            moving = true;
            MoveMonth(TodayLabel.Date, () =>
            {
                DayLabel sdl = getCurrentDayLabel(TodayLabel.Date.Day);
                if (sdl != null)
                {
                    if (SelectDayLabel != null)
                    {
                        SelectDayLabel.Selected = false;
                    }
                    SelectDayLabel = sdl;
                    SelectDayLabel.Selected = true;
                }
            });
            Title.Text = TodayLabel.Date.ToString(MONTH_FORMAT);
        }

        /// <summary>
        /// 自 月から 至 月に移行する。
        /// </summary>
        /// <param name="nextDate">The next date.</param>
        /// <param name="callback">The callback.</param>
        private void MoveMonth(DateTime nextDate, Action callback = null)
        {
            // When the target is in the shown month there is nothing to slide. The flag is cleared
            // and the callback runs at once, with any exception it throws ignored.
            if (currentDate.Year == nextDate.Year && currentDate.Month == nextDate.Month)
            {
                moving = false;
                if (callback != null) {
                    try {
                        callback();
                    } catch (Exception) { }
                }
                return;
            }
            // Addition binds tighter than &, so this is (curIndex + 1) & 1, which toggles 0 and 1.
            int nextIndex = curIndex + 1 & 1;
            Panel np = BodyPanel[nextIndex];
            Panel cp = BodyPanel[curIndex];
            // When a day is selected, day 1 of the target month becomes selected in the new grid.
            DayLabel firstday = setDayLabelPreferredDate(
                nextIndex,
                nextDate, SelectDayLabel != null
            );
            Point nl = np.Location;
            // Distance and per-tick step, rounded up. For a 320px panel: dWidth = 322 and xStep =
            // (322 + 4) / 5 = 65.
            int dWidth = cp.Width + 2;
            int n = 5;
            int xStep = (dWidth + n - 1) / n; // 切り上げ計算。
            // Going forward, the new grid starts on the right and both panels move left. Going
            // back, it starts on the left and both move right.
            if (nextDate > currentDate)
            {
                dWidth = -dWidth;
                xStep = -xStep;
            }
            nl.X = cp.Location.X - dWidth;
            nl.Y = cp.Location.Y;
            np.Location = nl;
            np.Visible = true;
            int orgCX = cp.Location.X;
            int orgNX = np.Location.X;
            // A forms timer raises Tick on the UI thread, so the handler may move controls and
            // change fields directly.
            Timer t = new Timer();
            // Each tick is (200 + 4) / 5 = 40 ms, so the five ticks take about 200 ms.
            t.Interval = (200 + n - 1) / n; // 200ms /n 切り上げ計算。
            int cnt = 0;
            t.Tick += (s, e) =>
            {
                Point nlt = np.Location;
                Point clt = cp.Location;
                cnt++;
                // Ticks 1–4 move both panels by xStep. Tick 5 snaps them into place and finishes
                // the switch.
                if (cnt >= n)
                {
                    // The new panel takes the old panel's position, and the old panel goes to the
                    // new panel's starting position off to the side and is hidden.
                    nlt.X = orgCX;
                    clt.X = orgNX;
                    t.Stop();
                    t.Dispose();
                    moving = false;
                    cp.Visible = false;
                    curIndex = nextIndex;
                    currentDate = nextDate;
                    // The selection moves to day 1 of the new grid only when something was
                    // selected before. The callback may then replace it.
                    if (SelectDayLabel != null)
                    {
                        SelectDayLabel = firstday;
                    }
                    Title.Text = currentDate.ToString(MONTH_FORMAT);
                    if (callback != null)
                    {
                        try {
                            callback();
                        } catch (Exception) {
                        }
                    }
                }
                else
                {
                    // Both panels move together, so the gap between them stays the same during the
                    // slide.
                    nlt.Offset(xStep, 0);
                    clt.Offset(xStep, 0);
                }
                cp.Location = clt;
                np.Location = nlt;
            };
            t.Start();
        }

        /// <summary>
        /// 指定された日付ボタン（今月、他月）を押下した場合の振舞い。
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void DayLabel_Click(object sender, EventArgs e)
        {
            // Only date cells (rows 1–6) are wired to this handler.
            DayLabel dl = (DayLabel)sender;
            // A day of the shown month only moves the selection. Clicking the already selected
            // label changes nothing.
            if (dl.CurrentMonth)
            {
                if (SelectDayLabel == null)
                {
                    SelectDayLabel = dl;
                    SelectDayLabel.Selected = true;
                }
                else
                {
                    if (!ReferenceEquals(SelectDayLabel, dl))
                    {
                        SelectDayLabel.Selected = false;
                        SelectDayLabel = dl;
                        SelectDayLabel.Selected = true;
                    }
                }
            }
            else
            {
                // 指定された月への移動開始中は、何もしない。
                if (moving) return;
                // A grey day of the previous or next month slides to that month. After the switch
                // the callback selects the clicked day in the new grid.
                moving = true;
                MoveMonth(dl.Date, () =>
                {
                    DayLabel sdl = getCurrentDayLabel(dl.Date.Day);
                    if (sdl != null) {
                        if (SelectDayLabel != null)
                        {
                            SelectDayLabel.Selected = false;
                        }
                        SelectDayLabel = sdl;
                        SelectDayLabel.Selected = true;
                    }
                });
                Title.Text = dl.Date.ToString(MONTH_FORMAT);
            }
        }

        /// <summary>
        /// 表示カレンダーから指定された日付ラベルを抽出する。
        /// </summary>
        /// <param name="day">The day.</param>
        /// <returns></returns>
        private DayLabel getCurrentDayLabel(int day)
        {
            // Searches rows 1–6 of the visible grid for the cell whose month and day match.
            // Leading and trailing days from the neighbouring months are skipped by the month
            // check. The 42-day grid cannot hold the same month of another year. Returns null when
            // the month has no such day, e.g. 31 in a 30-day month.
            int month = currentDate.Month;
            for (int w = 1; w < 7; w++)
            {
                for (int d = 0; d < 7; d++)
                {
                    DayLabel dl = Days[curIndex, w, d];
                    if (dl.Date.Month == month && dl.Date.Day == day)
                    {
                        return dl;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Divides the parent's inner area into 7 columns and 7 rows with 3px gaps and an extra
        /// 10px under the weekday row. Both grids get the same size. For a 320×187 panel without
        /// padding: width = (320 − 18) / 7 = 43 and height = (187 − 18 − 10) / 7 = 22.
        /// </summary>
        private void setDayLabelPreferredSize( Control parent )
        {
            int w0 = parent.Width;
            int h0 = parent.Height;
            int pt = parent.Padding.Top;
            int pl = parent.Padding.Left;
            int pr = parent.Padding.Right;
            int pb = parent.Padding.Bottom;
            // 隙間(左右) 6 = 3 + 3。
            int hp = 3;
            // 隙間(上下) 6 = 3 + 3。
            int vp = 3;
            // ラベル数。
            int mx = 7;
            // 演出のための間隔。Styleヘッダ、水平線、日付間隔。
            int hStyle = 10;
            // 幅 = (外枠 - (区分間 x (項目数 - 1)) / 項目数
            int lw = (w0 - pl - pr - hp * (mx - 1)) / mx;
            // 高さ = (枠幅 - (区分間 x (項目数 - 1) - Style) / 項目数。
            int lh = (h0 - pt - pb - vp * (mx - 1) - hStyle) / mx;
            parent.SuspendLayout();
            // Both panels are laid out with the parent's measurements, so the hidden grid is ready
            // to slide in.
            for ( int bp = 0; bp < 2; bp++ )
            {
                int top = pt;
                for ( int y = 0 ; y < mx; y++ )
                {
                    int lft = pl;
                    for (int x = 0 ; x < mx; x++ )
                    {
                        Days[ bp, y, x ].Size = new Size( lw, lh );
                        Days[ bp, y, x ].Location = new Point( lft, top );
                        // 横座標 = 横座標 + 横幅 + 区分間
                        lft += hp;
                        lft += lw;
                    }
                    // 縦座標 = 縦座標 + 縦幅 + 区分間
                    top += vp;
                    top += lh;
                    // Styleヘッダと水平線。
                    if (y == 0)
                    {
                        // Spans the separator across the panel just below the weekday row, inset
                        // by the 3px gap on each side.
                        BodyPanel[bp].Controls[0].Size = new Size( w0 - hp - hp, 2 );
                        BodyPanel[bp].Controls[0].Location = new Point( hp, top + 3 );
                        // 演出。
                        top += hStyle;
                    }
                }
            }
            // Refills the visible grid with the shown month and the hidden one with the next
            // month. This clears all selections, which callers repaint afterwards.
            setDayLabelPreferredDate(curIndex, currentDate, false);
            setDayLabelPreferredDate(1 & curIndex + 1, currentDate.AddMonths(1), false);
            parent.ResumeLayout( true );
        }

        /// <summary>
        /// 対象月の日付をカレンダーに登録する。
        /// </summary>
        /// <param name="curIndex">The current index.</param>
        /// <param name="date">The date.</param>
        /// <param name="selectFirstday">if set to <c>true</c> [select firstday].</param>
        /// <returns></returns>
        private DayLabel setDayLabelPreferredDate(int curIndex, DateTime date, bool selectFirstday)
        {
            // Fills the 42 date cells of the grid given by curIndex, which shadows the field. The
            // grid starts on the Sunday on or before the 1st. Example: a month starting on
            // Wednesday (DayOfWeek 3) begins three days earlier, and cells 0–2 of row 1 belong to
            // the previous month. Returns the cell of the 1st, which is selected only when
            // selectFirstday is true.
            DateTime firstday = new DateTime(date.Year, date.Month, 1);
            int month = firstday.Month;
            int wDays = (int)firstday.DayOfWeek;
            firstday = firstday.AddDays(-wDays);
            DayLabel f1 = null;
            int todMonth = TodayLabel.Date.Month;
            int todDate = TodayLabel.Date.Day;
            for (int w = 1; w < 7; w++)
            {
                for (int d = 0; d < 7; d++)
                {
                    DayLabel lbl = Days[curIndex, w, d];
                    lbl.Date = firstday;
                    // Marks cells outside the month, which gives them grey text and makes clicks
                    // on them change the month.
                    lbl.CurrentMonth = firstday.Month == month;
                    // A cell is marked as today only when year, month and day all equal
                    // TodayLabel.Date.
                    lbl.Today =
                        firstday.Year == TodayLabel.Date.Year && firstday.Month == todMonth && firstday.Day == todDate;
                    bool sc = false;
                    // The first cell showing day 1 is always in row 1, because the grid starts at
                    // most six days before the 1st. The day 1 of the following month later in the
                    // grid is not taken because f1 is already set.
                    if (f1 == null)
                    {
                        if (firstday.Day == 1) // date.Day == 1 なら，currentMonth == true.
                        {
                            f1 = lbl;
                            if (selectFirstday) sc = true;
                        }
                    }
                    // Every cell is written, so any earlier selection in this grid is cleared.
                    lbl.Selected = sc;
                    FontStyle fs;
                    if (firstday.DayOfWeek == DayOfWeek.Sunday || firstday.DayOfWeek == DayOfWeek.Saturday)
                    {
                        fs = FontStyle.Bold;
                    }
                    else
                    {
                        fs = FontStyle.Regular;
                    }
                    // Saturdays and Sundays are bold. A new font is created only when the style
                    // has to change.
                    if (lbl.Font.Style != fs)
                    {
                        lbl.Font = new Font(lbl.Font, fs);
                    }
                    firstday = firstday.AddDays(1);
                }
            }
            return f1;
        }
    }
}
