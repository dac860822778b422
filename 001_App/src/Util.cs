/*
 * A shared static helper library used across the app, plus a few small types. Util covers input
 * checks, Shift_JIS byte counting and splitting, and object-to-number conversion: null, DBNull and
 * blank give 0, while unparsable text gives -1 plus a warning log. It also holds date-string
 * formatting, file and folder housekeeping, common dialogs, screen placement and picture drawing
 * for FrmInheritBase forms, process termination, the NW7 check digit, CSV escaping,
 * DataRow-to-model mapping through ColumnAttribute, and JSON and HTTP helpers. BindParams
 * normalizes each value with Util's converters before storing a BindParameter, and GetString
 * renders the list as text. NoticeDv supplies the level codes that these methods pass to
 * Logger.Output.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using System.Net;
using System.Net.Sockets;
using System.Net.Http;
using System.Threading.Tasks;

using System.Data;
using System.Reflection;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json;
using System.Runtime;
using Microsoft.VisualBasic;

using log4net;
using log4net.Appender;
using log4net.Config;
using log4net.Core;

namespace App
{
    /// <summary>
    /// Utilクラス
    /// </summary>
    public static class Util
    {
        #region 変数

        /// <summary>
        /// The position of each symbol is its NW7 value, so "0"–"9" are 0–9, "-" is 10 and "D" is
        /// 19. GetCodeNW7 searches this table, and Set_NW7_CheckDigit indexes into it with a value
        /// from 0 to 15.
        /// </summary>
        private static readonly string[] stCodeNW7 = { "0", "1", "2", "3", "4", "5", "6", "7", "8", "9", "-", "$", ":", "/", ".", "+", "A", "B", "C", "D" };

        #endregion


        #region 相関チェック

        /// <summary>
        /// 数値チェック
        /// </summary>
        public static bool IsNumeric(object obj)
        {
            // Only one or more ASCII digits pass, so "", "-1" and "1.5" all return false. A null
            // obj throws NullReferenceException from ToString.
            if (!Regex.IsMatch(obj.ToString(), "^[0-9]+$"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// 半角英数チェック
        /// </summary>
        public static bool IsVarchar(string str)
        {
            // Accepts only a non-empty run of ASCII letters and digits. Spaces, symbols and
            // full-width characters fail, and null makes Regex.IsMatch throw
            // ArgumentNullException.
            if (!Regex.IsMatch(str, "^[a-zA-Z0-9]+$"))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        #endregion


        #region テキスト

        /// <summary>
        /// 文字列のバイト数を測定する
        /// </summary>
        public static int LenB(string str)
        {
            // Counts the bytes in the Shift_JIS encoding, so a half-width ASCII character counts 1
            // and a full-width kana or kanji counts 2. For example, "aあ" gives 3. SplitB depends
            // on these counts.
            var enc = Encoding.GetEncoding("Shift_JIS");
            var bytes = enc.GetBytes(str);
            return bytes.Length;
        }

        #endregion


        #region 型変換

        /// <summary>
        /// object → 文字列
        /// </summary>
        public static string GetStr(object obj)
        {
            // DBNull is not special-cased here, but DBNull.ToString yields an empty string, so it
            // also ends up as "".
            if (obj == null)
            {
                return string.Empty;
            }
            else
            {
                return obj.ToString();
            }
        }

        /// <summary>
        /// object → int
        /// </summary>
        public static int GetInt(object obj)
        {
            // Null, DBNull and blank all map to 0, and a value that cannot be parsed maps to -1. A
            // real -1 therefore cannot be told apart from bad input except through the warning
            // log. For example, "12" gives 12, "  " gives 0, and both "1.5" and "2147483648" give
            // -1.
            if (obj == null || obj == DBNull.Value) return 0;

            string val = obj.ToString();
            if (string.IsNullOrWhiteSpace(val)) return 0;

            int ret;
            // TryParse uses the current culture and accepts only whole numbers inside the int
            // range. Anything else falls through to the warning branch.
            if (int.TryParse(val, out ret))
            {
                return ret;
            }
            else
            {
                Logger.Output(NoticeDv.Warning, $"GetInt：解釈不能な値のため-1を返却しました。値=\"{val}\"");
                return -1;
            }
        }

        /// <summary>
        /// object → Long
        /// </summary>
        public static long GetLng(object obj)
        {
            // Same rules as GetInt but over the long range, so values beyond the int range still
            // parse.
            if (obj == null || obj == DBNull.Value) return 0;
            string val = obj.ToString();
            if (string.IsNullOrWhiteSpace(val)) return 0;

            long ret;
            if (long.TryParse(val, out ret))
            {
                return ret;
            }
            else
            {
                Logger.Output(NoticeDv.Warning, $"GetLng：解釈不能な値のため-1を返却しました。値=\"{val}\"");
                return -1;
            }
        }

        /// <summary>
        /// object → 浮動小数点
        /// </summary>
        public static double GetDouble(object obj)
        {
            // Same null and blank rules as GetInt. Parsing follows the current culture's decimal
            // and group separators, and failures return -1 with a warning.
            if (obj == null || obj == DBNull.Value) return 0;
            string val = obj.ToString();
            if (string.IsNullOrWhiteSpace(val)) return 0;

            double retVal;
            if (double.TryParse(val, out retVal))
            {
                return retVal;
            }
            else
            {
                Logger.Output(NoticeDv.Warning, $"GetDouble：解釈不能な値のため-1を返却しました。値=\"{val}\"");
                return -1;
            }
        }

        /// <summary>
        /// object → 10進数
        /// </summary>
        public static decimal GetDecimal(object obj)
        {
            // Same rules as GetDouble, but the result is decimal, so a value such as "0.1" is held
            // exactly.
            if (obj == null || obj == DBNull.Value) return 0;
            string val = obj.ToString();
            if (string.IsNullOrWhiteSpace(val)) return 0;

            decimal ret;
            if (decimal.TryParse(val, out ret))
            {
                return ret;
            }
            else
            {
                Logger.Output(NoticeDv.Warning, $"GetDecimal：解釈不能な値のため-1を返却しました。値=\"{val}\"");
                return -1;
            }
        }

        /// <summary>
        /// object → yyyy/MM/dd HH:mm:ss
        /// </summary>
        public static DateTime? GetDateTime(object obj)
        {
            // Only null and DBNull give null. Any other value goes through DateTime.Parse, which
            // throws FormatException on empty or unparsable text instead of logging like the
            // numeric converters.
            if (obj == null || obj == DBNull.Value) return null;

            return DateTime.Parse(obj.ToString());
        }

        #endregion


        #region 日付変換

        /// <summary>
        /// 小数点あり判定
        /// </summary>
        public static bool IsDecimal(object dValue)
        {
            // Goes through GetDouble, so null, blank and unparsable input become 0 or -1 and give
            // false. For example, "2.5" gives 2.5 − 2 = 0.5, which is true, and "-2.5" gives −2.5
            // − (−3) = 0.5, also true.
            var d = GetDouble(dValue);
            if (d - Math.Floor(d) != 0)
            {
                return true;
            }
            else
                return false;
        }


        /// <summary>
        /// 日付フォーマットに変換
        ///   戻り値：日付フォーマット[string]
        /// </summary>
        public static string GetDateFormat(object obj, DateDelimiter delimiter = DateDelimiter.Slash)
        {
            // Input shorter than eight characters after trimming is returned as is. Otherwise the
            // first eight characters are read as four year, two month and two day characters, with
            // no digit or range check, and anything after the eighth is dropped. For example,
            // "12345678" with Hyphen gives "1234-56-78". A null obj throws NullReferenceException.
            string dateStr = obj.ToString();
            if (dateStr.Trim().Length < 8)
            {
                return dateStr;
            }

            string year = dateStr.Substring(0, 4);
            string month = dateStr.Substring(4, 2);
            string day = dateStr.Substring(6, 2);

            // Only these four delimiter values change dateStr. Any other value returns the
            // original input string unchanged.
            switch (delimiter)
            {
                case DateDelimiter.Japanese:
                    dateStr = $"{year}年{month}月{day}日";
                    break;
                case DateDelimiter.Hyphen:
                    dateStr = $"{year}-{month}-{day}";
                    break;
                case DateDelimiter.Slash:
                    dateStr = $"{year}/{month}/{day}";
                    break;
                case DateDelimiter.Dot:
                    dateStr = $"{year}.{month}.{day}";
                    break;
            }

            return dateStr;
        }

        /// <summary>
        /// 文字列を区切りを付けた日付フォーマットに変換
        ///   戻り値：日付フォーマット[string]
        /// </summary>
        public static string StrToDateFormat(object obj)
        {
            // The input is trimmed first, and a six-character value is treated as a two-digit year
            // by prefixing "20". For example, "123456" becomes "20123456", then "2012/34/56". Any
            // length other than 6 or 8 returns the trimmed text unchanged.
            string dateStr = obj.ToString();
            string tmpDate = dateStr.Trim();
            string retDateStr = tmpDate;

            if (tmpDate.Length == 6) tmpDate = "20" + tmpDate;

            if (tmpDate.Length == 8)
            {
                string year = tmpDate.Substring(0, 4);
                string month = tmpDate.Substring(4, 2);
                string day = tmpDate.Substring(6, 2);

                retDateStr = $"{year}/{month}/{day}";
            }

            return retDateStr;
        }

        #endregion


        #region IPアドレス

        /// <summary>
        /// IPアドレスチェック
        /// </summary>
        public static bool IsIPAddress(string val)
        {
            // The pattern only requires four dot-separated digit groups, and its trailing [0-9]+
            // lets groups of any length through. The numeric test below enforces the 0–255 range,
            // so a group of 300 passes the pattern but fails at ip <= 0xff.
            if (Regex.IsMatch(val, @"^[0-2]?[0-9]?[0-9]+\.[0-2]?[0-9]?[0-9]+\.[0-2]?[0-9]?[0-9]+\.[0-2]?[0-9]?[0-9]+$"))
            {
                string[] ipAddr = val.Split(".".ToCharArray());

                if (ipAddr.Length.Equals(4) && int.TryParse(ipAddr[0], out int ip0) && ip0 <= 0xff && int.TryParse(ipAddr[1], out int ip1) && ip1 <= 0xff && int.TryParse(ipAddr[2], out int ip2) && ip2 <= 0xff && int.TryParse(ipAddr[3], out int ip3) && ip3 <= 0xff)
                {
                    return true;
                }
            }

            return false;
        }
        #endregion


        #region ファイル

        /// <summary>
        /// ファイルコピー
        /// </summary>
        public static void CopyFile(string from, string dest)
        {
            // Both paths are normalized first. Without this check, copying a file onto itself
            // would delete the source in DeleteFile(dest) before copying. A missing source is
            // ignored without error.
            if (Path.GetFullPath(from) == Path.GetFullPath(dest)) return;
            if (!File.Exists(from)) return;
            // File.Copy is called without overwrite, so an existing destination is removed first.
            // The target folder is created when absent.
            DeleteFile(dest);
            if (!Directory.Exists(Path.GetDirectoryName(dest))) Directory.CreateDirectory(Path.GetDirectoryName(dest));
            File.Copy(from, dest);
        }

        /// <summary>
        /// ファイル移動
        /// </summary>
        public static void MoveFile(string from, string dest)
        {
            // Same guards and order as CopyFile, but the source is moved and is gone afterwards.
            if (Path.GetFullPath(from) == Path.GetFullPath(dest)) return;
            if (!File.Exists(from)) return;
            DeleteFile(dest);
            if (!Directory.Exists(Path.GetDirectoryName(dest))) Directory.CreateDirectory(Path.GetDirectoryName(dest));
            File.Move(from, dest);
        }

        /// <summary>
        /// ファイル削除
        /// </summary>
        public static void DeleteFile(string dest)
        {
            // A missing file is not an error, so callers can call this unconditionally.
            if (File.Exists(dest))
            {
                File.Delete(dest);
            }
        }

        /// <summary>
        /// 保存期限切れファイル削除
        /// </summary>
        /// <param name="dir">フォルダパス</param>
        /// <param name="saveDt">保存期限</param>
        public static void DeleteExpireFile(string dir, DateTime saveDt)
        {
            // Recurses through the folder tree and deletes each file whose last write time is
            // before saveDt. A subfolder is removed once no file remains anywhere below it and the
            // subfolder itself was created before saveDt. The dir passed in is never removed
            // itself, and a missing dir returns at once.
            if (!Directory.Exists(dir)) return;

            // 保存期限超過のファイル削除
            foreach (string fname in Directory.GetFiles(dir, "*"))
            {
                if (File.GetLastWriteTime(fname) < saveDt)
                {
                    File.Delete(fname);
                    Logger.Output(NoticeDv.Success, $"保存期限切れファイル削除 [{Path.GetFileName(fname)}]");
                }
            }

            // サブフォルダ
            foreach (var dName in Directory.GetDirectories(dir, "*"))
            {
                // ファイル削除
                DeleteExpireFile(dName, saveDt);

                // 空フォルダ削除
                int cnt = Directory.GetFiles(dName, "*", System.IO.SearchOption.AllDirectories).Length;
                // Counts files in all nested levels after the recursive pass, so a folder that
                // still holds only newer files deep inside is kept.
                if (cnt == 0)
                {
                    if (Directory.GetCreationTime(dName) < saveDt)
                    {
                        // Empty subfolders still inside (created after saveDt) go with it.
                        Directory.Delete(dName, true);
                        Logger.Output(NoticeDv.Success, $"保存期限切れファイル削除 [{Path.GetFileName(dName)}]");
                    }
                }
            }
        }

        /// <summary>
        /// フォルダ削除
        /// </summary>
        public static void DeleteFolder(string dest, bool recursive)
        {
            // With recursive false, Directory.Delete throws IOException when the folder is not
            // empty. A missing folder is ignored.
            if (Directory.Exists(dest))
            {
                Directory.Delete(dest, recursive);
            }
        }


        /// <summary>
        /// ファイル保存ダイアログ
        /// </summary>
        public static string SaveFile(string filename = "", string filter = "CSVファイル(*.csv)|*.csv|すべてのファイル(*.*)|*.*")
        {
            // Starts on the desktop and returns the chosen full path, or an empty string when the
            // user cancels.
            using (var dlg = new SaveFileDialog())
            {
                dlg.InitialDirectory = Environment.GetFolderPath(Environment.SpecialFolder.DesktopDirectory);
                dlg.FileName = filename;
                dlg.FilterIndex = 0;
                dlg.Filter = filter;
                dlg.Title = "保存先を指定してください。";

                if (dlg.ShowDialog() == DialogResult.Cancel)
                {
                    return string.Empty;
                }

                return dlg.FileName;
            }
        }

        /// <summary>
        /// ファイル開くダイアログ
        /// </summary>
        public static string OpenFile()
        {
            return OpenFile(string.Empty);
        }

        /// <summary>
        /// ファイル開くダイアログ
        /// </summary>
        public static string OpenFile(string initDir)
        {
            // An empty initDir leaves the starting folder to the dialog's own default. Cancel
            // returns an empty string.
            using (var dlg = new OpenFileDialog())
            {
                dlg.InitialDirectory = initDir;
                dlg.FilterIndex = 0;
                dlg.Filter = "すべてのファイル(*.*)|*.*";
                dlg.Title = "ファイルを選択してください。";

                if (dlg.ShowDialog() == DialogResult.Cancel)
                {
                    return string.Empty;
                }

                return dlg.FileName;
            }
        }

        /// <summary>
        /// フォルダ参照ダイアログ
        /// </summary>
        public static string BrowseFolder(string description = "フォルダを選択してください。")
        {
            // Any result other than OK, including Cancel, returns an empty string.
            using (var dlg = new FolderBrowserDialog())
            {
                dlg.Description = description;
                dlg.RootFolder = Environment.SpecialFolder.MyComputer;
                dlg.ShowNewFolderButton = true;

                if (dlg.ShowDialog() == DialogResult.OK)
                {
                    return dlg.SelectedPath;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// プログラム名取得
        /// </summary>
        public static string GetProcessName()
        {
            // ProcessName is the executable name without its extension. The Process object is
            // disposed after the name is read.
            using (System.Diagnostics.Process proc = System.Diagnostics.Process.GetCurrentProcess())
            {
                return proc.ProcessName;
            }
        }

        #endregion


        #region 画面全体

        /// <summary>
        /// メイン画面（高さが最大のスクリーン）取得
        /// </summary>
        public static Screen GetMainScreen()
        {
            // マルチディスプレイ判定
            Screen useScreen = null;

            // Picks the screen with the greatest Bounds.Height. Because the comparison is >=, on a
            // tie the later screen in AllScreens wins, so with heights 1080, 1200 and 1200 the
            // third screen is chosen. This is not necessarily the primary screen.
            foreach (Screen screen in Screen.AllScreens)
            {
                if (useScreen == null)
                {
                    useScreen = screen;
                }
                else
                {
                    if (screen.Bounds.Height >= useScreen.Bounds.Height)
                    {
                        useScreen = screen;
                    }
                }
            }

            return useScreen;
        }

        /// <summary>
        /// 画面中央表示
        /// </summary>
        public static void SetCenterScreen(FrmInheritBase frm)
        {
            // マルチディスプレイ判定
            Screen useScreen = GetMainScreen();

            // Horizontal centring uses the full bounds width, but vertical centring uses the
            // working-area height, which excludes the taskbar. For example, bounds 1920×1080 at
            // (0,0), a working height of 1040 and an 800×600 form give left 560 and top 220. A
            // form larger than the screen gets a negative offset.
            int screenHeight = useScreen.WorkingArea.Height;

            // 画面中央の位置計算
            int screenLeft = useScreen.Bounds.Left + ((useScreen.Bounds.Width - frm.Width) / 2);
            int screenTop = useScreen.Bounds.Top + ((screenHeight - frm.Height) / 2);

            frm.DesktopLocation = new Point(screenLeft, screenTop);
        }


        /// <summary>
        /// pctBar初期化（バー横線表示）
        /// </summary>
        public static void InitBarColor(FrmInheritBase frm)
        {
            // Searches the whole control tree for the first control named "pctBar". If it is
            // found, it must be a PictureBox, or the cast throws InvalidCastException.
            Control[] cs = frm.Controls.Find("pctBar", true);
            if (cs.Length > 0) 
            {
                PictureBox pct = (PictureBox)cs[0];

                Bitmap buff = new Bitmap(pct.Width, pct.Height);
                Graphics g = Graphics.FromImage(buff);

                // The gradient runs top to bottom, from dark grey to LightGray, across the full
                // size of the new bitmap.
                LinearGradientBrush lgb = new LinearGradientBrush(g.VisibleClipBounds, Color.FromArgb(64, 64, 64), Color.LightGray, LinearGradientMode.Vertical);
                g.FillRectangle(lgb, g.VisibleClipBounds);

                lgb.Dispose();
                g.Dispose();

                pct.Image = buff;
            }
        }

        /// <summary>
        /// PictureBoxに角丸矩形を書き込み
        /// </summary>
        /// <param name="obj">PictureBox</param>
        /// <param name="baseColor">角丸矩形色</param>
        /// <param name="fromColor">ボカシの開始色[白の方が明る</param>
        /// <param name="cnt">ボカシの長さ</param>
        /// <param name="bokasi">ボカシの有無(default:true)</param>
        public static void DrawBase(PictureBox obj, Color baseColor, Color fromColor, int cnt = 10, bool bokasi = true)
        {
            // Draws a rounded rectangle into a new bitmap the size of the PictureBox and assigns
            // it to Image. The corners are four Bézier curves of size fCorner joined by straight
            // edges.
            Bitmap buff = new Bitmap(obj.Width, obj.Height);
            
            using (Graphics g = Graphics.FromImage(buff))
            {
                float fX = 0;
                float fY = 0;
                float fWidth = obj.Width;
                float fHeight = obj.Height;
                float fCorner = 8; // 角円ｻｲｽﾞ
                float fKappa = (float)(0.41421356 * fCorner); //角丸近似曲線

                // These just copy the byte channels of fromColor into ints, so the blur loop can
                // add to them and cap at 255.
                int fR = Util.GetInt(fromColor.R);
                int fG = Util.GetInt(fromColor.G);
                int fB = Util.GetInt(fromColor.B);

                // Each pass moves the rectangle in by one pixel on every side and lightens each
                // channel by 10, capped at 255. The final base fill covers the last pass exactly,
                // so with cnt 10 and fromColor (100,100,100) the visible one-pixel rings run from
                // 110 to 190 grey. The outermost pixel stays transparent.
                if (bokasi)
                {
                    //ボカシ
                    for (int i = 0; i < cnt; i++)
                    {
                        fX++;
                        fY++;
                        fWidth--;
                        fWidth--;
                        fHeight--;
                        fHeight--;

                        fR = fR + 10;
                        fG = fG + 10;
                        fB = fB + 10;
                        if (fR > 255) fR = 255;
                        if (fG > 255) fG = 255;
                        if (fB > 255) fB = 255;

                        using (GraphicsPath gp = new GraphicsPath())
                        {
                            // 角丸矩形を描く
                            gp.StartFigure();
                            // Each Bezier draws one corner, and the path joins the end of one
                            // corner to the start of the next with a straight line. CloseFigure
                            // adds the last edge from the bottom-left corner back to the start.
                            gp.AddBezier(fX, fY + fCorner, fX, fY + fCorner - fKappa, fX + fCorner - fKappa, fY, fX + fCorner, fY);
                            gp.AddBezier(fX + fWidth - fCorner, fY, fX + fWidth - fCorner + fKappa, fY, fX + fWidth, fY + fCorner - fKappa, fX + fWidth, fY + fCorner);
                            gp.AddBezier(fX + fWidth, fY + fHeight - fCorner, fX + fWidth, fY + fHeight - fCorner + fKappa, fX + fWidth - fCorner + fKappa, fY + fHeight, fX + fWidth - fCorner, fY + fHeight);
                            gp.AddBezier(fX + fCorner, fY + fHeight, fX + fCorner - fKappa, fY + fHeight, fX, fY + fHeight - fCorner + fKappa, fX, fY + fHeight - fCorner);
                            gp.CloseFigure();
                            using (SolidBrush sb = new SolidBrush(Color.FromArgb(255, fR, fG, fB)))
                            {
                                g.FillPath(sb, gp);
                            }
                        }
                    }
                }

                // When bokasi is false, the rectangle fills the whole bitmap from (0,0). Otherwise
                // it sits cnt pixels inside the blur rings.
                using (GraphicsPath gp = new GraphicsPath())
                {
                    // 角丸矩形を描く
                    gp.StartFigure();
                    gp.AddBezier(fX, fY + fCorner, fX, fY + fCorner - fKappa, fX + fCorner - fKappa, fY, fX + fCorner, fY);
                    gp.AddBezier(fX + fWidth - fCorner, fY, fX + fWidth - fCorner + fKappa, fY, fX + fWidth, fY + fCorner - fKappa, fX + fWidth, fY + fCorner);
                    gp.AddBezier(fX + fWidth, fY + fHeight - fCorner, fX + fWidth, fY + fHeight - fCorner + fKappa, fX + fWidth - fCorner + fKappa, fY + fHeight, fX + fWidth - fCorner, fY + fHeight);
                    gp.AddBezier(fX + fCorner, fY + fHeight, fX + fCorner - fKappa, fY + fHeight, fX, fY + fHeight - fCorner + fKappa, fX, fY + fHeight - fCorner);
                    gp.CloseFigure();

                    using (SolidBrush sb = new SolidBrush(baseColor))
                    {
                        g.FillPath(sb, gp);
                    }
                }
            }

            obj.Image = buff;
        }

        #endregion


        #region プロセス

        /// <summary>
        /// プロセス終了
        /// </summary>
        /// <param name="procNm">プロセス名(.exePart)</param>
        /// <param name="kill">Kill or CloseMainWindow</param>
        public static void Kill(string procNm, bool kill = false)
        {
            // procNm is matched without the ".exe" extension, and every process with that name is
            // handled.
            var procs = System.Diagnostics.Process.GetProcessesByName(procNm);
            foreach (var proc in procs)
            {
                if (kill)
                {
                    proc.Kill();
                    continue;
                }

                // メインウィンドウを閉じる。失敗したらKill
                if (!proc.CloseMainWindow())
                {
                    proc.Kill();
                }
            }
            // Disposal happens in a separate loop, so a process skipped by the continue above is
            // still disposed.
            foreach (var proc in procs)
            {
                proc.Dispose();
            }
        }
       
        #endregion


        #region チェックディジット

        /// <summary>
        /// NW7：チェックディジット付加
        /// </summary>
        public static string Set_NW7_CheckDigit(string data, string stx, string etx)
        {
            // Sums the table values of the start character, the data and the stop character, then
            // returns only the check character, not the full code. For example, stx "A" (16), data
            // "123" (6) and etx "A" (16) give 38. Then 38 % 16 = 6 and 16 − 6 = 10, which returns
            // "-".
            string val = $"{stx}{data}{etx}";
            int code = 0;

            // データ積算
            for (int i = 1; i <= val.Length; i++)
            {
                code = code + GetCodeNW7(Strings.Mid(val, i, 1));
            }

            // A remainder of 0 stays 0, so the result always lies from 0 to 15 and the check
            // character is never A–D.
            int putCode = code % 16;
            if (putCode > 0) putCode = 16 - putCode;

            return stCodeNW7[putCode];
        }
        /// <summary>
        /// Characters not in the table, including lowercase letters, return 0 and so count the same
        /// as "0".
        /// </summary>
        private static int GetCodeNW7(string dataChar)
        {
            for (int i = 0; i <= stCodeNW7.Length - 1; i++)
            {
                if (dataChar == stCodeNW7[i]) return i;
            }

            return 0;
        }
        #endregion


        #region データ整形


        /// <summary>
        /// 文字列を整数に変換
        /// </summary>
        public static int Num(string data)
        {
            try
            {
                // Convert.ToInt32 returns 0 for a null string, and format or overflow errors are
                // caught and also give 0. For example, "12.5" gives 0, unlike GetInt, which would
                // return -1.
                return Convert.ToInt32(data);
            }
            catch
            {
                return 0;
            }
        }

        /// <summary>
        /// CSV書込み用エスケープ
        /// </summary>
        public static string CcEscape(object val)
        {
            var t = val?.ToString() ?? string.Empty;

            // "%" must be escaped before ",", so a literal "%2C" in the text becomes "%252C" and
            // still comes back intact. For example, "a,b%" becomes "a%2Cb%25".
            return t
                .Replace("%", "%25")   // ← 最初に
                .Replace(",", "%2C");  // ← 次にカンマ
        }

        /// <summary>
        /// CSV読込み用アンエスケープ
        /// </summary>
        public static String CcUnescape(string val)
        {
            // Undoes CcEscape in reverse order, so "%252C" first gets no comma replacement and
            // then becomes "%2C". Null and empty input both return an empty string.
            if (string.IsNullOrEmpty(val)) return val ?? string.Empty;

            return val
                .Replace("%2C", ",")   // ← 先にカンマ
                .Replace("%25", "%");  // ← 最後に％
        }

        /// <summary>
        /// IPアドレス取得
        /// </summary>
        public static string GetIpAddr()
        {

            // Returns the first IPv4 address in the order DNS resolution lists them for this host.
            // If the host has none, it falls back to the IPv4 loopback. A resolution failure
            // propagates as an exception.
            string hostName = Dns.GetHostName();     // 自ＰＣの名前を取得
            IPAddress[] adrList = Dns.GetHostAddresses(hostName);  // ＩＰアドレス一覧
            foreach (IPAddress address in adrList)
            {
                if (address.AddressFamily == AddressFamily.InterNetwork)
                {
                    return address.ToString();
                }
            }

            return "127.0.0.1";
        }

        /// <summary>
        /// バイト数で指定単位に区切る
        /// </summary>
        /// <param name="text">区切る文字列</param>
        /// <param name="splitByte">区切るバイト数(半角文字:1 全角文字:2)</param>
        /// <returns>指定してバイト数で区切った配列</returns>
        public static List<string> SplitB(string text, int splitByte)
        {
            // Splits text into chunks by Shift_JIS byte count without cutting a character in half.
            // For example, "aあいb" with 3 gives "aあ" (1+2) and "いb" (2+1). Null text or a splitByte
            // below 1 returns an empty list.
            var result = new List<string>();
            var str = new StringBuilder();

            if (text == null || splitByte < 1)
                return result;

            // バイト数で区切る
            for (var i = 0; i < text.Length; i++)
            {
                var t = text[i].ToString();
                var cb = LenB(t);
                var b = str.ToString();
                var sb = LenB(b);

                // An exact fit adds the character and closes the chunk at once, so the next
                // character starts a fresh buffer.
                if (sb + cb == splitByte)
                {
                    str.Append(t);
                    result.Add(str.ToString());
                    str = new StringBuilder();
                }
                else if (sb + cb > splitByte)
                {
                    // Overflow closes the current chunk without this character, and the character
                    // then starts the next chunk.
                    result.Add(str.ToString());
                    str.Clear(); // StringBuilder型はClearで初期化できます
                    str.Append(t);
                }
                else
                {
                    str.Append(t);
                }
            }

            // The last partial chunk is kept, so the sum of the chunk lengths always equals the
            // text length.
            if (str.Length > 0)
            {
                result.Add(str.ToString());
            }

            return result;
        }
        #endregion


        #region DataTable ⇔ Modelクラス
        /// <summary>
        /// DataTableをList<T>に変換（ColumnNameにより変換）
        /// </summary>
        public static List<T> ConvertToModelList<T>(System.Data.DataTable dt) where T : new()
        {
            // Builds one model per row, in row order, through ConvertToModel. A null dt throws
            // NullReferenceException.
            var retList = new List<T>();

            foreach (System.Data.DataRow dr in dt.Rows)
            {
                retList.Add(ConvertToModel<T>(dr));
            }

            return retList;
        }

        /// <summary>
        /// DataRowをT型に変換（ColumnNameにより変換）。変換できなかった場合はデフォルト値が返却
        /// ColumnAttributeが設定されているプロパティのみ変換
        /// </summary>
        public static T ConvertToModel<T>(System.Data.DataRow dr) where T : new()
        {
            // Starts from new T() and fills only public instance properties marked with
            // ColumnAttribute. DBNull cells and unmatched columns leave the default value, and a
            // null row returns the default object.
            T ret = new T();

            if (dr == null) return ret;

            foreach (DataColumn dc in dr.Table.Columns)
            {
                if (dr[dc] == DBNull.Value)
                {
                    continue;
                }

                Type type = ret.GetType();
                PropertyInfo[] propInfo = type.GetProperties(BindingFlags.Instance | BindingFlags.Public);

                foreach (PropertyInfo info in propInfo)
                {
                    ColumnAttribute col = Attribute.GetCustomAttribute(info, typeof(ColumnAttribute)) as ColumnAttribute;

                    if (col == null)
                    {
                        continue;
                    }

                    // The name match ignores case, so a column "user_id" fills a property marked
                    // [Column("USER_ID")].
                    if (col.Name.ToLower() == dc.ColumnName.ToLower())
                    {
                        // Columns of type decimal are narrowed by the property type. A bool
                        // becomes true only when the value is exactly 1, and any other property
                        // type is set through Convert.ToInt32.
                        if (dc.DataType == typeof(decimal))
                        {
                            if (info.PropertyType == typeof(double) || info.PropertyType == typeof(Double?))
                            {
                                info.SetValue(ret, Convert.ToDouble(dr[dc]), null);
                            }
                            else if (info.PropertyType == typeof(decimal) || info.PropertyType == typeof(decimal?))
                            {
                                info.SetValue(ret, Convert.ToDecimal(dr[dc]), null);
                            }
                            else if (info.PropertyType == typeof(bool))
                            {
                                info.SetValue(ret, Convert.ToInt32(dr[dc]) == 1, null);
                            }
                            else
                            {
                                info.SetValue(ret, Convert.ToInt32(dr[dc]), null);
                            }
                        }
                        else
                        {
                            if (info.PropertyType == typeof(int) || info.PropertyType == typeof(int?))
                            {
                                info.SetValue(ret, Convert.ToInt32(dr[dc]), null);
                            }
                            else if (info.PropertyType == typeof(long) || info.PropertyType == typeof(long?))
                            {
                                info.SetValue(ret, Convert.ToInt64(dr[dc]), null);
                            }
                            else if (info.PropertyType == typeof(DateTime) || info.PropertyType == typeof(DateTime?))
                            {
                                DateTime retDate;
                                // A DateTime target gets the converted value only when its text
                                // parses. Otherwise null is passed.
                                if (DateTime.TryParse(dr[dc].ToString(), out retDate))
                                {
                                    info.SetValue(ret, Convert.ToDateTime(dr[dc]), null);
                                }
                                else
                                {
                                    info.SetValue(ret, null, null);
                                }
                            }
                            else if (info.PropertyType == typeof(string[]))
                            {
                                // A string[] property receives a one-element array holding the
                                // cell's text, not a split of it.
                                info.SetValue(ret, new string[] { dr[dc].ToString() }, null); 
                            }
                            else
                            {
                                // Other types are assigned as is, so the column's runtime type
                                // must be assignable to the property.
                                info.SetValue(ret, dr[dc], null);
                            }
                        }
                        // Stops at the first matching property, so a second property with the same
                        // column name is never set.
                        break;
                    }
                }
            }

            return ret;
        }
        #endregion


        #region JSON
        /// <summary>
        /// jsonエンコード
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static string ToJson(object obj)
        {
            // Serializing as object makes System.Text.Json use the runtime type, so the properties
            // of derived types are included.
            return JsonSerializer.Serialize<object>(obj);
        }

        /// <summary>
        /// jsonデコード
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static T JsonDeserialize<T>(object obj)
        {
            // obj must turn into JSON text through ToString, and a null obj throws
            // NullReferenceException.
            return JsonSerializer.Deserialize<T>(obj.ToString());
        }
        #endregion
                

        #region Api処理
        /// <summary>
        /// サーバーのファイルを取得
        /// </summary>
        public static async Task GetServerFile(string url, string savePath)
        {
            // The response stream is obtained before the FileStream is opened, so a failed request
            // throws before savePath is created or truncated. FileMode.Create overwrites an
            // existing file.
            using (var client = new HttpClient())
            using (var stream = await client.GetStreamAsync(url))
            using (var fileStream = new FileStream(savePath, FileMode.Create, FileAccess.Write, FileShare.None))
            {
                await stream.CopyToAsync(fileStream);
            }
        }

        /// <summary>
        /// サーバーのファイルの最終更新日を取得
        /// </summary>
        public static async Task<DateTimeOffset?> GetServerLastModified(string url)
        {
            // Sends a HEAD request, so only the headers are fetched. A non-success status, or a
            // response without a Last-Modified header, returns null.
            using (var client = new HttpClient())
            using (var request = new HttpRequestMessage(HttpMethod.Head, url))
            using (var response = await client.SendAsync(request))
            {
                if (response.IsSuccessStatusCode)
                {
                    var lf = response.Content.Headers.LastModified;
                    return lf;
                }
            }

            return null;
        }
        #endregion
    }


    /// <summary>
    /// Attaches one string literal to an enum member, and GetAttr reads it back from a value of
    /// that enum.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class EnumAttribute : Attribute
    {
        #region 変数

        private readonly string _literal;

        #endregion


        public EnumAttribute(string literal)
        {
            this._literal = literal;
        }


        #region メソッド

        public static string GetAttr(object val)
        {
            // Enum.GetName returns null for a value that matches no single member, such as
            // combined flags or an undefined number. GetField then throws. A member without the
            // attribute throws InvalidOperationException.
            Type type = val.GetType();
            string name = Enum.GetName(type, val);
            FieldInfo fieldInfo = type.GetField(name);
            EnumAttribute[] attributes = (EnumAttribute[])
            fieldInfo.GetCustomAttributes(typeof(EnumAttribute), false);

            if (attributes.Length == 0)
            {
                throw new InvalidOperationException($"列挙型 {type.Name}.{name} に EnumAttribute が設定されていません。");
            }

            return attributes[0]._literal;
        }

        #endregion
    }

    /// <summary>
    /// バインド配列制御
    /// </summary>
    public class BindParams : List<BindParameter>
    {
        #region メソッド

        /// <summary>
        /// Normalizes the value to the shape the database type expects before storing it. Null,
        /// DBNull and blank become 0 or "", and unparsable numbers become -1 with a warning. Types
        /// not handled by the switch keep their value unchanged, and the direction is always Input.
        /// </summary>
        public void Append(string pvName, DbParameterType pnType, object poValue)
        {
            switch (pnType)
            {
                case DbParameterType.Bigint:
                    poValue = Util.GetLng(poValue);
                    break;

                case DbParameterType.Integer:
                case DbParameterType.Smallint:
                    poValue = Util.GetInt(poValue);
                    break;

                case DbParameterType.Char:
                case DbParameterType.Text:
                case DbParameterType.Varchar:
                    poValue = Util.GetStr(poValue);
                    break;

                case DbParameterType.Numeric:
                    poValue = Util.GetDecimal(poValue);
                    break;
            }

            var t = new BindParameter { pvName = pvName, pnType = pnType, poValue = poValue, pnDirection = System.Data.ParameterDirection.Input };
            this.Add(t);
        }

        /// <summary>
        /// Produces a single line such as "/a=1/b=x", with each parameter as "/name=value" in
        /// insertion order. An empty list gives an empty string.
        /// </summary>
        public string GetString()
        {
            string pvBindStr = string.Empty;

            if (this.Count > 0)
            {
                foreach (BindParameter param in this)
                {
                    pvBindStr += $"/{param.pvName}={FormatValue(param.poValue)}";
                }
            }

            return pvBindStr;
        }

        /// <summary>
        /// Null becomes an empty string. An array is shown as at most its first 20 elements,
        /// comma-joined in brackets, so 25 elements give 20 values followed by ",…(全25件)".
        /// </summary>
        private static string FormatValue(object val)
        {
            if (val == null) return string.Empty;

            // 配列の場合は要素を展開
            if (val is Array arr)
            {
                var items = new List<string>();

                for (int i = 0; i < arr.Length && i < 20; i++)
                {
                    object v = arr.GetValue(i);
                    items.Add(v == null ? string.Empty : v.ToString());
                }

                string joined = string.Join(",", items);

                if (arr.Length > 20)
                {
                    joined += $",…(全{arr.Length}件)";
                }

                return "[" + joined + "]";
            }

            return val.ToString();
        }
        #endregion
    }

    /// <summary>
    /// バインドパラメータ
    /// </summary>
    public class BindParameter
    {
        public string pvName;
        public DbParameterType pnType;
        public object poValue;
        /// <summary>
        /// Append always sets Input. This initializer covers instances built directly.
        /// </summary>
        public ParameterDirection pnDirection = ParameterDirection.Input;
    }
     

    /// <summary>
    /// ログ：区分
    /// </summary>
    public class NoticeDv
    {
        /// <summary>コード：成功</summary>
        public const int Success = 0;

        /// <summary>コード：失敗</summary>
        public const int Failure = 1;

        /// <summary>コード：警告</summary>
        public const int Warning = 2;
    }
}
