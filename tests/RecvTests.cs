/*
 * Drives Database.Recv with generated import files. Recv writes the lines to a temporary file in
 * the given encoding, sets the kind and path on the shared Database singleton, and calls Recv; the
 * results are read from RecvResult, Message and the tables. Sort-code imports replace the whole
 * master table and count lines with a non-numeric postal code as invalid. Order imports store good
 * lines, skip a line with no carrier, and roll back the whole file when a line has the wrong field
 * count.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// 仕分コードマスタ取込（ジョブ 9）と出荷予定取込（ジョブ 10）：Database.Recv
    /// </summary>
    public class RecvTests
    {
        public RecvTests() => Env.Init();

        private static readonly Encoding Sjis = Encoding.GetEncoding("Shift_JIS");

        /// <summary>
        /// Builds one line of `columns` fields with postal and sort at the given indexes, e.g.
        /// Csv(10, 0, 1, "1000001", "0101010") gives "1000001,0101010,値2,…,値9".
        /// </summary>
        private static string Csv(int columns, int postalAt, int sortAt, string postal, string sort) =>
            string.Join(",", Enumerable.Range(0, columns).Select(i => i == postalAt ? postal : i == sortAt ? sort : "値" + i));

        /// <summary>
        /// Gives 33 fields: reference, carrier, then 項目2 to 項目32, because Range(2, 31) yields 2
        /// through 32; this matches the 33-column header.
        /// </summary>
        private static string Order(string reference, string carrier) =>
            string.Join(",", new[] { reference, carrier }.Concat(Enumerable.Range(2, 31).Select(i => "項目" + i)));

        private static Database Recv(FileDv dv, Encoding enc, params string[] lines)
        {
            string file = Path.Combine(Env.TempDir(), dv + ".csv");
            // Lines are joined with CRLF, and the last line ends with CRLF as well.
            File.WriteAllText(file, string.Join("\r\n", lines) + "\r\n", enc);
            Database db = Database.GetInstance;
            db.RecvFileDv = dv;
            db.RecvFileNm = file;
            db.Recv();
            return db;
        }

        [Theory]
        [InlineData(FileDv.SortCdYamato, "m_sort_cd_yamato")]
        [InlineData(FileDv.SortCdJp, "m_sort_cd_jp")]
        [InlineData(FileDv.SortCdSbs, "m_sort_cd_sbs")]
        [InlineData(FileDv.SortCdSeinoIp, "m_sort_cd_seino_ip")]
        [InlineData(FileDv.SortCdSeinoTk, "m_sort_cd_seino_tk")]
        public void SortCodesReplaceMasterAndCountInvalidLines(FileDv dv, string table)
        {
            Assert.Equal(table, SortCd.GetMasterName(dv));
            string[] Lines(string postal, string sort)
            {
                switch (dv)
                {
                    // A fixed-width record: "Y", the 7-digit postal code, "0000", then the 7-digit
                    // sort code.
                    case FileDv.SortCdYamato: return new[] { "Y" + postal + "0000" + sort };
                    case FileDv.SortCdJp: return new[] { Csv(13, 1, 3, postal, sort) };
                    case FileDv.SortCdSbs: return new[] { Csv(10, 1, 7, postal, sort) };
                    default: return new[] { Csv(10, 0, 1, postal, sort) };
                }
            }
            Encoding enc = dv == FileDv.SortCdSbs || dv == FileDv.SortCdSeinoIp || dv == FileDv.SortCdSeinoTk ? Sjis : new UTF8Encoding(false);
            // Only two kinds have a header line, with as many columns as their data lines (13 and
            // 10); the others have none.
            string[] header = dv == FileDv.SortCdJp || dv == FileDv.SortCdSbs ? new[] { "見出し" + string.Concat(Enumerable.Repeat(",列", dv == FileDv.SortCdJp ? 12 : 9)) } : new string[0];

            // The third postal code contains a letter, so the file gives 3 lines, 2 stored and 1
            // invalid, and RecvResult is false.
            Database db = Recv(dv, enc, header.Concat(Lines("1000001", "0101010")).Concat(Lines("1000002", "0202020")).Concat(Lines("10000A3", "0303030")).ToArray());
            Assert.False(db.RecvResult);
            Assert.EndsWith("3件中 2件登録（不正 1件）", db.Message);
            Assert.Equal(new[] { "1000001:0101010", "1000002:0202020" },
                Env.Query($"SELECT POSTAL_CD || ':' || SORT_CD FROM {table} ORDER BY POSTAL_CD").Rows.Cast<System.Data.DataRow>().Select(r => r[0].ToString()));

            // A second import replaces the table instead of appending to it, so only its single
            // row remains.
            db = Recv(dv, enc, header.Concat(Lines("2000001", "0909090")).ToArray());
            Assert.True(db.RecvResult);
            Assert.Equal(1, Env.Query($"SELECT 1 FROM {table}").Rows.Count);
        }

        [Fact]
        public void OrdersAreStoredAndRefusedLineRollsBack()
        {
            string header = string.Join(",", Enumerable.Range(0, 33).Select(i => "列" + i));
            string reference = "R" + Guid.NewGuid().ToString("N").Substring(0, 8);
            // The line with an empty carrier is refused while the others are stored; 項目2 in
            // RECIPIENT_COMPANY shows which column feeds that field.
            Database db = Recv(FileDv.Order, Sjis, header, Order(reference + "1", "YAMATO"), Order(reference + "2", ""), Order(reference + "3", "JP"));
            Assert.False(db.RecvResult);
            Assert.EndsWith("3件中 2件登録（不正 1件）", db.Message);
            var rows = Env.Query($"SELECT REFERENCE_ID, RECIPIENT_COMPANY FROM T_ORDER WHERE REFERENCE_ID LIKE '{reference}%' ORDER BY REFERENCE_ID").Rows;
            Assert.Equal(2, rows.Count);
            Assert.Equal("項目2", rows[0][1]);

            db = Recv(FileDv.Order, Sjis, header, Order(reference + "4", "SBS"), Order(reference + "5", "SBS") + ",余分,余分");
            Assert.False(db.RecvResult);
            Assert.Equal(3, db.CopyErrorLine);
            Assert.StartsWith("出荷予定取込失敗", db.Message);
            Assert.Equal(0, Env.Query($"SELECT 1 FROM T_ORDER WHERE REFERENCE_ID = '{reference}4'").Rows.Count);
        }

        [Fact]
        public void UnknownFileKindIsRefused()
        {
            Database db = Database.GetInstance;
            // 99 is not a defined FileDv, and the message echoes the number.
            db.RecvFileDv = (FileDv)99;
            db.Recv();
            Assert.False(db.RecvResult);
            Assert.Equal("未知のファイル種別です。(99)", db.Message);
        }
    }
}
