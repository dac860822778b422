/*
 * Exercises the Database singleton against the local database: parameter binding including an
 * array parameter, rollback versus commit, and the rows PutLog writes. All tests share one
 * connection, and the commit test deletes its own row so M_USER ends unchanged.
 */
using System;
using System.Data;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// Database の接続・SQL・トランザクション・PutLog（ジョブ 8）
    /// </summary>
    public class DatabaseTests
    {
        public DatabaseTests() => Env.Init();

        [Fact]
        public void ExecuteReadsAndBindsParameters()
        {
            Database db = Database.GetInstance;
            db.Open();
            // DbConnect reports that Open left the connection usable.
            Assert.True(db.DbConnect);

            var bp = new BindParams();
            bp.Append("p1", DbParameterType.Varchar, "admin");
            // TextArray binds a string array that the SQL matches with ANY(:p2). Since "x" matches
            // no user, only admin and user1 come back, in USER_ID order.
            bp.Append("p2", DbParameterType.TextArray, new[] { "x", "user1" });
            DataTable dt = db.ExecuteGetReader("SELECT USER_ID FROM M_USER WHERE USER_ID = :p1 OR USER_ID = ANY(:p2) ORDER BY USER_ID", bp);
            Assert.Equal(new object[] { "admin", "user1" }, new[] { dt.Rows[0][0], dt.Rows[1][0] });
            // GetString renders each parameter as /name=value, with arrays shown in brackets and
            // separated by commas.
            Assert.Equal("/p1=admin/p2=[x,user1]", bp.GetString());
        }

        [Fact]
        public void RollBackDropsAndCommitKeepsWork()
        {
            Database db = Database.GetInstance;
            var bp = new BindParams();
            // The GUID makes the id unique per run. SUBSTR in every statement cuts it to 20
            // characters, "TX_" plus the first 17 hex digits, so insert, count and delete all use
            // the same key.
            bp.Append("p1", DbParameterType.Varchar, "TX_" + Guid.NewGuid().ToString("N"));
            string insert = "INSERT INTO M_USER (USER_ID, USER_NM) VALUES (SUBSTR(:p1, 1, 20), 'tx')";
            string count = "SELECT COUNT(*) FROM M_USER WHERE USER_ID = SUBSTR(:p1, 1, 20)";

            db.BeginTrans();
            Assert.Equal(1, db.Execute(insert, bp));
            db.RollBack();
            // After the rollback the count sees no row, although Execute reported one inserted
            // row.
            Assert.Equal(0, Util.GetInt(db.ExecuteGetReader(count, bp).Rows[0][0]));

            db.BeginTrans();
            db.Execute(insert, bp);
            db.Commit();
            Assert.Equal(1, Util.GetInt(db.ExecuteGetReader(count, bp).Rows[0][0]));
            // Removes the committed row so reruns start from the same data.
            db.Execute("DELETE FROM M_USER WHERE USER_ID = SUBSTR(:p1, 1, 20)", bp);
        }

        [Fact]
        public void PutLogWritesRowWithDefaults()
        {
            string detail = "ログ" + Guid.NewGuid().ToString("N");
            Database.GetInstance.PutLog(NoticeDv.Warning, detail, "備考", 15);
            // Per the asserts below, an empty detail is stored as 不明な通知 and a missing tag as NULL.
            Database.GetInstance.PutLog(NoticeDv.Success, "");

            // The two newest rows by LOG_ID descending: index 0 holds the second call and index 1
            // the first.
            DataTable dt = Env.Query("SELECT LOG_KBN, DETAIL, NOTE, TAG, PROC_NO, LINE_NO FROM T_LOG ORDER BY LOG_ID DESC LIMIT 2");
            Assert.Equal("不明な通知", dt.Rows[0]["DETAIL"]);
            Assert.Equal(DBNull.Value, dt.Rows[0]["TAG"]);
            // Warning is stored as LOG_KBN 2, and the integer tag 15 is stored as the text "15".
            Assert.Equal(2, Util.GetInt(dt.Rows[1]["LOG_KBN"]));
            Assert.Equal(detail, dt.Rows[1]["DETAIL"]);
            Assert.Equal("備考", dt.Rows[1]["NOTE"]);
            Assert.Equal("15", dt.Rows[1]["TAG"]);
            Assert.Equal(Config.GetInstance.ProcNo, Util.GetInt(dt.Rows[1]["PROC_NO"]));
        }
    }
}
