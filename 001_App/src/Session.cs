/*
 * Keeps session-wide state: the ship date, the user and the system settings row read from
 * V_SYSTEM. It also works out the next daily close time and the next automatic reboot time from
 * those settings. GetSystemData must run first, because both scheduling methods return
 * DateTime.MaxValue while SystemInfo is null. Time strings in "HH:mm" form are turned into a
 * DateTime on a given day, and monthly days past the end of the month are clamped to its last day.
 */
using System;

namespace App
{
    /// <summary>
    /// セッション情報クラス
    /// </summary>
    public class Session
    {
        /// <summary>
        /// インスタンス
        /// </summary>
        public static Session GetInstance { get; } = new Session();

        /// <summary>
        /// 出荷日付
        /// </summary>
        public DateTime ShipDate { get; set; } = new DateTime();

        /// <summary>
        /// システム情報
        /// </summary>
        public VSystemEntity SystemInfo { get; set; }

        /// <summary>
        /// ユーザ情報
        /// </summary>
        public UserEntity UserInfo { get; set; } = new UserEntity();

        /// <summary>
        /// プライベート
        /// </summary>
        private Session()
        {
        }

        /// <summary>
        /// システム情報を取得
        /// </summary>
        public void GetSystemData(bool logput = true)
        {
            var strSql = "SELECT * FROM V_SYSTEM";
            var Table = Database.GetInstance.ExecuteGetReader(strSql, null, logput);
            // If the view has no rows, SystemInfo keeps its previous value, which is null on first
            // load. ShipDate is still set to now.
            if (Table.Rows.Count > 0)
            {
                SystemInfo = Util.ConvertToModel<VSystemEntity>(Table.Rows[0]);
            }
            ShipDate = DateTime.Now;
        }

        /// <summary>
        /// 日付変換
        /// </summary>
        /// <param name="val">日付</param>
        /// <returns>変換後日付（無効値：最少値）</returns>
        public DateTime ConvertToDatetime(string val)
        {
            DateTime d;
            // A failed parse leaves d at DateTime.MinValue, which is the value returned for
            // invalid input.
            DateTime.TryParse(val, out d);
            return d;
        }

        /// <summary>
        /// 次の自動終了時刻を返す
        /// </summary>
        /// <returns>自動日締め時刻</returns>
        public DateTime GetNextDaycloseTm()
        {
            if (SystemInfo == null) return DateTime.MaxValue;
            DateTime nowTime = DateTime.Now;
            DateTime closeTime = nowTime;          // 初期値：現在時刻
            closeTime = GetStringToTime(SystemInfo.SysAutoDaycloseTm, nowTime);
            // A time equal to or before now moves to tomorrow. Example: at 10:00 with a close time
            // of 09:30, the result is tomorrow at 09:30.
            if (!(closeTime.CompareTo(nowTime) > 0))
            {
                closeTime = closeTime.AddDays(1);       // 明日を設定
            }
            return closeTime;
        }

        /// <summary>
        /// 次の自動再起動時刻を返す
        /// </summary>
        /// <returns>自動再起動時刻</returns>
        public DateTime GetNextRebootTm()
        {
            if (SystemInfo == null) return DateTime.MaxValue;

            DateTime nowTime = DateTime.Now;    // 現在時刻
            DateTime rebootTime = nowTime;      // 初期値：現在時刻

            switch (SystemInfo.SysAutoRebootCy)
            {
                case 1:     // 毎日（直近の時刻で再起動）
                    rebootTime = GetStringToTime(SystemInfo.SysAutoRebootTm, nowTime);
                    if (!(rebootTime.CompareTo(nowTime) > 0))
                    {
                        rebootTime = rebootTime.AddDays(1);
                    }
                    break;

                case 2:     // 週単位（曜日で再起動時刻を決める）
                    // 週単位なので、まず起動日と同じ週の指定曜日になる日付を算出し、時刻を設定する
                    rebootTime = nowTime.AddDays((SystemInfo.SysAutoRebootWday - (int)nowTime.DayOfWeek) % 7);	// 同じ週の指定曜日になる日付
                    rebootTime = GetStringToTime(SystemInfo.SysAutoRebootTm, rebootTime);
                    if (!(rebootTime.CompareTo(nowTime) > 0))
                    {                               // 再起動時刻/起動時刻段階で再起動時刻が過去ならば、１週間後にする
                        rebootTime = rebootTime.AddDays(7);
                    }
                    break;

                case 3:     // 月単位（日付で再起動時刻を決める）
                    DateTime rebootTimeH;
                    rebootTimeH = GetStringToTime(SystemInfo.SysAutoRebootTm, nowTime);
                    // Only the hour and minute of rebootTimeH are used. The day comes from
                    // SysAutoRebootDate, clamped to the month.
                    rebootTime = BuildMonthlyDate(nowTime.Year, nowTime.Month, SystemInfo.SysAutoRebootDate, rebootTimeH.Hour, rebootTimeH.Minute);
                    if (!(rebootTime.CompareTo(nowTime) > 0))
                    {                               // 再起動時刻/起動時刻段階で再起動時刻が過去ならば、１ヶ月後にする
                        DateTime nextMonth = nowTime.AddMonths(1);
                        // The next month is worked out from now and clamped again, so day 31
                        // becomes the 30th in a 30-day month.
                        rebootTime = BuildMonthlyDate(nextMonth.Year, nextMonth.Month, SystemInfo.SysAutoRebootDate, rebootTimeH.Hour, rebootTimeH.Minute);
                    }
                    break;
            }
            // For a cycle value other than 1, 2 or 3, rebootTime is still the current time.
            return rebootTime;
        }

        /// <summary>
        /// 時刻文字列をDateTimeに変換する
        /// </summary>
        /// <param name="HHmm">時刻文字列</param>
        /// <param name="date">日付</param>
        /// <returns>日付変換後</returns>
        private DateTime GetStringToTime(string HHmm, DateTime date)
        {
            int hour = 0;
            int min = 0;

            if (!string.IsNullOrEmpty(HHmm))
            {
                string[] strs = HHmm.Split(':');
                if (!(strs.Length < 1)) hour = Util.GetInt(strs[0]);
                // With no ':' only the hour is set and the minutes stay 0.
                if (!(strs.Length < 2)) min = Util.GetInt(strs[1]);     // 時：分、分
            }

            // An hour outside 0-23 or a minute outside 0-59 is reset to 0 on its own, so a bad
            // hour with a valid minute still keeps that minute.
            if (hour < 0 || hour > 23) hour = 0;	//　不正値は、0時0分になる
            if (min < 0 || min > 59) min = 0;

            return new DateTime(date.Year, date.Month, date.Day, hour, min, 0);
        }

        /// <summary>
        /// 当月の指定日付で日付を生成する（不正な日付は月末）
        /// </summary>
        /// <param name="year">年</param>
        /// <param name="month">月</param>
        /// <param name="day">日付</param>
        /// <param name="hour">時（0～23）</param>
        /// <param name="minute">分（0～59）</param>
        /// <returns>当月の指定日付/時刻</returns>
        private static DateTime BuildMonthlyDate(int year, int month, int day, int hour, int minute)
        {
            int lastDay = DateTime.DaysInMonth(year, month);              // 指定月の日数（閏年対応）
            if (day < 1) day = 1;
            // Example: day 31 in February 2024 gives the 29th, and day 0 gives the 1st.
            if (day > lastDay) day = lastDay;
            return new DateTime(year, month, day, hour, minute, 0);
        }
    }
}
