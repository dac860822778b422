/*
 * Loads incoming text files into PostgreSQL, writes outgoing shipment result files, runs the dump
 * and restore tools, and records log rows, all through one connection kept per thread. Every SQL
 * helper opens the connection, runs one statement and calls Close in a finally block. Close does
 * nothing while a transaction is held, so every call between BeginTrans and Commit or RollBack
 * shares one session. Imports fill temporary tables by COPY and then call a database function.
 * Exports query rows, write files, mark rows as sent and rename the files into place after commit.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Forms;

using Npgsql;
using NpgsqlTypes;

namespace App
{
    /// <summary>
    /// Databaseクラス
    /// </summary>
    public sealed class Database : IDisposable
    {
        #region インスタンス

        /// <summary>
        /// Thread-static, so each thread sees its own value: an instance is never handed to another
        /// thread, and each thread builds its own on first access. The field is never reset in this
        /// class, not even by Dispose, so the same object is returned for the rest of the thread's
        /// life.
        /// </summary>
        [ThreadStatic]
        private static Database threadInstance;

        /// <summary>
        /// Null until Open builds a connection, and null again once Close releases it outside a
        /// transaction.
        /// </summary>
        private NpgsqlConnection Conn;
        /// <summary>
        /// A single command object is reused for every statement. Each SQL helper overwrites its
        /// text and clears its parameters before running, so parameters from one call never carry
        /// over into the next.
        /// </summary>
        private NpgsqlCommand Cmnd;
        /// <summary>
        /// Non-null only between BeginTrans and Commit or RollBack. Close checks this field and
        /// keeps the connection and command alive while it is set. That is what lets a series of
        /// helper calls share one transaction and its temporary tables.
        /// </summary>
        private NpgsqlTransaction Tran;

        /// <summary>
        /// スレッド毎のインスタンスを取得します
        /// </summary>
        public static Database GetInstance
        {
            get
            {
                // Delegates to the thread-local lookup, so two threads calling this get two
                // separate instances with separate connections.
                return GetThreadInstance();
            }
        }

        private static Database GetThreadInstance()
        {
            // Reads the thread-static field once into a local. On a thread that has not asked
            // before, the value is null.
            Database instance = threadInstance;

            if (instance == null)
            {
                // The constructor is private, so this is the only place an instance is created.
                // Connection settings are copied from configuration once, at creation; later
                // changes to configuration do not reach an instance already cached for this
                // thread.
                instance = new Database();
                instance.Server = Config.GetInstance.DbServer;
                instance.Port = Config.GetInstance.DbPort;
                instance.Sid = Config.GetInstance.DbSid;
                instance.Uid = Config.GetInstance.DbUid;
                instance.Pwd = Config.GetInstance.DbPwd;
                instance.ConnectTimeout = Config.GetInstance.DbConnectTimeout;
                instance.CommandTimeout = Config.GetInstance.DbCommandTimeout;
                // Stored only after every setting has been filled in, so each later call on this
                // thread returns the same fully configured object.
                threadInstance = instance;
            }

            return instance;
        }

        #endregion

        #region プロパティ

        /// <summary>サーバー</summary>
        public string Server { get; set; }
        /// <summary>ポート</summary>
        public int Port { get; set; }
        /// <summary>データベース名</summary>
        public string Sid { get; set; }
        /// <summary>ユーザー</summary>
        public string Uid { get; set; }
        /// <summary>パスワード</summary>
        public string Pwd { get; set; }
        /// <summary>接続タイムアウト</summary>
        public int ConnectTimeout { get; set; }
        /// <summary>コマンドタイムアウト</summary>
        public int CommandTimeout { get; set; }
        /// <summary>メッセージ</summary>
        public string Message { get; set; }
        /// <summary>COPYエラー内容</summary>
        public string CopyErrorInfo { get; set; }
        /// <summary>COPYエラー行</summary>
        public int CopyErrorLine { get; set; }
        /// <summary>接続状態</summary>
        public bool DbConnect { get; set; } = false;

        #endregion

        #region 入出力

        /// <summary>ファイル種別（受信）</summary>
        public FileDv RecvFileDv { get; set; }
        /// <summary>ファイル名（受信</summary>
        public string RecvFileNm { get; set; }
        /// <summary>処理結果（受信）</summary>
        public bool RecvResult { get; set; }

        #endregion

        #region 生成・破棄

        /// <summary>
        /// Private, so callers must go through GetInstance and receive the instance for their
        /// thread.
        /// </summary>
        private Database()
        {
        }

        /// <summary>
        /// リソースを解放します
        /// </summary>
        public void Dispose()
        {
            // The public path always passes true, so the transaction, connection and command are
            // all released.
            Dispose(true);
        }

        private void Dispose(bool disposing)
        {
            // The transaction is disposed and cleared before Close runs. Close only releases the
            // connection when no transaction is held, so without this step the connection would
            // stay open.
            if (disposing && Tran != null)
            {
                Tran.Dispose();
                Tran = null;
            }

            if (disposing)
            {
                // The transaction field was cleared just above, so this call always reaches the
                // branch that closes and disposes the connection and command.
                Close();
            }

            GC.SuppressFinalize(this);
        }

        #endregion

        #region 接続・トランザクション

        /// <summary>
        /// 接続を開きます
        /// </summary>
        public void Open()
        {
            // Cleared first. If building or opening the connection throws, the flag stays false
            // and the exception reaches the caller.
            DbConnect = false;

            // The command survives between calls only while a transaction stops Close from
            // clearing it. Otherwise a new one is created here.
            if (Cmnd == null)
            {
                Cmnd = new NpgsqlCommand();
            }

            // A new connection is built when none exists or the existing one is not open. An open
            // connection is reused, which is the case inside a transaction.
            if (Conn == null || Conn.State != ConnectionState.Open)
            {
                // Timeout is the connection timeout and CommandTimeout applies to each command,
                // both in seconds as Npgsql defines them. SslMode VerifyFull requires an encrypted
                // connection and checks both the server certificate and the host name.
                NpgsqlConnectionStringBuilder builder = new NpgsqlConnectionStringBuilder
                {
                    Host = Server,
                    Port = Port,
                    Username = Uid,
                    Password = Pwd,
                    Database = Sid,
                    Timeout = ConnectTimeout,
                    CommandTimeout = CommandTimeout,
                    SslMode = SslMode.VerifyFull
                };
                Conn = new NpgsqlConnection(builder.ConnectionString);
                // Open throws if it fails, so the command is never attached to an unopened
                // connection and DbConnect stays false.
                Conn.Open();
                Cmnd.Connection = Conn;
            }
            else if (Cmnd.Connection == null)
            {
                // Covers the case where the connection is already open but the command has no
                // connection yet; the command is attached to the existing session.
                Cmnd.Connection = Conn;
            }

            // Reached only after a connection is open and attached to the command.
            DbConnect = true;
        }

        /// <summary>
        /// 接続を閉じます（トランザクション中は閉じません）
        /// </summary>
        public void Close()
        {
            // While a transaction is active nothing is released. Helper methods that call Close in
            // their finally blocks therefore leave the session, and any temporary tables in it,
            // intact until Commit or RollBack.
            if (Tran == null)
            {
                if (Conn != null)
                {
                    Conn.Close();
                    Conn.Dispose();
                }

                if (Cmnd != null)
                {
                    Cmnd.Dispose();
                }

                // Both references are nulled so the next Open builds a fresh connection and
                // command.
                Conn = null;
                Cmnd = null;
            }
        }

        /// <summary>
        /// トランザクションを開始します
        /// </summary>
        public void BeginTrans()
        {
            // Opens the connection first. The transaction is started only once Open has returned,
            // which means the connection is open.
            Open();

            if (DbConnect)
            {
                // From here until Commit or RollBack, Close is a no-op, so every helper call runs
                // on this connection inside this transaction.
                Tran = Conn.BeginTransaction();
            }
        }

        /// <summary>
        /// コミットします
        /// </summary>
        public void Commit()
        {
            // With no transaction, the commit is skipped and the method only closes the
            // connection.
            if (Tran != null)
            {
                Tran.Commit();
                Tran.Dispose();
                // The field is cleared before Close so that Close actually releases the
                // connection.
                Tran = null;
            }

            Close();
        }

        /// <summary>
        /// ロールバックします
        /// </summary>
        public void RollBack()
        {
            // Rolling back also discards any temporary tables created in this transaction,
            // including those marked ON COMMIT DROP.
            if (Tran != null)
            {
                Tran.Rollback();
                Tran.Dispose();
                // Cleared before Close, as in Commit, so the connection is released.
                Tran = null;
            }

            Close();
        }

        #endregion

        #region SQL実行

        /// <summary>
        /// SQLを実行し結果を取得します
        /// </summary>
        public DataTable ExecuteGetReader(object poSql, BindParams poParams = null, bool logput = true)
        {
            // The SQL arrives as object so callers can pass either a StringBuilder or a string;
            // ToString gives the final text.
            string query = poSql.ToString();

            if (logput)
            {
                // Logs the compacted SQL followed by the parameter summary from BindParams.
                // Callers pass logput false for statements that must not appear in the log, such
                // as the log insert itself.
                Report(NoticeDv.Success, string.Format("{0}{1}", Conv(query), poParams?.GetString()));
            }

            try
            {
                // Opens a connection, or reuses the open one. Inside a transaction this is the
                // transaction's session.
                Open();

                if (!DbConnect)
                {
                    return new DataTable();
                }

                Cmnd.CommandText = query;
                Cmnd.CommandType = CommandType.Text;
                // Cleared every call because the command object is shared between calls.
                Cmnd.Parameters.Clear();

                if (poParams != null && poParams.Count > 0)
                {
                    // Parameters are added only when at least one exists, so ConvertParams is
                    // never reached with an empty list here.
                    Cmnd.Parameters.AddRange(ConvertParams(poParams));
                }

                NpgsqlDataAdapter adapter = new NpgsqlDataAdapter();
                DataSet ds = new DataSet();
                adapter.SelectCommand = Cmnd;
                // Fill runs the query and loads the result sets into the DataSet. Only the first
                // table is returned, so callers see only the first result set.
                adapter.Fill(ds);
                return ds.Tables[0];
            }
            finally
            {
                // Runs even when the query throws. Outside a transaction it releases the
                // connection; inside one it leaves the connection open.
                Close();
            }
        }

        /// <summary>
        /// SQLを実行します
        /// </summary>
        public int Execute(object poSql, BindParams poParams = null, bool logput = true)
        {
            // Same flow as ExecuteGetReader, but for statements whose affected-row count is the
            // result.
            string query = poSql.ToString();

            if (logput)
            {
                Report(NoticeDv.Success, string.Format("{0}{1}", Conv(query), poParams?.GetString()));
            }

            try
            {
                Open();

                Cmnd.CommandText = query;
                Cmnd.CommandType = CommandType.Text;
                Cmnd.Parameters.Clear();

                if (poParams != null && poParams.Count > 0)
                {
                    Cmnd.Parameters.AddRange(ConvertParams(poParams));
                }

                // Returns the number of affected rows that ExecuteNonQuery reports.
                return Cmnd.ExecuteNonQuery();
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// ファイルを一行ずつCOPYで取り込みます
        /// </summary>
        public void Copy(object poSql, string filepath, Encoding encode = null)
        {
            // Runs the COPY ... FROM STDIN statement once per input line rather than once per
            // file, so a failing line can be identified by its number.
            string copySql = poSql.ToString();
            Report(NoticeDv.Success, Conv(copySql));

            try
            {
                Open();

                Cmnd.CommandText = copySql;
                Cmnd.CommandType = CommandType.Text;

                string line = string.Empty;
                int lineNo = 0;
                CopyErrorInfo = line;
                CopyErrorLine = lineNo;

                if (encode == null)
                {
                    // Without an explicit encoding the file is read as UTF-8.
                    encode = Encoding.UTF8;
                }

                using (StreamReader reader = new StreamReader(filepath, encode))
                {
                    // ReadLine removes the line terminator, so each COPY receives exactly one line
                    // of text with no trailing newline.
                    while ((line = reader.ReadLine()) != null)
                    {
                        // Counting starts at 1: reading the first line makes lineNo 1.
                        lineNo++;

                        try
                        {
                            // Each line gets its own text import started with the same COPY
                            // statement. Disposing the writer at the end of the using block ends
                            // that COPY, and that is where a server-side rejection of the line
                            // appears.
                            using (TextWriter writer = Conn.BeginTextImport(copySql))
                            {
                                writer.Write(line);
                            }
                        }
                        catch (Exception ex)
                        {
                            // Records the server's message and the 1-based line number, then
                            // rethrows so the caller's rollback still runs. Example: if the third
                            // line is rejected, CopyErrorLine is 3 and the lines before it have
                            // already been sent within the caller's transaction.
                            CopyErrorInfo = ex.Message;
                            CopyErrorLine = lineNo;
                            throw;
                        }
                    }
                }
            }
            finally
            {
                Close();
            }
        }

        /// <summary>
        /// ファイルを一括でCOPYで取り込みます
        /// </summary>
        public void BulkCopy(object poSql, string filepath, Encoding encode = null)
        {
            // Unlike Copy, this method does not reset CopyErrorInfo or CopyErrorLine, so a failure
            // here leaves them holding whatever an earlier Copy call recorded.
            string copySql = poSql.ToString();
            Report(NoticeDv.Success, Conv(copySql));

            try
            {
                Open();

                Cmnd.CommandText = copySql;
                Cmnd.CommandType = CommandType.Text;

                if (encode == null)
                {
                    encode = Encoding.UTF8;
                }

                // One COPY carries the whole file. The file's own line breaks separate the rows,
                // and any rejected row aborts the entire load with no line number recorded.
                using (TextWriter writer = Conn.BeginTextImport(copySql))
                {
                    // The whole file is read into memory first, using UTF-8 when no encoding was
                    // passed.
                    writer.Write(File.ReadAllText(filepath, encode));
                }
            }
            finally
            {
                Close();
            }
        }

        #endregion

        #region ファイル処理

        /// <summary>
        /// ファイルを処理します
        /// </summary>
        public void Recv()
        {
            // Cleared so that a message from an earlier run is not reported for this one.
            Message = string.Empty;

            // Dispatches on RecvFileDv, reads the file named by RecvFileNm and stores the true or
            // false outcome in RecvResult; the text result goes to Message.
            switch (RecvFileDv)
            {
                case FileDv.SortCdYamato:
                    RecvResult = RecvSortCdYamato(RecvFileNm);
                    break;
                case FileDv.SortCdJp:
                    RecvResult = RecvSortCdJp(RecvFileNm);
                    break;
                case FileDv.SortCdSbs:
                    RecvResult = RecvSortCdSbs(RecvFileNm);
                    break;
                // This kind and the next share one loader. It receives the kind itself and
                // forwards it to the database function.
                case FileDv.SortCdSeinoIp:
                    RecvResult = RecvSortCdSeino(RecvFileNm, RecvFileDv);
                    break;
                case FileDv.SortCdSeinoTk:
                    RecvResult = RecvSortCdSeino(RecvFileNm, RecvFileDv);
                    break;
                case FileDv.Order:
                    RecvResult = RecvOrder(RecvFileNm);
                    break;
                default:
                    // An unrecognised kind loads nothing and reports failure, with the kind's
                    // value shown in the message.
                    Message = string.Format("未知のファイル種別です。({0})", RecvFileDv);
                    RecvResult = false;
                    break;
            }
        }

        /// <summary>
        /// 仕分ファイルを取り込みます。(ヤマト)
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private bool RecvSortCdYamato(string filename)
        {
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();
            DataTable dt;
            int copyCountTmpSortCd;
            int copyCountTmpSortCdInvalid;
            int resultInsertSortCdYamato;
            string resultInsertSortCdMessage;
            string strdq;
            string strHeader;

            // The transaction must begin before the temporary tables are created. With ON COMMIT
            // DROP they last only until the transaction ends, and the open transaction also stops
            // Close from dropping the session between the calls below.
            BeginTrans();

            try
            {
                #region TMP_SORT_CD

                // TMP_SORT_CD
                strdq = "','";
                // An empty header option means the COPY options below contain no HEADER clause.
                strHeader = string.Empty;

                sql.Clear();
                // Each copied field lands in DATA, and the server computes POSTAL_CD and SORT_CD
                // from fixed positions in it. SUBSTR(DATA, 2, 7) takes characters 2 to 8 and
                // SUBSTR(DATA, 13, 7) takes characters 13 to 19, counting from 1. ID numbers the
                // rows in load order starting at 1, and INVALID starts at 0.
                sql.Append("CREATE TEMPORARY TABLE TMP_SORT_CD");
                sql.Append("(");
                sql.Append("  DATA TEXT");
                sql.Append(", POSTAL_CD TEXT GENERATED ALWAYS AS (SUBSTR(DATA, 2, 7)) STORED");
                sql.Append(", SORT_CD   TEXT GENERATED ALWAYS AS (SUBSTR(DATA, 13, 7)) STORED");
                sql.Append(", ID SERIAL PRIMARY KEY");
                sql.Append(", INVALID INTEGER DEFAULT 0");
                sql.Append(")");
                sql.Append(" WITHOUT OIDS");
                sql.Append(" ON COMMIT DROP");
                Execute(sql, null);

                // TMP_SORT_CD_INVALID
                sql.Clear();
                // A second temporary table with only ID and INVALID columns, also dropped when the
                // transaction ends.
                sql.Append("CREATE TEMPORARY TABLE TMP_SORT_CD_INVALID");
                sql.Append("(");
                sql.Append("  ID INTEGER");
                sql.Append(", INVALID INTEGER");
                sql.Append(")");
                sql.Append(" WITHOUT OIDS");
                sql.Append(" ON COMMIT DROP");
                Execute(sql, null);

                // COPY
                sql.Clear();
                // Only DATA is listed; the generated, serial and default columns fill themselves.
                sql.Append("COPY TMP_SORT_CD");
                sql.Append("(");
                sql.Append("  DATA");
                sql.Append(")");
                sql.Append(" FROM STDIN (FORMAT csv, DELIMITER {0}{1})");
                // Format fills the delimiter and header placeholders, so the options read FORMAT
                // csv, DELIMITER ',' with no header clause. This kind is loaded line by line, so a
                // rejected line is reported with its number.
                Copy(string.Format(sql.ToString(), strdq, strHeader), filename);

                #endregion

                // RECV_SORT_CD_YAMATO
                sql.Clear();
                // The function receives the bare file name, without folders, and the entry
                // assembly name. The first four columns of its first row are read below.
                sql.Append("SELECT * FROM RECV_SORT_CD_YAMATO(:p1, :p2)");

                bp.Clear();
                bp.Append("p1", DbParameterType.Varchar, Path.GetFileName(filename));
                bp.Append("p2", DbParameterType.Varchar, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
                dt = ExecuteGetReader(sql, bp);

                // Reads the first row directly, so the function must return at least one row with
                // four columns. An empty result throws here and the catch block rolls back.
                copyCountTmpSortCd = Util.GetInt(dt.Rows[0][0]);
                copyCountTmpSortCdInvalid = Util.GetInt(dt.Rows[0][1]);
                resultInsertSortCdYamato = Util.GetInt(dt.Rows[0][2]);
                resultInsertSortCdMessage = Util.GetStr(dt.Rows[0][3]);

                // Commits even when invalid rows were reported. This drops the temporary tables
                // and releases the connection.
                Commit();
                Message = resultInsertSortCdMessage;

                // Returns true only when the second returned value is 0. Otherwise the load is
                // still committed, but the caller sees false, with the function's message in
                // Message.
                return copyCountTmpSortCdInvalid == 0;
            }
            catch (Exception ex)
            {
                // Any exception from table creation, COPY, the function call or the commit ends up
                // here. It is logged, the transaction is rolled back, and the message combines the
                // text attached to the file kind with the exception message.
                Logger.Output(NoticeDv.Failure, ex);
                RollBack();
                Message = string.Format("{0}取込失敗({1})", EnumAttribute.GetAttr(FileDv.SortCdYamato), ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 仕分ファイルを取り込みます。(JP)
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private bool RecvSortCdJp(string filename)
        {
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();
            DataTable dt;
            int copyCountTmpSortCd;
            int copyCountTmpSortCdInvalid;
            int resultInsertSortCdJp;
            string resultInsertSortCdMessage;

            // Same transaction pattern as the other loaders: the temporary tables live only inside
            // this transaction.
            BeginTrans();

            try
            {
                #region TMP_SORT_CD

                // TMP_SORT_CD
                sql.Clear();
                // Columns are declared in the same order as the fields on each line. Every field
                // is kept as TEXT, and conversion and checking are left to the database function.
                sql.Append("CREATE TEMPORARY TABLE TMP_SORT_CD");
                sql.Append("(");
                sql.Append("  JP_INDUSTRY_CD TEXT");
                sql.Append(", POSTAL_CD TEXT");
                sql.Append(", JP_SHOP_CD TEXT");
                sql.Append(", SORT_CD TEXT");
                sql.Append(", JP_PREF_CD TEXT");
                sql.Append(", JP_CITY_CD TEXT");
                sql.Append(", JP_AUXI_CD TEXT");
                sql.Append(", JP_BLOCK_CD TEXT");
                sql.Append(", JP_DV01 TEXT");
                sql.Append(", JP_DV02 TEXT");
                sql.Append(", JP_DV03 TEXT");
                sql.Append(", JP_DISTANCE TEXT");
                sql.Append(", JP_DV04 TEXT");
                sql.Append(", ID SERIAL PRIMARY KEY");
                sql.Append(", INVALID INTEGER DEFAULT 0");
                sql.Append(")");
                sql.Append(" WITHOUT OIDS");
                sql.Append(" ON COMMIT DROP");
                // Creates the staging table. Because of ON COMMIT DROP, it disappears again at
                // Commit or RollBack.
                Execute(sql, null);

                // TMP_SORT_CD_INVALID
                sql.Clear();
                sql.Append("CREATE TEMPORARY TABLE TMP_SORT_CD_INVALID");
                sql.Append("(");
                sql.Append("  ID INTEGER");
                sql.Append(", INVALID INTEGER");
                sql.Append(")");
                sql.Append(" WITHOUT OIDS");
                sql.Append(" ON COMMIT DROP");
                Execute(sql, null);

                // COPY
                sql.Clear();
                // The COPY column list matches the declared columns, so each line must supply
                // exactly thirteen fields.
                sql.Append("COPY TMP_SORT_CD");
                sql.Append("(");
                sql.Append("  JP_INDUSTRY_CD");
                sql.Append(", POSTAL_CD");
                sql.Append(", JP_SHOP_CD");
                sql.Append(", SORT_CD");
                sql.Append(", JP_PREF_CD");
                sql.Append(", JP_CITY_CD");
                sql.Append(", JP_AUXI_CD");
                sql.Append(", JP_BLOCK_CD");
                sql.Append(", JP_DV01");
                sql.Append(", JP_DV02");
                sql.Append(", JP_DV03");
                sql.Append(", JP_DISTANCE");
                sql.Append(", JP_DV04");
                sql.Append(")");
                sql.Append(" FROM STDIN (FORMAT csv, DELIMITER {0}{1})");
                // This kind is loaded with a single COPY. No encoding is passed, so the file is
                // read as UTF-8.
                BulkCopy(string.Format(sql.ToString(), "','", string.Empty), filename);
                // 一行目削除
                sql.Clear();
                // Deletes the row with ID 1 after loading. The serial starts at 1 in this freshly
                // created table, so ID 1 is always the first line of the file, and that line is
                // discarded before the database function runs.
                sql.Append("DELETE FROM TMP_SORT_CD WHERE ID = 1");
                Execute(sql, null);

                #endregion

                // RECV_SORT_CD_JP
                sql.Clear();
                // Same two arguments as the other sort-code loaders: the bare file name and the
                // entry assembly name.
                sql.Append("SELECT * FROM RECV_SORT_CD_JP(:p1, :p2)");
                bp.Clear();
                bp.Append("p1", DbParameterType.Varchar, Path.GetFileName(filename));
                bp.Append("p2", DbParameterType.Varchar, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
                dt = ExecuteGetReader(sql, bp);

                copyCountTmpSortCd = Util.GetInt(dt.Rows[0][0]);
                copyCountTmpSortCdInvalid = Util.GetInt(dt.Rows[0][1]);
                resultInsertSortCdJp = Util.GetInt(dt.Rows[0][2]);
                resultInsertSortCdMessage = Util.GetStr(dt.Rows[0][3]);

                // The commit happens before the invalid count is checked, so rows the function
                // stored are kept either way.
                Commit();
                Message = resultInsertSortCdMessage;

                // False means some rows were judged invalid even though the commit succeeded.
                return copyCountTmpSortCdInvalid == 0;
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);
                RollBack();
                Message = string.Format("{0}取込失敗({1})", EnumAttribute.GetAttr(FileDv.SortCdJp), ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 仕分ファイルを取り込みます。(SBS)
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private bool RecvSortCdSbs(string filename)
        {
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();
            DataTable dt;
            int copyCountTmpSortCd;
            int copyCountTmpSortCdInvalid;
            int resultInsertSortCdSbs;
            string resultInsertSortCdMessage;

            // Opens the session and transaction that the temporary tables below depend on.
            BeginTrans();

            try
            {
                #region TMP_SORT_CD

                // TMP_SORT_CD
                sql.Clear();
                // Ten text columns take the ten fields of each line. ID and INVALID are filled by
                // the server.
                sql.Append("CREATE TEMPORARY TABLE TMP_SORT_CD");
                sql.Append("(");
                sql.Append("  SB_JIS_CD TEXT");
                sql.Append(", POSTAL_CD TEXT");
                sql.Append(", SB_PREF TEXT");
                sql.Append(", SB_CITY TEXT");
                sql.Append(", SB_CITY_KA TEXT");
                sql.Append(", SB_AUXI TEXT");
                sql.Append(", SB_AUXI_KA TEXT");
                sql.Append(", SORT_CD TEXT");
                sql.Append(", SB_SOKU_OK TEXT");
                sql.Append(", SB_YOKU_OK TEXT");
                sql.Append(", ID SERIAL PRIMARY KEY");
                sql.Append(", INVALID INTEGER DEFAULT 0");
                sql.Append(")");
                sql.Append(" WITHOUT OIDS");
                sql.Append(" ON COMMIT DROP");
                Execute(sql, null);

                // TMP_SORT_CD_INVALID
                sql.Clear();
                sql.Append("CREATE TEMPORARY TABLE TMP_SORT_CD_INVALID");
                sql.Append("(");
                sql.Append("  ID INTEGER");
                sql.Append(", INVALID INTEGER");
                sql.Append(")");
                sql.Append(" WITHOUT OIDS");
                sql.Append(" ON COMMIT DROP");
                Execute(sql, null);

                // COPY
                sql.Clear();
                sql.Append("COPY TMP_SORT_CD");
                sql.Append("(");
                sql.Append("  SB_JIS_CD");
                sql.Append(", POSTAL_CD");
                sql.Append(", SB_PREF");
                sql.Append(", SB_CITY");
                sql.Append(", SB_CITY_KA");
                sql.Append(", SB_AUXI");
                sql.Append(", SB_AUXI_KA");
                sql.Append(", SORT_CD");
                sql.Append(", SB_SOKU_OK");
                sql.Append(", SB_YOKU_OK");
                sql.Append(")");
                sql.Append(" FROM STDIN (FORMAT csv, DELIMITER {0}{1})");
                // Loaded in a single COPY and read as Shift-JIS, so the file must be in that
                // encoding for its text to arrive intact.
                BulkCopy(string.Format(sql.ToString(), "','", string.Empty), filename, Encoding.GetEncoding("Shift-JIS"));
                // 一行目削除
                sql.Clear();
                // As in the other single-COPY loaders, the first line of the file (ID 1) is
                // removed before the function runs.
                sql.Append("DELETE FROM TMP_SORT_CD WHERE ID = 1");
                Execute(sql, null);

                #endregion

                // RECV_SORT_CD_SBS
                sql.Clear();
                sql.Append("SELECT * FROM RECV_SORT_CD_SBS(:p1, :p2)");
                bp.Clear();
                bp.Append("p1", DbParameterType.Varchar, Path.GetFileName(filename));
                bp.Append("p2", DbParameterType.Varchar, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
                dt = ExecuteGetReader(sql, bp);

                copyCountTmpSortCd = Util.GetInt(dt.Rows[0][0]);
                copyCountTmpSortCdInvalid = Util.GetInt(dt.Rows[0][1]);
                resultInsertSortCdSbs = Util.GetInt(dt.Rows[0][2]);
                resultInsertSortCdMessage = Util.GetStr(dt.Rows[0][3]);

                Commit();
                Message = resultInsertSortCdMessage;

                return copyCountTmpSortCdInvalid == 0;
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);
                RollBack();
                // The failure message names this loader's fixed kind.
                Message = string.Format("{0}取込失敗({1})", EnumAttribute.GetAttr(FileDv.SortCdSbs), ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 仕分ファイルを取り込みます。(西濃)
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private bool RecvSortCdSeino(string filename, FileDv fileDv)
        {
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();
            DataTable dt;
            int copyCountTmpSortCd;
            int copyCountTmpSortCdInvalid;
            int resultInsertSortCdSeino;
            string resultInsertSortCdMessage;

            // Opens the transaction that keeps the staging tables and the session alive until the
            // commit.
            BeginTrans();

            try
            {
                #region TMP_SORT_CD

                // TMP_SORT_CD
                sql.Clear();
                // The COPY list below names ten columns, so every line must have exactly ten
                // fields; DUMMY takes the tenth.
                sql.Append("CREATE TEMPORARY TABLE TMP_SORT_CD");
                sql.Append("(");
                sql.Append("  POSTAL_CD TEXT");
                sql.Append(", SORT_CD TEXT");
                sql.Append(", SN_SEINO_SHOP_CD TEXT");
                sql.Append(", SN_SEINO_SHOP_NM TEXT");
                sql.Append(", SN_CREATE_DATE TEXT");
                sql.Append(", SN_JIS_CITY_CD TEXT");
                sql.Append(", SN_JIS_PREF_NM TEXT");
                sql.Append(", SN_JIS_CITY_NM TEXT");
                sql.Append(", SN_TRACK_CD TEXT");
                sql.Append(", DUMMY TEXT");
                sql.Append(", ID SERIAL PRIMARY KEY");
                sql.Append(", INVALID INTEGER DEFAULT 0");
                sql.Append(")");
                sql.Append(" WITHOUT OIDS");
                sql.Append(" ON COMMIT DROP");
                Execute(sql, null);

                // TMP_SORT_CD_INVALID
                sql.Clear();
                sql.Append("CREATE TEMPORARY TABLE TMP_SORT_CD_INVALID");
                sql.Append("(");
                sql.Append("  ID INTEGER");
                sql.Append(", INVALID INTEGER");
                sql.Append(")");
                sql.Append(" WITHOUT OIDS");
                sql.Append(" ON COMMIT DROP");
                Execute(sql, null);

                // COPY
                sql.Clear();
                sql.Append("COPY TMP_SORT_CD");
                sql.Append("(");
                sql.Append("  POSTAL_CD");
                sql.Append(", SORT_CD");
                sql.Append(", SN_SEINO_SHOP_CD");
                sql.Append(", SN_SEINO_SHOP_NM");
                sql.Append(", SN_CREATE_DATE");
                sql.Append(", SN_JIS_CITY_CD");
                sql.Append(", SN_JIS_PREF_NM");
                sql.Append(", SN_JIS_CITY_NM");
                sql.Append(", SN_TRACK_CD");
                sql.Append(", DUMMY");
                sql.Append(")");
                sql.Append(" FROM STDIN (FORMAT csv, DELIMITER {0}{1})");
                // Loaded in one COPY as Shift-JIS. No row is deleted afterwards, so the first line
                // of this file is kept as data.
                BulkCopy(string.Format(sql.ToString(), "','", string.Empty), filename, Encoding.GetEncoding("Shift-JIS"));

                #endregion

                // RECV_SORT_CD_SEINO
                sql.Clear();
                sql.Append("SELECT * FROM RECV_SORT_CD_SEINO(:p1, :p2, :p3)");
                bp.Clear();
                bp.Append("p1", DbParameterType.Varchar, Path.GetFileName(filename));
                bp.Append("p2", DbParameterType.Varchar, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
                // The file kind is passed as its numeric enum value. It is the only argument that
                // differs between the two kinds sharing this loader.
                bp.Append("p3", DbParameterType.Numeric, (int)fileDv);
                dt = ExecuteGetReader(sql, bp);

                copyCountTmpSortCd = Util.GetInt(dt.Rows[0][0]);
                copyCountTmpSortCdInvalid = Util.GetInt(dt.Rows[0][1]);
                resultInsertSortCdSeino = Util.GetInt(dt.Rows[0][2]);
                resultInsertSortCdMessage = Util.GetStr(dt.Rows[0][3]);

                Commit();
                Message = resultInsertSortCdMessage;

                // Returns true only when the function reports no invalid rows.
                return copyCountTmpSortCdInvalid == 0;

            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);
                RollBack();
                // The failure message uses the passed kind, so it names whichever of the two
                // variants was being loaded.
                Message = string.Format("{0}取込失敗({1})", EnumAttribute.GetAttr(fileDv), ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 受注ファイルを取り込みます。(共通)
        /// </summary>
        /// <param name="filename"></param>
        /// <returns></returns>
        private bool RecvOrder(string filename)
        {
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();
            DataTable dt;
            int copyCountTmpOrder;
            int copyCountTmpOrderInvalid;
            int resultInsertTOrder;
            string resultInsertOrderMessage;
            string strdq;
            string strHeader;

            // The transaction keeps TMP_ORDER and TMP_ORDER_INVALID alive until the commit or
            // rollback below.
            BeginTrans();

            try
            {
                #region TMP_ORDER

                // TMP_ORDER
                strdq = "','";
                strHeader = string.Empty;

                sql.Clear();
                // Every order field is held as VARCHAR. ID and INVALID are added, as in the
                // sort-code staging tables.
                sql.Append("CREATE TEMPORARY TABLE TMP_ORDER");
                sql.Append("(");
                sql.Append("  REFERENCE_ID VARCHAR");
                sql.Append(", CARRIER_CODE VARCHAR");
                sql.Append(", RECIPIENT_COMPANY VARCHAR");
                sql.Append(", RECIPIENT_DEPARTMENT VARCHAR");
                sql.Append(", RECIPIENT_NAME VARCHAR");
                sql.Append(", RECIPIENT_SLIP_NAME VARCHAR");
                sql.Append(", RECIPIENT_ZIP_CODE VARCHAR");
                sql.Append(", RECIPIENT_PREFECTURE VARCHAR");
                sql.Append(", RECIPIENT_CITY VARCHAR");
                sql.Append(", RECIPIENT_ADDRESS1 VARCHAR");
                sql.Append(", RECIPIENT_ADDRESS2 VARCHAR");
                sql.Append(", RECIPIENT_PHONE_NUMBER VARCHAR");
                sql.Append(", SENDER_COMPANY VARCHAR");
                sql.Append(", SENDER_DEPARTMENT VARCHAR");
                sql.Append(", SENDER_NAME VARCHAR");
                sql.Append(", SENDER_SLIP_NAME VARCHAR");
                sql.Append(", SENDER_ZIP_CODE VARCHAR");
                sql.Append(", SENDER_PREFECTURE VARCHAR");
                sql.Append(", SENDER_CITY VARCHAR");
                sql.Append(", SENDER_ADDRESS1 VARCHAR");
                sql.Append(", SENDER_ADDRESS2 VARCHAR");
                sql.Append(", SENDER_PHONE_NUMBER VARCHAR");
                sql.Append(", ARRIVAL_DATE VARCHAR");
                sql.Append(", ARRIVAL_TIME_SECTION VARCHAR");
                sql.Append(", SLIP_ITEM_NAME VARCHAR");
                sql.Append(", SLIP_NOTE VARCHAR");
                sql.Append(", RETURN_ZIP_CODE VARCHAR");
                sql.Append(", RETURN_ADDRESS VARCHAR");
                sql.Append(", RETURN_NAME VARCHAR");
                sql.Append(", DELIVERY_SERVICE VARCHAR");
                sql.Append(", BOXES_YAMATO VARCHAR");
                sql.Append(", BOXES_JP VARCHAR");
                sql.Append(", BOXES_SBS VARCHAR");
                sql.Append(", BOXES_SEINO VARCHAR");
                sql.Append(", ID SERIAL PRIMARY KEY");
                sql.Append(", INVALID INTEGER DEFAULT 0");
                sql.Append(")");
                sql.Append(" WITHOUT OIDS");
                sql.Append(" ON COMMIT DROP");
                Execute(sql, null);

                // TMP_ORDER_INVALID
                sql.Clear();
                sql.Append("CREATE TEMPORARY TABLE TMP_ORDER_INVALID");
                sql.Append("(");
                sql.Append("  ID INTEGER");
                sql.Append(", INVALID INTEGER");
                sql.Append(")");
                sql.Append(" WITHOUT OIDS");
                sql.Append(" ON COMMIT DROP");
                Execute(sql, null);

                // COPY
                sql.Clear();
                // Each line must supply exactly as many fields as this column list names, in this
                // order.
                sql.Append("COPY TMP_ORDER");
                sql.Append("(");
                sql.Append(" REFERENCE_ID");
                sql.Append(", CARRIER_CODE");
                sql.Append(", RECIPIENT_COMPANY");
                sql.Append(", RECIPIENT_DEPARTMENT");
                sql.Append(", RECIPIENT_NAME");
                sql.Append(", RECIPIENT_SLIP_NAME");
                sql.Append(", RECIPIENT_ZIP_CODE");
                sql.Append(", RECIPIENT_PREFECTURE");
                sql.Append(", RECIPIENT_CITY");
                sql.Append(", RECIPIENT_ADDRESS1");
                sql.Append(", RECIPIENT_ADDRESS2");
                sql.Append(", RECIPIENT_PHONE_NUMBER");
                sql.Append(", SENDER_COMPANY");
                sql.Append(", SENDER_DEPARTMENT");
                sql.Append(", SENDER_NAME");
                sql.Append(", SENDER_SLIP_NAME");
                sql.Append(", SENDER_ZIP_CODE");
                sql.Append(", SENDER_PREFECTURE");
                sql.Append(", SENDER_CITY");
                sql.Append(", SENDER_ADDRESS1");
                sql.Append(", SENDER_ADDRESS2");
                sql.Append(", SENDER_PHONE_NUMBER");
                sql.Append(", ARRIVAL_DATE");
                sql.Append(", ARRIVAL_TIME_SECTION");
                sql.Append(", SLIP_ITEM_NAME");
                sql.Append(", SLIP_NOTE");
                sql.Append(", RETURN_ZIP_CODE");
                sql.Append(", RETURN_ADDRESS");
                sql.Append(", RETURN_NAME");
                sql.Append(", DELIVERY_SERVICE");
                sql.Append(", BOXES_YAMATO");
                sql.Append(", BOXES_JP");
                sql.Append(", BOXES_SBS");
                sql.Append(")");
                sql.Append(" FROM STDIN (FORMAT csv, DELIMITER {0}{1})");
                // Order files are loaded line by line and read as Shift-JIS. If a line is
                // rejected, CopyErrorLine holds its number.
                Copy(string.Format(sql.ToString(), strdq, strHeader), filename, Encoding.GetEncoding("Shift-JIS"));
                // 一行目削除
                sql.Clear();
                // Drops the first line of the file, which always has ID 1 in the new table.
                sql.Append("DELETE FROM TMP_ORDER WHERE ID = 1");
                Execute(sql, null);

                #endregion

                // RECV_ORDER
                sql.Clear();
                // The order function returns its four values in the same layout as the sort-code
                // functions.
                sql.Append("SELECT * FROM RECV_ORDER(:p1, :p2)");
                bp.Clear();
                bp.Append("p1", DbParameterType.Varchar, Path.GetFileName(filename));
                bp.Append("p2", DbParameterType.Varchar, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
                dt = ExecuteGetReader(sql, bp);

                copyCountTmpOrder = Util.GetInt(dt.Rows[0][0]);
                copyCountTmpOrderInvalid = Util.GetInt(dt.Rows[0][1]);
                resultInsertTOrder = Util.GetInt(dt.Rows[0][2]);
                resultInsertOrderMessage = Util.GetStr(dt.Rows[0][3]);

                Commit();
                Message = resultInsertOrderMessage;

                // True only when no order row was counted as invalid.
                return copyCountTmpOrderInvalid == 0;
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);
                RollBack();
                Message = string.Format("{0}取込失敗({1})", EnumAttribute.GetAttr(FileDv.Order), ex.Message);
                return false;
            }
        }

        #endregion

        #region 出力

        /// <summary>
        /// 出荷実績ファイル作成【ヤマト】
        /// </summary>
        public bool SendResultYamato(string shipDate01, string shipDate02, int sendSt, int procNo, int lineNo, string userPath = "")
        {
            // Reset before any early return, so callers always see this run's outcome.
            Message = string.Empty;
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();
            DataTable dt;
            Encoding encode;
            int cnt = 0;
            int page = 1;
            List<Tuple<string, string>> devFiles = new List<Tuple<string, string>>();
            List<Tuple<string, string>> mntFiles = new List<Tuple<string, string>>();
            string sep = ",";
            string crlf = Environment.NewLine;
            string savePath;
            string sendPath;
            string sendFile;
            string sendFileNm;
            string devFile;
            string devFilePath;
            string mntFileNm;
            string mntFile;
            string mntFilePath;
            string devTemp;
            string devTempPath;
            string devTempPublish;
            string mntTemp;
            string mntTempPath;
            string mntTempPublish;

            #region  データ抽出事前チェック

            // Pre-check outside any transaction. It looks for at least one T_PRINT row with
            // shipping code 1, WORK_ST 1 and the requested SEND_ST, with SHIP_DATE between the two
            // bound values.
            sql.Clear();
            sql.Append("SELECT 1");
            sql.Append("  FROM T_PRINT");
            sql.Append(" WHERE SHIP_CD = :p1");
            sql.Append("   AND WORK_ST = :p2");
            sql.Append("   AND SEND_ST = :p3");
            sql.Append("   AND SHIP_DATE BETWEEN :p4 AND :p5");
            // A process or line number of 0 switches that filter off. With procNo 0 the condition
            // becomes PROC_NO = PROC_NO, which holds for every row with a non-null value. With
            // procNo 3, only rows with PROC_NO 3 match.
            sql.Append("   AND PROC_NO = CASE WHEN :p6 = 0 THEN PROC_NO ELSE :p6 END");
            sql.Append("   AND LINE_NO = CASE WHEN :p7 = 0 THEN LINE_NO ELSE :p7 END");
            sql.Append(" LIMIT 1");

            bp.Clear();
            bp.Append("p1", DbParameterType.Numeric, 1);
            bp.Append("p2", DbParameterType.Numeric, 1);
            bp.Append("p3", DbParameterType.Numeric, sendSt);
            bp.Append("p4", DbParameterType.Varchar, shipDate01);
            bp.Append("p5", DbParameterType.Varchar, shipDate02);
            bp.Append("p6", DbParameterType.Numeric, procNo);
            bp.Append("p7", DbParameterType.Numeric, lineNo);
            dt = ExecuteGetReader(sql, bp);
            // Finding no rows is not an error. Message gets a warning text looked up by key, and
            // the method returns true without opening a transaction or writing files.
            if (dt.Rows.Count == 0)
            {
                Message = Messages.GetInstance.GetMessage("MSG_W_90001");
                return true;
            }
            #endregion

            #region 変数設定
            // Both files for this kind are written in Shift_JIS.
            encode = Encoding.GetEncoding("Shift_JIS");

            // 保存先
            savePath = Path.Combine(Session.GetInstance.SystemInfo.YmSaveFolder, DateTime.Now.ToString("yyyyMMdd"));
            // 送信先
            sendPath = userPath == string.Empty ? Session.GetInstance.SystemInfo.YmSendFolder : userPath;
            // ファイル名
            sendFile = string.Format("{1}_{0}", Session.GetInstance.SystemInfo.YmSendFileNm, DateTime.Now.ToString("yyyyMMddHHmmss"));
            // The archive file under savePath, which has one subfolder per day named yyyyMMdd,
            // gets a yyyyMMddHHmmss_ prefix so separate runs produce separate files. The file in
            // the send folder uses the plain configured name.
            sendFileNm = string.Format("{0}", Session.GetInstance.SystemInfo.YmSendFileNm);

            // An empty userPath selects the configured send folder; any other value is used as the
            // folder as given.
            devFile = Path.Combine(savePath, sendFile);
            devFilePath = Path.Combine(sendPath, sendFileNm);

            // The report file name starts with the current month and day, without leading zeros,
            // followed by a fixed suffix. Its archive copy gets the same timestamp prefix.
            mntFileNm = string.Format("{0}出荷報告／ラクスル分.CSV", DateTime.Now.ToString("M月d日"));
            mntFile = Path.Combine(savePath, string.Format("{1}_{0}", mntFileNm, DateTime.Now.ToString("yyyyMMddHHmmss")));
            mntFilePath = Path.Combine(sendPath, mntFileNm);

            #endregion

            #region データ抽出・出荷実績ファイル作成

            // One transaction covers extraction, file writing and the status update, so a failure
            // in any of these undoes the update.
            BeginTrans();

            try
            {
                // フォルダ作成
                if (!Directory.Exists(savePath)) Directory.CreateDirectory(savePath);
                // The send folder is created if missing, including one supplied by the caller.
                if (!Directory.Exists(sendPath)) Directory.CreateDirectory(sendPath);

                // データ抽出
                sql.Clear();
                // The database function takes the same filters as the pre-check except the
                // shipping code. Its column order defines the file layout, and UpdatePrintForSend
                // later needs a DELV_NO column in this same result.
                sql.Append("SELECT * FROM GET_RESULT_YAMATO(:p1, :p2, :p3, :p4, :p5)");
                bp.Clear();
                bp.Append("p1", DbParameterType.Varchar, shipDate01);
                bp.Append("p2", DbParameterType.Varchar, shipDate02);
                bp.Append("p3", DbParameterType.Numeric, sendSt);
                bp.Append("p4", DbParameterType.Numeric, procNo);
                bp.Append("p5", DbParameterType.Numeric, lineNo);
                dt = ExecuteGetReader(sql, bp);

                cnt = dt.Rows.Count;
                page = 1;

                // page is set to 1, so the loop runs exactly once.
                for (int pageIndex = 1; pageIndex <= page; pageIndex++)
                {
                    int col;
                    // With pageIndex 1, start is (1 - 1) * 1000 = 0 and end is the row count, so
                    // every row is written in the single pass.
                    int start = (pageIndex - 1) * 1000;
                    int end = cnt;

                    // 出力
                    // 出荷実績ファイル
                    devTemp = devFile;
                    devTempPath = devFilePath;
                    // Each published file is first written beside its final name with a .tmp
                    // suffix.
                    devTempPublish = devTempPath + ".tmp";
                    mntTemp = mntFile;
                    mntTempPath = mntFilePath;
                    // The same .tmp naming is used for the report file.
                    mntTempPublish = mntTempPath + ".tmp";

                    // 出荷実績ファイルの作成
                    using (StreamWriter sw = new StreamWriter(devTemp, true, encode))
                    {
                        // Every column is written as its ToString text, separated by commas and
                        // followed by the platform newline. The writer is opened in append mode,
                        // so an existing file with the same timestamped name is extended rather
                        // than replaced.
                        for (int rowIndex = start; rowIndex < end; rowIndex++)
                        {
                            DataRow dr = dt.Rows[rowIndex];
                            for (col = 0; col < dt.Columns.Count; col++)
                            {
                                sw.Write(dr[col].ToString());
                                if (col < dt.Columns.Count - 1) sw.Write(sep);
                            }
                            sw.Write(crlf);
                        }
                    }

                    // 出荷報告ファイルの作成
                    using (StreamWriter sw = new StreamWriter(mntTemp, true, encode))
                    {
                        // The report file is built from the same extracted rows as the result
                        // file.
                        for (int rowIndex = start; rowIndex < end; rowIndex++)
                        {
                            DataRow dr = dt.Rows[rowIndex];

                            // Each report row carries three fields, taken from columns 0, 1 and
                            // 23, so the result must have at least 24 columns.
                            sw.Write(dr[0].ToString());
                            sw.Write(sep);
                            sw.Write(dr[1].ToString());
                            sw.Write(sep);
                            sw.Write(dr[23].ToString());
                            sw.Write(crlf);
                        }
                    }

                    // 送信先へ一時ファイルとしてコピー
                    Util.CopyFile(devTemp, devTempPublish);
                    Util.CopyFile(mntTemp, mntTempPublish);

                    // Each pair records the .tmp path and its final path, for use by both the
                    // publish loops and the cleanup loops.
                    devFiles.Add(Tuple.Create(devTempPublish, devTempPath));
                    mntFiles.Add(Tuple.Create(mntTempPublish, mntTempPath));
                }

                // 出荷実績ファイルからフラグ更新
                UpdatePrintForSend(1, dt, userPath == string.Empty ? 2 : 1);
                // Just before this, SEND_ST was set to 2 for a default-folder run and to 1 for a
                // run with a caller-supplied path. Committing makes that change permanent and
                // releases the connection.
                Commit();
            }
            catch (Exception ex)
            {
                // The rollback undoes the status update. Only the .tmp copies recorded in the
                // lists are deleted; the archive files under savePath are left in place.
                Logger.Output(NoticeDv.Failure, ex);
                RollBack();

                // ファイル削除
                foreach (Tuple<string, string> removeFile in devFiles) Util.DeleteFile(removeFile.Item1);
                foreach (Tuple<string, string> removeFile in mntFiles) Util.DeleteFile(removeFile.Item1);
                Message = string.Format("出荷実績ファイル作成失敗[ヤマト]({0})", ex.Message);
                return false;
            }
            #endregion

            #region ファイル公開

            try
            {
                // Publishes by moving each .tmp file onto its final name, the report file before
                // the result file.
                foreach (Tuple<string, string> publishFile in mntFiles) Util.MoveFile(publishFile.Item1, publishFile.Item2);
                foreach (Tuple<string, string> publishFile in devFiles) Util.MoveFile(publishFile.Item1, publishFile.Item2);
                // The success message includes the number of rows written.
                Message = string.Format("出荷実績ファイル作成完了[ヤマト]({0}行)", cnt);
                return true;
            }
            catch (Exception ex)
            {
                // Publishing happens after the commit, so a failure here leaves the rows marked as
                // sent. The block below opens a new transaction and writes the caller's original
                // sendSt back onto the same delivery numbers.
                Logger.Output(NoticeDv.Failure, ex);

                // フラグを元に戻す
                try
                {
                    BeginTrans();
                    UpdatePrintForSend(1, dt, sendSt);
                    Commit();
                }
                catch (Exception exRestore)
                {
                    // If restoring the status also fails, the error is only logged. The method
                    // still deletes the .tmp files and reports the publish failure.
                    Logger.Output(NoticeDv.Failure, exRestore);
                    RollBack();
                }

                // ファイル削除
                foreach (Tuple<string, string> removeFile in devFiles) Util.DeleteFile(removeFile.Item1);
                foreach (Tuple<string, string> removeFile in mntFiles) Util.DeleteFile(removeFile.Item1);
                // Reported as a publish failure, distinct from the creation failure above, so the
                // two stages can be told apart.
                Message = string.Format("出荷実績ファイル公開失敗[ヤマト]({0})", ex.Message);
                return false;
            }

            #endregion
        }

        /// <summary>
        /// 出荷実績ファイル作成【JP】
        /// </summary>
        public bool SendResultJp(string shipDate01, string shipDate02, int sendSt, int procNo, int lineNo, string userPath = "")
        {
            // Reset before the early return, so an empty result still reports its own warning.
            Message = string.Empty;
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();
            DataTable dt;
            Encoding encode;
            int cnt = 0;
            string sep = ",";
            string crlf = Environment.NewLine;
            string savePath;
            string sendPath;
            string sendFile;
            string sendFileNm;
            string sendFileFull;
            string sendFilePath;
            string sendFileTemp;
            
            #region  データ抽出事前チェック

            sql.Clear();
            sql.Append("SELECT 1");
            sql.Append("  FROM T_PRINT");
            sql.Append(" WHERE SHIP_CD = :p1");
            sql.Append("   AND WORK_ST = :p2");
            sql.Append("   AND SEND_ST = :p3");
            sql.Append("   AND SHIP_DATE BETWEEN :p4 AND :p5");
            sql.Append("   AND PROC_NO = CASE WHEN :p6 = 0 THEN PROC_NO ELSE :p6 END");
            sql.Append("   AND LINE_NO = CASE WHEN :p7 = 0 THEN LINE_NO ELSE :p7 END");
            sql.Append(" LIMIT 1");

            bp.Clear();
            // Same pre-check as the other exports, with shipping code 2.
            bp.Append("p1", DbParameterType.Numeric, 2);
            bp.Append("p2", DbParameterType.Numeric, 1);
            bp.Append("p3", DbParameterType.Numeric, sendSt);
            bp.Append("p4", DbParameterType.Varchar, shipDate01);
            bp.Append("p5", DbParameterType.Varchar, shipDate02);
            bp.Append("p6", DbParameterType.Numeric, procNo);
            bp.Append("p7", DbParameterType.Numeric, lineNo);
            // The pre-check result is replaced by the extraction result below once rows are found.
            dt = ExecuteGetReader(sql, bp);
            if (dt.Rows.Count == 0)
            {
                Message = Messages.GetInstance.GetMessage("MSG_W_90001");
                return true;
            }
            #endregion

            #region 変数設定
            encode = Encoding.UTF8;

            // 保存先
            savePath = Path.Combine(Session.GetInstance.SystemInfo.JpSaveFolder, DateTime.Now.ToString("yyyyMMdd"));
            // 送信先
            sendPath = userPath == string.Empty ? Session.GetInstance.SystemInfo.JpSendFolder : userPath;
            // ファイル名
            sendFile = string.Format("{1}_{0}", Session.GetInstance.SystemInfo.JpSendFileNm, DateTime.Now.ToString("yyyyMMddHHmmss"));
            sendFileNm = string.Format("{0}", Session.GetInstance.SystemInfo.JpSendFileNm);

            sendFileFull = Path.Combine(savePath, sendFile);
            sendFilePath = Path.Combine(sendPath, sendFileNm);
            // This kind publishes a single file, through one .tmp path next to its final name.
            sendFileTemp = sendFilePath + ".tmp";

            #endregion

            #region データ抽出・実績ファイル作成

            // The transaction spans extraction, the file copy and the status update.
            BeginTrans();

            try
            {
                // フォルダ作成
                if (!Directory.Exists(savePath)) Directory.CreateDirectory(savePath);
                if (!Directory.Exists(sendPath)) Directory.CreateDirectory(sendPath);

                // データ抽出
                sql.Clear();
                // The result columns become the file layout, and DELV_NO must be among them for
                // the status update.
                sql.Append("SELECT * FROM GET_RESULT_JP(:p1, :p2, :p3, :p4, :p5)");
                bp.Clear();
                bp.Append("p1", DbParameterType.Varchar, shipDate01);
                bp.Append("p2", DbParameterType.Varchar, shipDate02);
                bp.Append("p3", DbParameterType.Numeric, sendSt);
                bp.Append("p4", DbParameterType.Numeric, procNo);
                bp.Append("p5", DbParameterType.Numeric, lineNo);
                dt = ExecuteGetReader(sql, bp);

                // Saved for the success message.
                cnt = dt.Rows.Count;

                #region ファイル作成

                // No encoding is passed to this writer, so StreamWriter's default applies: UTF-8
                // without a byte order mark. The writer appends if the timestamped archive file
                // already exists.
                using (StreamWriter sw = new StreamWriter(sendFileFull, true))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        // Every column is joined with commas, with no quoting, and each row ends
                        // with the platform newline.
                        for (int col = 0; col < dt.Columns.Count; col++)
                        {
                            sw.Write(dr[col].ToString());
                            if (col < dt.Columns.Count - 1) sw.Write(sep);
                        }
                        sw.Write(crlf);
                    }
                }
                #endregion

                // 送信先へ一時ファイルとしてコピー
                Util.CopyFile(sendFileFull, sendFileTemp);

                // 出荷実績ファイルからフラグ更新
                UpdatePrintForSend(2, dt, userPath == string.Empty ? 2 : 1);
                // Commits the status change made just before: 2 for the default folder, 1 for a
                // caller-supplied one.
                Commit();
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);
                // The rollback restores SEND_ST. Only the .tmp copy is removed; the archive file
                // stays.
                RollBack();

                // ファイル削除
                Util.DeleteFile(sendFileTemp);
                // Creation failure: nothing has been published, and no status change was kept.
                Message = string.Format("出荷実績ファイル作成失敗[JP]({0})", ex.Message);
                return false;
            }
            #endregion

            #region ファイル公開

            try
            {
                // The rename comes after the commit, so the final name appears only once the
                // content is complete.
                Util.MoveFile(sendFileTemp, sendFilePath);
                // The success message reports the published file name and the row count; for
                // example, 120 rows show as (120行).
                Message = string.Format("出荷実績ファイル作成完了[JP]({0})({1}行)", sendFileNm, cnt);
                return true;
            }
            catch (Exception ex)
            {
                // The commit already marked the rows as sent, so the status is reverted below.
                Logger.Output(NoticeDv.Failure, ex);

                // フラグを元に戻す
                try
                {
                    BeginTrans();
                    // Writes the caller's original sendSt back to the rows that were just marked.
                    UpdatePrintForSend(2, dt, sendSt);
                    Commit();
                }
                catch (Exception exRestore)
                {
                    Logger.Output(NoticeDv.Failure, exRestore);
                    // A failed restore is logged and rolled back; the publish failure is still
                    // returned.
                    RollBack();
                }

                // ファイル削除
                Util.DeleteFile(sendFileTemp);
                // The .tmp file has been deleted by this point, so no partial file remains under
                // the final name.
                Message = string.Format("出荷実績ファイル公開失敗[JP]({0})", ex.Message);
                return false;
            }

            #endregion
        }

        /// <summary>
        /// 出荷実績ファイル作成【SBS】
        /// </summary>
        public bool SendResultSbs(string shipDate01, string shipDate02, int sendSt, int procNo, int lineNo, string userPath = "")
        {
            // Reset before the pre-check, so every exit sets a fresh message.
            Message = string.Empty;
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();
            DataTable dt;
            Encoding encode;
            int cnt = 0;
            string sep = ",";
            string crlf = Environment.NewLine;
            string savePath;
            string sendPath;
            string sendFile;
            string sendFileNm;
            string sendFileFull;
            string sendFilePath;
            string sendFileTemp;

            #region  データ抽出事前チェック

            sql.Clear();
            sql.Append("SELECT 1");
            sql.Append("  FROM T_PRINT");
            sql.Append(" WHERE SHIP_CD = :p1");
            sql.Append("   AND WORK_ST = :p2");
            sql.Append("   AND SEND_ST = :p3");
            sql.Append("   AND SHIP_DATE BETWEEN :p4 AND :p5");
            sql.Append("   AND PROC_NO = CASE WHEN :p6 = 0 THEN PROC_NO ELSE :p6 END");
            sql.Append("   AND LINE_NO = CASE WHEN :p7 = 0 THEN LINE_NO ELSE :p7 END");
            sql.Append(" LIMIT 1");

            bp.Clear();
            // Same pre-check, with shipping code 3.
            bp.Append("p1", DbParameterType.Numeric, 3);
            bp.Append("p2", DbParameterType.Numeric, 1);
            bp.Append("p3", DbParameterType.Numeric, sendSt);
            bp.Append("p4", DbParameterType.Varchar, shipDate01);
            bp.Append("p5", DbParameterType.Varchar, shipDate02);
            bp.Append("p6", DbParameterType.Numeric, procNo);
            bp.Append("p7", DbParameterType.Numeric, lineNo);
            dt = ExecuteGetReader(sql, bp);
            if (dt.Rows.Count == 0)
            {
                Message = Messages.GetInstance.GetMessage("MSG_W_90001");
                return true;
            }
            #endregion

            #region 変数設定
            // This kind's file is written in Shift_JIS.
            encode = Encoding.GetEncoding("Shift_JIS");

            // 保存先
            savePath = Path.Combine(Session.GetInstance.SystemInfo.SbSaveFolder, DateTime.Now.ToString("yyyyMMdd"));
            // 送信先
            sendPath = userPath == string.Empty ? Session.GetInstance.SystemInfo.SbSendFolder : userPath;
            // ファイル名
            sendFile = string.Format("{1}_{0}", Session.GetInstance.SystemInfo.SbSendFileNm, DateTime.Now.ToString("yyyyMMddHHmmss"));
            sendFileNm = string.Format("{0}", Session.GetInstance.SystemInfo.SbSendFileNm);

            sendFileFull = Path.Combine(savePath, sendFile);
            sendFilePath = Path.Combine(sendPath, sendFileNm);
            // The .tmp path sits in the send folder next to the final file name.
            sendFileTemp = sendFilePath + ".tmp";

            #endregion

            #region データ抽出・実績ファイル作成

            // Everything up to the commit is undone together if any step throws.
            BeginTrans();

            try
            {
                // フォルダ作成
                if (!Directory.Exists(savePath)) Directory.CreateDirectory(savePath);
                if (!Directory.Exists(sendPath)) Directory.CreateDirectory(sendPath);

                // データ抽出
                sql.Clear();
                // The extraction function for this kind takes the same five filters as the others.
                sql.Append("SELECT * FROM GET_RESULT_SBS(:p1, :p2, :p3, :p4, :p5)");
                bp.Clear();
                bp.Append("p1", DbParameterType.Varchar, shipDate01);
                bp.Append("p2", DbParameterType.Varchar, shipDate02);
                bp.Append("p3", DbParameterType.Numeric, sendSt);
                bp.Append("p4", DbParameterType.Numeric, procNo);
                bp.Append("p5", DbParameterType.Numeric, lineNo);
                dt = ExecuteGetReader(sql, bp);

                cnt = dt.Rows.Count;

                #region ファイル作成

                // Opened in append mode with the Shift_JIS encoding chosen above.
                using (StreamWriter sw = new StreamWriter(sendFileFull, true, encode))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        for (int col = 0; col < dt.Columns.Count; col++)
                        {
                            sw.Write(dr[col].ToString());
                            if (col < dt.Columns.Count - 1) sw.Write(sep);
                        }
                        sw.Write(crlf);
                    }
                }
                #endregion

                // 送信先へ一時ファイルとしてコピー
                Util.CopyFile(sendFileFull, sendFileTemp);

                // 出荷実績ファイルからフラグ更新
                UpdatePrintForSend(3, dt, userPath == string.Empty ? 2 : 1);
                // Commits the new SEND_ST: 2 for a default-folder run, 1 for a caller-supplied
                // path.
                Commit();
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);
                // The rollback restores SEND_ST before the .tmp copy is deleted.
                RollBack();

                // ファイル削除
                Util.DeleteFile(sendFileTemp);
                Message = string.Format("出荷実績ファイル作成失敗[SBS]({0})", ex.Message);
                return false;
            }
            #endregion

            #region ファイル公開

            try
            {
                // Publishes by renaming the .tmp file to the configured name.
                Util.MoveFile(sendFileTemp, sendFilePath);
                Message = string.Format("出荷実績ファイル作成完了[SBS]({0})({1}行)", sendFileNm, cnt);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);

                // フラグを元に戻す
                try
                {
                    BeginTrans();
                    // Restores the caller's sendSt on the rows with shipping code 3 that were
                    // exported.
                    UpdatePrintForSend(3, dt, sendSt);
                    Commit();
                }
                catch (Exception exRestore)
                {
                    Logger.Output(NoticeDv.Failure, exRestore);
                    RollBack();
                }

                // ファイル削除
                Util.DeleteFile(sendFileTemp);
                // The message names the failed stage and carries the exception text.
                Message = string.Format("出荷実績ファイル公開失敗[SBS]({0})", ex.Message);
                return false;
            }

            #endregion
        }

        /// <summary>
        /// 出荷実績ファイル作成【西濃】
        /// </summary>
        public bool SendResultSeino(string shipDate01, string shipDate02, int sendSt, int procNo, int lineNo, string userPath = "")
        {
            // Reset at entry, as in the other exports.
            Message = string.Empty;
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();
            DataTable dt;
            Encoding encode;
            int cnt = 0;
            string sep = ",";
            string crlf = Environment.NewLine;
            string savePath;
            string sendPath;
            string sendFile;
            string sendFileNm;
            string sendFileFull;
            string sendFilePath;
            string sendFileTemp;

            #region  データ抽出事前チェック

            sql.Clear();
            sql.Append("SELECT 1");
            sql.Append("  FROM T_PRINT");
            sql.Append(" WHERE SHIP_CD = :p1");
            sql.Append("   AND WORK_ST = :p2");
            sql.Append("   AND SEND_ST = :p3");
            sql.Append("   AND SHIP_DATE BETWEEN :p4 AND :p5");
            sql.Append("   AND PROC_NO = CASE WHEN :p6 = 0 THEN PROC_NO ELSE :p6 END");
            sql.Append("   AND LINE_NO = CASE WHEN :p7 = 0 THEN LINE_NO ELSE :p7 END");
            sql.Append(" LIMIT 1");

            bp.Clear();
            // Same pre-check, with shipping code 4.
            bp.Append("p1", DbParameterType.Numeric, 4);
            bp.Append("p2", DbParameterType.Numeric, 1);
            bp.Append("p3", DbParameterType.Numeric, sendSt);
            bp.Append("p4", DbParameterType.Varchar, shipDate01);
            bp.Append("p5", DbParameterType.Varchar, shipDate02);
            bp.Append("p6", DbParameterType.Numeric, procNo);
            bp.Append("p7", DbParameterType.Numeric, lineNo);
            dt = ExecuteGetReader(sql, bp);
            if (dt.Rows.Count == 0)
            {
                Message = Messages.GetInstance.GetMessage("MSG_W_90001");
                return true;
            }
            #endregion

            #region 変数設定
            // This kind's file is written in Shift_JIS.
            encode = Encoding.GetEncoding("Shift_JIS");

            // 保存先
            savePath = Path.Combine(Session.GetInstance.SystemInfo.SnSaveFolder, DateTime.Now.ToString("yyyyMMdd"));
            // 送信先
            sendPath = userPath == string.Empty ? Session.GetInstance.SystemInfo.SnSendFolder : userPath;
            // ファイル名
            sendFile = string.Format("{1}_{0}", Session.GetInstance.SystemInfo.SnSendFileNm, DateTime.Now.ToString("yyyyMMddHHmmss"));
            sendFileNm = string.Format("{0}", Session.GetInstance.SystemInfo.SnSendFileNm);

            sendFileFull = Path.Combine(savePath, sendFile);
            sendFilePath = Path.Combine(sendPath, sendFileNm);
            sendFileTemp = sendFilePath + ".tmp";

            #endregion

            #region データ抽出・実績ファイル作成

            // The transaction covers extraction, the file copy and the status update.
            BeginTrans();

            try
            {
                // フォルダ作成
                if (!Directory.Exists(savePath)) Directory.CreateDirectory(savePath);
                if (!Directory.Exists(sendPath)) Directory.CreateDirectory(sendPath);

                // データ抽出
                sql.Clear();
                // The extraction function for this kind is called with the same five filters.
                sql.Append("SELECT * FROM GET_RESULT_SEINO(:p1, :p2, :p3, :p4, :p5)");
                bp.Clear();
                bp.Append("p1", DbParameterType.Varchar, shipDate01);
                bp.Append("p2", DbParameterType.Varchar, shipDate02);
                bp.Append("p3", DbParameterType.Numeric, sendSt);
                bp.Append("p4", DbParameterType.Numeric, procNo);
                bp.Append("p5", DbParameterType.Numeric, lineNo);
                dt = ExecuteGetReader(sql, bp);

                cnt = dt.Rows.Count;

                #region ファイル作成

                // Each value is written as its ToString text; DBNull values produce empty fields.
                using (StreamWriter sw = new StreamWriter(sendFileFull, true, encode))
                {
                    foreach (DataRow dr in dt.Rows)
                    {
                        for (int col = 0; col < dt.Columns.Count; col++)
                        {
                            sw.Write(dr[col].ToString());
                            if (col < dt.Columns.Count - 1) sw.Write(sep);
                        }
                        sw.Write(crlf);
                    }
                }
                #endregion

                // 送信先へ一時ファイルとしてコピー
                Util.CopyFile(sendFileFull, sendFileTemp);

                // 出荷実績ファイルからフラグ更新
                UpdatePrintForSend(4, dt, userPath == string.Empty ? 2 : 1);
                // Commits the status update made just before, releasing the connection.
                Commit();
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);
                RollBack();

                // ファイル削除
                Util.DeleteFile(sendFileTemp);
                Message = string.Format("出荷実績ファイル作成失敗[西濃]({0})", ex.Message);
                return false;
            }
            #endregion

            #region ファイル公開

            try
            {
                // The final name appears only after the commit has succeeded.
                Util.MoveFile(sendFileTemp, sendFilePath);
                Message = string.Format("出荷実績ファイル作成完了[西濃]({0})({1}行)", sendFileNm, cnt);
                return true;
            }
            catch (Exception ex)
            {
                Logger.Output(NoticeDv.Failure, ex);

                // フラグを元に戻す
                try
                {
                    BeginTrans();
                    // Restores the original status on the rows with shipping code 4 that were
                    // marked.
                    UpdatePrintForSend(4, dt, sendSt);
                    Commit();
                }
                catch (Exception exRestore)
                {
                    Logger.Output(NoticeDv.Failure, exRestore);
                    RollBack();
                }

                // ファイル削除
                Util.DeleteFile(sendFileTemp);
                Message = string.Format("出荷実績ファイル公開失敗[西濃]({0})", ex.Message);
                return false;
            }

            #endregion
        }

        /// <summary>
        /// 出荷情報フラグを更新します
        /// </summary>
        /// <param name="shipCd"></param>
        /// <param name="dt"></param>
        /// <param name="sendSt"></param>
        private void UpdatePrintForSend(int shipCd, DataTable dt, int sendSt)
        {
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();
            HashSet<string> hsDelvNo = new HashSet<string>();

            // Collects delivery numbers from the result rows, so the table must have a DELV_NO
            // column. The HashSet drops duplicates: a delivery number found on five rows is passed
            // once.
            foreach (DataRow dr in dt.Rows)
            {
                string delvNo = Util.GetStr(dr["DELV_NO"]);

                // Rows whose DELV_NO reads as an empty string are skipped.
                if (delvNo.Length > 0)
                {
                    hsDelvNo.Add(delvNo);
                }
            }

            // With no usable delivery numbers the method does nothing, not even a query.
            if (hsDelvNo.Count > 0)
            {
                // Copied into an array so it can be bound as a single text-array parameter.
                string[] ds = new string[hsDelvNo.Count];
                hsDelvNo.CopyTo(ds);

                // A single UPDATE covers all rows. DELV_NO = ANY(:p2) matches any element of the
                // bound array, and SHIP_CD limits it to the kind being exported. UPDATED takes the
                // server's timestamp, and UPDATED_BY takes the entry assembly name.
                sql.Clear();
                sql.Append("UPDATE T_PRINT");
                sql.Append(" SET");
                sql.Append("  SEND_ST    = :pa");
                sql.Append(", UPDATED    = CURRENT_TIMESTAMP");
                sql.Append(", UPDATED_BY = :pz");
                sql.Append(" WHERE SHIP_CD = :p1");
                sql.Append("   AND DELV_NO = ANY(:p2)");

                bp.Clear();
                bp.Append("p1", DbParameterType.Numeric, shipCd);
                bp.Append("p2", DbParameterType.TextArray, ds);
                bp.Append("pa", DbParameterType.Numeric, sendSt);
                bp.Append("pz", DbParameterType.Varchar, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
                // Runs through Execute, so inside the caller's transaction it shares that session
                // and is undone by RollBack.
                Execute(sql, bp);
            }
        }

        #endregion

        #region バックアップ・リストア

        /// <summary>
        /// データベースをバックアップします
        /// </summary>
        public bool Backup()
        {
            // The dump file is named <dump folder>\<database name>_<yyyyMMddHHmmss>.backup, so
            // each run creates a new file.
            string dumpFile = string.Format("{0}\\{1}_{2:yyyyMMddHHmmss}.backup", Session.GetInstance.SystemInfo.SysDumpSavePath, Sid, DateTime.Now);
            string exeFile = string.Format("{0}\\pg_dump.exe", Config.GetInstance.DbBin);
            // -Fc selects pg_dump's custom archive format, which pg_restore reads. The password is
            // not on the command line; RunTool passes it through the environment.
            string arguments = string.Format(" -h {0} -p {1} -U {2} -Fc -f {3} {4}", Server, Port, Uid, dumpFile, Sid);

            // Checks that the tool exists before creating any folder or starting a process.
            if (!File.Exists(exeFile))
            {
                Message = "バックアップ実行ファイルが存在しません。(" + exeFile + ")";
                return false;
            }

            if (!Directory.Exists(Session.GetInstance.SystemInfo.SysDumpSavePath))
            {
                Directory.CreateDirectory(Session.GetInstance.SystemInfo.SysDumpSavePath);
            }

            Report(NoticeDv.Success, string.Format("{0}{1}", exeFile, arguments));
            // Any text the tool writes to standard error, warnings included, counts as failure and
            // becomes Message.
            string error = RunTool(exeFile, arguments);

            if (!string.IsNullOrEmpty(error))
            {
                Message = error;
                return false;
            }

            // On success, reports the dump file name and its size with thousands separators; for
            // example, 1234567 bytes show as 1,234,567byte.
            Message = string.Format("{0}({1:#,##0}byte)", Path.GetFileName(dumpFile), new FileInfo(dumpFile).Length);
            return true;
        }

        /// <summary>
        /// テーブルをバックアップします
        /// </summary>
        public bool TableBackup(string tname)
        {
            // The table name is checked against the identifier pattern before it is placed in a
            // command line.
            if (!IsValidTableName(tname))
            {
                Message = "テーブル名が不正です。(" + tname + ")";
                return false;
            }

            string backupFolder = Session.GetInstance.SystemInfo.SysSortCdBackupFolder;
            // One fixed file per table, named from the lower-cased table name; for example,
            // PUBLIC.M_SORT becomes public.m_sort.backup.
            string dumpFile = Path.Combine(backupFolder, string.Format("{0}.backup", tname.ToLower()));
            string exeFile = Path.Combine(Config.GetInstance.DbBin, "pg_dump.exe");
            // -t limits the dump to the named table.
            string arguments = string.Format(" -h {0} -p {1} -U {2} -Fc -f {3} -t {4} {5}", Server, Port, Uid, dumpFile, tname, Sid);

            if (!File.Exists(exeFile))
            {
                Message = "バックアップ実行ファイルが存在しません。(" + exeFile + ")";
                return false;
            }

            if (!Directory.Exists(backupFolder))
            {
                Directory.CreateDirectory(backupFolder);
            }

            // An earlier dump of the same table is deleted first, so the file always holds only
            // the latest run.
            if (File.Exists(dumpFile))
            {
                File.Delete(dumpFile);
            }

            Report(NoticeDv.Success, string.Format("{0}{1}", exeFile, arguments));
            // Success depends only on standard error being empty, not on the exit code.
            string error = RunTool(exeFile, arguments);

            if (!string.IsNullOrEmpty(error))
            {
                Message = error;
                return false;
            }

            // The size is read from the newly written dump file.
            Message = string.Format("{0}({1:#,##0}byte)", Path.GetFileName(dumpFile), new FileInfo(dumpFile).Length);
            return true;
        }

        /// <summary>
        /// データベースをリストアします
        /// </summary>
        public bool Restore(string dmp, string tableName = null)
        {
            // A null tableName restores everything in the dump. A non-null name must pass the same
            // identifier check as TableBackup.
            if (tableName != null && !IsValidTableName(tableName))
            {
                Message = "テーブル名が不正です。(" + tableName + ")";
                return false;
            }

            string exeFile = string.Format("{0}\\pg_restore.exe", Config.GetInstance.DbBin);
            // With a table name the middle part is " -t name "; without one it is a single space,
            // so the dump path always follows a space. Example: table m_a and dmp x.backup give
            // "... --data-only -d <db> -t m_a x.backup". --data-only adds rows to existing tables
            // without recreating them.
            string arguments = string.Format(" -h {0} -p {1} -U {2} --data-only -d {3}{4}{5}", Server, Port, Uid, Sid, tableName == null ? " " : string.Format(" -t {0} ", tableName), dmp);

            if (!File.Exists(exeFile))
            {
                Message = "リストア実行ファイルが存在しません。(" + exeFile + ")";
                return false;
            }

            if (tableName != null)
            {
                // For a single table, existing rows are removed first because a data-only restore
                // only adds rows. The TRUNCATE runs as its own statement, outside any transaction,
                // before the tool starts.
                Execute(string.Format("TRUNCATE TABLE {0}", tableName), null, true);
            }

            Report(NoticeDv.Success, string.Format("{0}{1}", exeFile, arguments));
            // Any text on standard error is returned as the failure message.
            string error = RunTool(exeFile, arguments);

            if (!string.IsNullOrEmpty(error))
            {
                Message = error;
                return false;
            }

            // The size reported is that of the dump file that was read.
            Message = string.Format("{0}({1:#,##0}byte)", Path.GetFileName(dmp), new FileInfo(dmp).Length);
            return true;
        }

        /// <summary>
        /// PostgreSQLのツールを実行し、エラー出力を返します
        /// </summary>
        private string RunTool(string exeFile, string arguments)
        {
            // PostgreSQL client tools read the password from PGPASSWORD. Setting it on this
            // process lets the child inherit it, because the start info does not replace the
            // environment.
            Environment.SetEnvironmentVariable("PGPASSWORD", Pwd);

            Process process = new Process();
            process.StartInfo.FileName = exeFile;
            process.StartInfo.Arguments = arguments;
            process.StartInfo.RedirectStandardInput = false;
            process.StartInfo.RedirectStandardOutput = false;
            // Only standard error is redirected, because its text is the method's result.
            // Redirection requires UseShellExecute to be false.
            process.StartInfo.RedirectStandardError = true;
            process.StartInfo.UseShellExecute = false;
            process.StartInfo.CreateNoWindow = true;
            process.Start();

            // All error output is read before waiting. If the read came after WaitForExit, a child
            // that filled the pipe buffer would block forever waiting for it to drain.
            string error = process.StandardError.ReadToEnd();
            process.WaitForExit();
            process.Close();

            // An empty string means the tool wrote nothing to standard error.
            return error;
        }

        private static bool IsValidTableName(string name)
        {
            // Null and empty names are rejected before the pattern test.
            return !string.IsNullOrEmpty(name) && tableNameRegex.IsMatch(name);
        }

        /// <summary>
        /// Accepts letters, digits and underscores, not starting with a digit, with at most one
        /// dot-qualified prefix: m_sort and public.m_sort pass, while 1abc, a.b.c and m-sort fail.
        /// Spaces, quotes and semicolons can never match.
        /// </summary>
        private static readonly Regex tableNameRegex = new Regex("^[A-Za-z_][A-Za-z0-9_]*(\\.[A-Za-z_][A-Za-z0-9_]*)?$", RegexOptions.Compiled);

        #endregion

        #region 共通メソッド

        private static string InsertSeq(string path, int seq)
        {
            string directoryName = Path.GetDirectoryName(path);
            string fileName = Path.GetFileNameWithoutExtension(path);
            string extension = Path.GetExtension(path);
            string insertName = string.Format("{0}_{1:000}{2}", fileName, seq, extension);
            return string.IsNullOrEmpty(directoryName) ? insertName : Path.Combine(directoryName, insertName);
        }

        /// <summary>
        /// ログを出力します。
        /// </summary>
        /// <param name="logKbn"></param>
        /// <param name="detail"></param>
        public void PutLog(int logKbn, string detail)
        {
            // The short form writes a row with no note and tag 0, which is stored as NULL.
            PutLog(logKbn, detail, null, 0);
        }

        /// <summary>
        /// ログを出力します。
        /// </summary>
        /// <param name="logKbn"></param>
        /// <param name="detail"></param>
        /// <param name="note"></param>
        /// <param name="tag"></param>
        public void PutLog(int logKbn, string detail, object note, int tag = 0)
        {
            StringBuilder sql = new StringBuilder();
            BindParams bp = new BindParams();
            // The application code is chosen from the entry assembly name. A name not listed below
            // leaves appKbn at 0.
            string appName = System.Reflection.Assembly.GetEntryAssembly().GetName().Name;
            int appKbn = 0;
            string tagVal = string.Empty;

            switch (appName)
            {
                // 出荷・統合
                case "Evrino.Client":
                    appKbn = AppKbn.Client;
                    break;
                // 入出荷
                case "Evrino.WorkClient":
                    appKbn = AppKbn.WorkClient;
                    break;
                // 送り状印刷
                case "Evrino.LabelPrint":
                    // This assembly name shares the code used by the case just above.
                    appKbn = AppKbn.WorkClient;
                    break;
                // 取込
                case "Evrino.Recv":
                    appKbn = AppKbn.Recv;
                    break;
                // 出力
                case "Evrino.Send":
                    appKbn = AppKbn.Send;
                    break;
                // 日次
                case "Evrino.Dayclose":
                    appKbn = AppKbn.Dayclose;
                    break;
            }

            // Only the display name is written to the row, through :pz.
            string userId = Session.GetInstance.UserInfo.UserId;
            string userNm = Session.GetInstance.UserInfo.UserNm;

            // A tag of 0 means no tag and is stored as NULL. Any other value is stored as its
            // decimal text, so 12 becomes "12".
            if (tag == 0)
            {
                tagVal = null;
            }
            else
            {
                tagVal = tag.ToString();
            }

            // A null or empty detail is replaced with a fixed placeholder text, so every row has a
            // detail.
            if (string.IsNullOrEmpty(detail))
            {
                detail = "不明な通知";
            }

            sql.Clear();
            sql.Append("INSERT INTO T_LOG (");
            sql.Append("  APP_KBN");
            sql.Append(", LOG_KBN");
            sql.Append(", DETAIL");
            sql.Append(", NOTE");
            sql.Append(", PROC_NO");
            sql.Append(", LINE_NO");
            sql.Append(", TAG");
            sql.Append(", CREATED_BY");
            sql.Append(", UPDATED_BY");
            sql.Append(") ");
            sql.Append("VALUES (");
            sql.Append("  :p1");
            sql.Append(", :p2");
            sql.Append(", :p3");
            sql.Append(", :p4");
            sql.Append(", :p5");
            sql.Append(", :p6");
            sql.Append(", :p7");
            // The same :pz parameter fills both CREATED_BY and UPDATED_BY, using the session
            // user's display name.
            sql.Append(", :pz");
            sql.Append(", :pz");
            sql.Append(");");

            bp.Clear();
            bp.Append("p1", DbParameterType.Numeric, appKbn);
            bp.Append("p2", DbParameterType.Numeric, logKbn);
            bp.Append("p3", DbParameterType.Varchar, detail);
            // The note is bound as VARCHAR. A null note, or one whose text is empty, becomes NULL
            // through ConvertParams.
            bp.Append("p4", DbParameterType.Varchar, note);
            // Process and line numbers come from configuration, not from the caller.
            bp.Append("p5", DbParameterType.Numeric, Config.GetInstance.ProcNo);
            bp.Append("p6", DbParameterType.Numeric, Config.GetInstance.LineNo);
            bp.Append("p7", DbParameterType.Varchar, tagVal);
            bp.Append("pz", DbParameterType.Varchar, userNm);
            // Logging is off for this insert, so writing a log row does not also write the SQL to
            // the log.
            Execute(sql, bp, false);
        }

        /// <summary>
        /// アクセストークン更新を有効期限更新を行う
        /// </summary>
        public async Task RefleshAccessToken()
        {
            StringBuilder sb = new StringBuilder();
            BindParams bp = new BindParams();

            sb.Clear();
            // Reads the stored token row by its fixed key. bp is empty, so no parameters are
            // bound.
            sb.Append("SELECT *");
            sb.Append("  FROM M_SYSTEM");
            sb.Append(" WHERE KEY_ID = 'API_ACCESS_TOKEN'");
            bp.Clear();
            DataTable dt = ExecuteGetReader(sb, bp);

            // With no such row, nothing happens and the session token is left as it was.
            if (dt.Rows.Count > 0)
            {
                // UPDATED is when the token was stored, and NOTE holds its lifetime in seconds.
                DateTime? update = Util.GetDateTime(dt.Rows[0]["UPDATED"]);
                int expire = Util.GetInt(dt.Rows[0]["NOTE"]);
                // A missing timestamp is treated as one day old, which forces a refresh whenever
                // the lifetime is under 86400 seconds.
                if (!update.HasValue) update = DateTime.Now.AddDays(-1);
                // Refreshes when the token expires within the next five minutes. Example: stored
                // at 10:00 with 3600 seconds, it expires at 11:00. At 10:56 the limit of 11:01 is
                // past that, so a new token is requested; at 10:50 the limit of 10:55 is earlier,
                // so the stored token is used.
                if (update.Value.AddSeconds(expire) < DateTime.Now.AddMinutes(5))
                {
                    await GetAccessToken();
                }
                else
                {
                    // The token is still valid, so the stored VAL is loaded into the session.
                    Session.GetInstance.SystemInfo.ApiAccessToken = dt.Rows[0]["VAL"].ToString();
                }
            }
        }

        /// <summary>
        /// アクセストークン移管処理
        /// </summary>
        public async Task GetAccessToken()
        {
            // Fills the authorization request from session settings and awaits Auth; the response
            // fields are read from model.Response afterwards.
            AuthModel model = new AuthModel();
            model.GrantType = Session.GetInstance.SystemInfo.ApiAuthGrant;
            model.ClientId = Session.GetInstance.SystemInfo.ApiAuthUid;
            model.ClientSecret = Session.GetInstance.SystemInfo.ApiAuthPwd;
            model.Scope = Session.GetInstance.SystemInfo.ApiAuthScope;
            await model.Auth();

            // アクセストークン更新処理
            StringBuilder sb = new StringBuilder();
            BindParams bp = new BindParams();

            sb.Clear();
            // Stores the new token in VAL and its lifetime in NOTE, and stamps UPDATED with the
            // server time. These are the values RefleshAccessToken reads back to decide when to
            // refresh.
            sb.Append("UPDATE M_SYSTEM");
            sb.Append(" SET");
            sb.Append("  VAL = :pa");
            sb.Append(", NOTE = :pb");
            sb.Append(", UPDATED = CURRENT_TIMESTAMP");
            sb.Append(", UPDATED_BY = :pz");
            sb.Append(" WHERE KEY_ID = 'API_ACCESS_TOKEN'");
            bp.Clear();
            bp.Append("pa", DbParameterType.Varchar, model.Response.AccessToken);
            bp.Append("pb", DbParameterType.Varchar, model.Response.ExpiresIn);
            bp.Append("pz", DbParameterType.Varchar, System.Reflection.Assembly.GetEntryAssembly().GetName().Name);
            // With logging off, neither the statement nor its parameter values, which include the
            // token, are written to the log.
            Execute(sb, bp, false);

            // The session copy is updated only after the database row has been written.
            Session.GetInstance.SystemInfo.ApiAccessToken = model.Response.AccessToken;
        }

        /// <summary>
        /// バインドパラメータをNpgsqlのパラメータに変換します
        /// </summary>
        private NpgsqlParameter[] ConvertParams(BindParams poParams)
        {
            // Null input gives null. The SQL helpers never call this without at least one
            // parameter.
            if (poParams == null)
            {
                return null;
            }

            // The array length is at least 1. With zero parameters, its single slot would stay
            // null.
            NpgsqlParameter[] parameters = new NpgsqlParameter[Math.Max(poParams.Count, 1)];

            for (int i = 0; i < poParams.Count; i++)
            {
                object value = poParams[i].poValue;

                // Null values, and values whose text is empty, become DBNull, so an empty string
                // is stored as SQL NULL. The number 0 is kept, because its text is "0".
                if (value == null || string.IsNullOrEmpty(value.ToString()))
                {
                    value = DBNull.Value;
                }

                // The BindParams type codes are cast straight to NpgsqlDbType, so their numeric
                // values must equal the Npgsql members they represent.
                parameters[i] = new NpgsqlParameter
                {
                    ParameterName = poParams[i].pvName,
                    NpgsqlDbType = (NpgsqlDbType)poParams[i].pnType,
                    Direction = ParameterDirection.Input,
                    Value = value
                };
            }

            return parameters;
        }

        /// <summary>
        /// ログを出力します
        /// </summary>
        public void Report(int lvl, object obj)
        {
            // A thin wrapper, so the SQL helpers and the tool runners log through the same Logger
            // call.
            Logger.Output(lvl, obj);
        }

        /// <summary>
        /// ログ用にSQLの空白を詰めます
        /// </summary>
        private string Conv(string val)
        {
            // Turns each CRLF into a space, collapses runs of a repeated whitespace character into
            // one space, then removes the space before each comma. Example: "SELECT 1\r\n  FROM T
            // , U" becomes "SELECT 1   FROM T , U", then "SELECT 1 FROM T , U", then "SELECT 1
            // FROM T, U".
            return wsRegex.Replace(val.Replace("\r\n", " "), " ").Replace(" ,", ",");
        }

        /// <summary>
        /// \1 repeats the captured character, so only runs of the same whitespace character match:
        /// three spaces match, but a space followed by a tab does not.
        /// </summary>
        private static readonly Regex wsRegex = new Regex("(\\s)\\1{1,}", RegexOptions.Compiled);

        #endregion
    }
}
