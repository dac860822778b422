/*
 * Checks the shared Session's system data, date parsing and next day-close and reboot times, then
 * the password hasher and the name, code and attribute lookups, all against the environment
 * prepared by Env.Init. Session is a singleton, so NextDaycloseAndRebootTimes changes fields of
 * its SystemInfo directly and reloads them in finally, so later tests see the stored values again.
 * Private helpers that have no public entry, such as BuildMonthlyDate, are reached by reflection.
 */
using System;
using System.Reflection;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Session（ジョブ 15）、IdentityPassword（ジョブ 21）、区分・名称の検索（ジョブ 22）
    /// </summary>
    public class LookupTests
    {
        /// <summary>
        /// Kind gives SectionAttribute.GetText one member with the attribute and one without, so
        /// both the found text and the empty result can be checked.
        /// </summary>
        private enum Kind { [Section("出荷")] Ship, Other }

        /// <summary>
        /// xUnit creates a new instance for every test, so Env.Init runs before each one.
        /// </summary>
        public LookupTests() => Env.Init();

        [Fact]
        public void SessionReadsSystemDataAndConvertsDates()
        {
            Session.GetInstance.GetSystemData(false);
            VSystemEntity sys = Session.GetInstance.SystemInfo;
            Assert.Equal("http://127.0.0.1:18080", sys.ApiServer);
            Assert.Equal(1, sys.SysAutoRebootCy);
            Assert.Null(sys.SysNextRebootTm);
            // ShipDate is expected to be the current time; the 5-second window allows for the time
            // the test itself takes.
            Assert.True((DateTime.Now - Session.GetInstance.ShipDate).TotalSeconds < 5);

            Assert.Equal(new DateTime(2026, 12, 14, 10, 20, 0), Session.GetInstance.ConvertToDatetime("2026/12/14 10:20"));
            // February 30 does not exist, so the conversion returns DateTime.MinValue instead of
            // throwing.
            Assert.Equal(DateTime.MinValue, Session.GetInstance.ConvertToDatetime("2026/02/30"));
        }

        [Fact]
        public void NextDaycloseAndRebootTimes()
        {
            Session s = Session.GetInstance;
            s.GetSystemData(false);
            VSystemEntity sys = s.SystemInfo;
            DateTime today = DateTime.Today;
            try
            {
                // Midnight today has always passed when the test runs, so the next day-close must
                // be tomorrow at 00:00.
                sys.SysAutoDaycloseTm = "00:00";
                Assert.Equal(today.AddDays(1), s.GetNextDaycloseTm());
                // The expected value shows that an hour outside 0–23 is read as 00, so "25:30"
                // means 00:30, which is today if still ahead and tomorrow otherwise.
                sys.SysAutoDaycloseTm = "25:30";
                DateTime half = today.AddMinutes(30);
                Assert.Equal(half > DateTime.Now ? half : half.AddDays(1), s.GetNextDaycloseTm());

                sys.SysAutoRebootTm = "00:00";
                // Cycle 1 is expected to behave like the day-close: the next occurrence of the
                // time today or tomorrow.
                sys.SysAutoRebootCy = 1;
                Assert.Equal(today.AddDays(1), s.GetNextRebootTm());
                sys.SysAutoRebootTm = "23:59";
                DateTime later = today.AddHours(23).AddMinutes(59);
                Assert.Equal(later > DateTime.Now ? later : later.AddDays(1), s.GetNextRebootTm());

                // 週単位：今日の曜日の 0 時は過ぎているので 1 週間後、明日の曜日なら明日
                sys.SysAutoRebootTm = "00:00";
                sys.SysAutoRebootCy = 2;
                // SysAutoRebootWday uses DayOfWeek numbering, with Sunday as 0.
                sys.SysAutoRebootWday = (int)today.DayOfWeek;
                Assert.Equal(today.AddDays(7), s.GetNextRebootTm());
                sys.SysAutoRebootWday = (int)today.AddDays(1).DayOfWeek;
                Assert.Equal(today.AddDays(1), s.GetNextRebootTm());

                // 月単位：今月 1 日の 0 時は過ぎているので翌月 1 日
                sys.SysAutoRebootCy = 3;
                sys.SysAutoRebootDate = 1;
                DateTime next = today.AddMonths(1);
                Assert.Equal(new DateTime(next.Year, next.Month, 1), s.GetNextRebootTm());
                // 31 日は月末に丸める
                MethodInfo build = typeof(Session).GetMethod("BuildMonthlyDate", BindingFlags.Static | BindingFlags.NonPublic);
                // Day 31 is clamped to the month's last day: 2027 is not a leap year, so February
                // ends on the 28th, while 2028 is a leap year, so it ends on the 29th.
                Assert.Equal(new DateTime(2027, 2, 28, 3, 0, 0), build.Invoke(null, new object[] { 2027, 2, 31, 3, 0 }));
                Assert.Equal(new DateTime(2028, 2, 29, 3, 0, 0), build.Invoke(null, new object[] { 2028, 2, 31, 3, 0 }));

                // Cycle 0 is expected to give the current time as the next reboot.
                sys.SysAutoRebootCy = 0;
                Assert.True((DateTime.Now - s.GetNextRebootTm()).TotalSeconds < 5);

                // With no SystemInfo, both calculations return DateTime.MaxValue instead of
                // throwing.
                s.SystemInfo = null;
                Assert.Equal(DateTime.MaxValue, s.GetNextRebootTm());
                Assert.Equal(DateTime.MaxValue, s.GetNextDaycloseTm());
            }
            finally
            {
                // Reloading restores the shared SystemInfo that this test changed and then set to
                // null.
                s.GetSystemData(false);
            }
        }

        [Fact]
        public void PasswordHashVerifies()
        {
            string hash = IdentityPassword.HashPassword("secret");
            // Every hash has the same length, and hashing the same password twice gives different
            // strings, so each hash carries its own random part.
            Assert.Equal(76, hash.Length);
            Assert.NotEqual(hash, IdentityPassword.HashPassword("secret"));
            Assert.True(IdentityPassword.VerifyPassword(hash, "secret"));
            Assert.False(IdentityPassword.VerifyPassword(hash, "Secret"));
            // Null on either side returns false rather than throwing.
            Assert.False(IdentityPassword.VerifyPassword(hash, null));
            Assert.False(IdentityPassword.VerifyPassword(null, "secret"));
            // A short string that HashPassword did not produce is refused as well.
            Assert.False(IdentityPassword.VerifyPassword("AgAAJxA=", "secret"));
        }

        [Fact]
        public void NamesAndCodesLookUp()
        {
            Assert.Equal("一般", UserDv.GetUserDvNm(UserDv.General));
            Assert.Equal("管理者", UserDv.GetUserDvNm(UserDv.Manage));
            // A code with no name gives an empty string.
            Assert.Equal("", UserDv.GetUserDvNm(9));

            Assert.Equal(1, ShipNm.GetShipNo("ヤマト"));
            Assert.Equal(4, ShipNm.GetShipNo("西濃"));
            // GetShipNo matches only the Japanese names and GetShipNoEn only the English codes;
            // each returns 0 for the other form.
            Assert.Equal(0, ShipNm.GetShipNo("YAMATO"));
            Assert.Equal(1, ShipNm.GetShipNoEn("YAMATO"));
            Assert.Equal(3, ShipNm.GetShipNoEn("SBS"));
            Assert.Equal(0, ShipNm.GetShipNoEn("ヤマト"));

            Assert.Equal("m_sort_cd_seino_tk.backup", SortCd.GetBackupName(FileDv.SortCdSeinoTk));
            Assert.Equal("m_sort_cd_jp", SortCd.GetMasterName(FileDv.SortCdJp));
            // A file kind that is not a sort-code kind has no master table, so the name is empty.
            Assert.Equal("", SortCd.GetMasterName(FileDv.Order));
            // For this kind the pattern is a regular expression matched against a dated file name;
            // the next kind's pattern is a fixed file name.
            Assert.Matches(SortCd.GetFilenamePattern(FileDv.SortCdSbs), "JIS住所_郵便番号_SBS仕分け番号_一覧_関東_202612.CSV");
            Assert.Equal("YMSTPOST.DAT", SortCd.GetFilenamePattern(FileDv.SortCdYamato));

            Assert.Equal("F3", EnumAttribute.GetAttr(FuncButton.F03));
            Assert.Equal("出荷予定", EnumAttribute.GetAttr(FileDv.Order));
            // GetAttr throws for an enum value that carries no attribute.
            Assert.Throws<InvalidOperationException>(() => EnumAttribute.GetAttr(DayOfWeek.Monday));

            // SectionAttribute is also placed on properties, and there it is read directly through
            // reflection.
            Assert.Equal("SYS", typeof(VSystemEntity).GetProperty("SysAutoDayclose").GetCustomAttribute<SectionAttribute>().Text);
            Assert.Equal("出荷", SectionAttribute.GetText<Kind>(Kind.Ship));
            Assert.Equal("", SectionAttribute.GetText<Kind>(Kind.Other));
        }
    }
}
