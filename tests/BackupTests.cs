/*
 * Exercises Database.Backup, TableBackup and Restore against the test database. Each test checks
 * the returned flag, the Message text and the first bytes of the written file. Env.Init runs
 * before every test because xUnit creates a new instance of the class for each test.
 */
using System.IO;
using System.Text;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// バックアップ・テーブルバックアップ・リストア（ジョブ 12）：stubs の pg_dump.exe / pg_restore.exe 経由
    /// </summary>
    public class BackupTests
    {
        public BackupTests() => Env.Init();

        /// <summary>
        /// Reads only the first five bytes of the file. A file shorter than that would throw here.
        /// </summary>
        private static string Head(string file) => Encoding.ASCII.GetString(File.ReadAllBytes(file), 0, 5);

        [Fact]
        public void BackupDumpsWholeDatabase()
        {
            // Mono はコマンドラインの \ を取り除くので、保存先は / で終える（設定行と同じ）
            Session.GetInstance.SystemInfo.SysDumpSavePath = Path.Combine(Env.TempDir(), "dump") + "/";
            Database db = Database.GetInstance;
            // Message is passed as the failure text, so a failed backup shows its reason.
            Assert.True(db.Backup(), db.Message);
            string file = Directory.GetFiles(Session.GetInstance.SystemInfo.SysDumpSavePath, "evrino_*.backup")[0];
            // The success message is the file name plus its size with thousands separators. For
            // example, a 12345-byte file gives "name(12,345byte)".
            Assert.Equal($"{Path.GetFileName(file)}({new FileInfo(file).Length:#,##0}byte)", db.Message);
            Assert.Equal("PGDMP", Head(file));
        }

        [Fact]
        public void TableBackupAndRestorePutRowsBack()
        {
            string folder = Env.TempDir();
            Session.GetInstance.SystemInfo.SysSortCdBackupFolder = folder;
            string file = Path.Combine(folder, "m_sort_cd_yamato.backup");
            // A file already exists under the target name, so the header check below shows that
            // TableBackup overwrote it.
            File.WriteAllText(file, "old");
            Env.Exec("DELETE FROM m_sort_cd_yamato");
            Env.Exec("INSERT INTO m_sort_cd_yamato (POSTAL_CD, SORT_CD) VALUES ('1000001', 'A'), ('1000002', 'B')");

            Database db = Database.GetInstance;
            Assert.True(db.TableBackup("m_sort_cd_yamato"), db.Message);
            Assert.StartsWith("m_sort_cd_yamato.backup(", db.Message);
            Assert.Equal("PGDMP", Head(file));

            Env.Exec("UPDATE m_sort_cd_yamato SET SORT_CD = 'X'");
            Env.Exec("INSERT INTO m_sort_cd_yamato (POSTAL_CD, SORT_CD) VALUES ('1000003', 'C')");
            // Rows were changed and one was added after the backup. The restore must bring back
            // exactly the backed-up rows, A and B in postal-code order.
            Assert.True(db.Restore(file, "m_sort_cd_yamato"), db.Message);
            Assert.Equal("A,B", Env.Query("SELECT STRING_AGG(SORT_CD, ',' ORDER BY POSTAL_CD) FROM m_sort_cd_yamato").Rows[0][0]);
        }

        [Fact]
        public void BadTableNamesAndMissingToolsAreRefused()
        {
            Database db = Database.GetInstance;
            // A hyphen or a leading digit makes the name invalid, and the name is refused before
            // any tool runs. Message repeats the rejected name.
            Assert.False(db.TableBackup("m-sort"));
            Assert.Equal("テーブル名が不正です。(m-sort)", db.Message);
            Assert.False(db.Restore("x.backup", "1abc"));
            Assert.Equal("テーブル名が不正です。(1abc)", db.Message);

            string bin = Config.GetInstance.DbBin;
            // Pointing DbBin at an empty folder makes both tools missing. The finally block
            // restores the path so later tests still find them.
            Config.GetInstance.DbBin = Env.TempDir();
            try
            {
                Assert.False(db.Backup());
                Assert.StartsWith("バックアップ実行ファイルが存在しません。", db.Message);
                Assert.False(db.Restore("x.backup", "m_sort_cd_yamato"));
                Assert.StartsWith("リストア実行ファイルが存在しません。", db.Message);
            }
            finally
            {
                Config.GetInstance.DbBin = bin;
            }
        }
    }
}
