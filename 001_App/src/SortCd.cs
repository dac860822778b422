/*
 * Links each sort-code file kind (FileDv) to the file name or pattern it arrives under, the table
 * it loads into and that table's backup name. All three lookups switch on the same five FileDv
 * members and return an empty string for any other value, so a new kind needs a case in each. The
 * int constants 1 to 5 are a separate numbering that these lookups do not use.
 */
namespace App {

    /// <summary>
    /// 仕分けコード区分用定数クラス
    /// </summary>
    public class SortCd
    {

        /// <summary>仕分けコード区分 ヤマト</summary>
        public const int Yamato = 1;

        /// <summary>仕分けコード区分 JP</summary>
        public const int Jp = 2;

        /// <summary>仕分けコード区分 SBS</summary>
        public const int Sbs = 3;

        /// <summary>仕分けコード区分 西濃IP</summary>
        public const int SeinoIp = 4;

        /// <summary>仕分けコード区分 西濃TK</summary>
        public const int SeinoTk = 5;


        /// <summary>ファイル名 ヤマト</summary>
        public const string FilenameYamato = "YMSTPOST.DAT";

        /// <summary>ファイル名 JP</summary>
        public const string FilenameJp = "ZIPSIWAKE.CSV";

        /// <summary>ファイル名 SBS</summary>
        public const string FilenameSbs = "JIS住所_郵便番号_SBS仕分け番号_一覧_.*_[0-9]{6}.CSV";

        /// <summary>ファイル名 西濃IP</summary>
        public const string FilenameSeinoIp = "YBNBANIPNALL.TXT";

        /// <summary>ファイル名 西濃TK</summary>
        public const string FilenameSeinoTk = "YBNBANTAKALL.TXT";


        /// <summary>テーブル名 ヤマト</summary>
        public const string TablenameYamato = "m_sort_cd_yamato";

        /// <summary>テーブル名 JP</summary>
        public const string TablenameJp = "m_sort_cd_jp";

        /// <summary>テーブル名 SBS</summary>
        public const string TablenameSbs = "m_sort_cd_sbs";

        /// <summary>テーブル名 西濃IP</summary>
        public const string TablenameSeinoIp = "m_sort_cd_seino_ip";

        /// <summary>テーブル名 西濃TK</summary>
        public const string TablenameSeinoTk = "m_sort_cd_seino_tk";


        /// <summary>拡張子 バックアップ</summary>
        public const string BackupExtension = ".backup";

        /// <summary>
        /// ファイル区分から対象バックアップファイル名を返す
        /// </summary>
        /// <param name="fileDv">ファイル区分</param>
        /// <returns>対象バックアップファイル名</returns>
        public static string GetBackupName(FileDv fileDv)
        {
            // Stays empty when fileDv is none of the five kinds.
            string retVal = string.Empty;
            switch (fileDv)
            {
                case FileDv.SortCdYamato:
                    // The backup name is the table name plus BackupExtension; SortCdYamato gives
                    // "m_sort_cd_yamato.backup", and the same pattern holds for all five cases.
                    retVal = SortCd.TablenameYamato + SortCd.BackupExtension;
                    break;
                case FileDv.SortCdJp:
                    retVal = SortCd.TablenameJp + SortCd.BackupExtension;
                    break;
                case FileDv.SortCdSbs:
                    retVal = SortCd.TablenameSbs + SortCd.BackupExtension;
                    break;
                case FileDv.SortCdSeinoIp:
                    // SeinoIp and SeinoTk are separate kinds with their own table and backup,
                    // though ShipNm treats Seino as one carrier.
                    retVal = SortCd.TablenameSeinoIp + SortCd.BackupExtension;
                    break;
                case FileDv.SortCdSeinoTk:
                    retVal = SortCd.TablenameSeinoTk + SortCd.BackupExtension;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// ファイル区分から対象テーブル名を返す
        /// </summary>
        /// <param name="fileDv">ファイル区分</param>
        /// <returns>対象テーブル名</returns>
        public static string GetMasterName(FileDv fileDv)
        {
            // Returns the bare table name from the same constants that GetBackupName appends to,
            // so the two names stay paired for each kind.
            string retVal = string.Empty;
            switch (fileDv)
            {
                case FileDv.SortCdYamato:
                    retVal = SortCd.TablenameYamato;
                    break;
                case FileDv.SortCdJp:
                    retVal = SortCd.TablenameJp;
                    break;
                case FileDv.SortCdSbs:
                    retVal = SortCd.TablenameSbs;
                    break;
                case FileDv.SortCdSeinoIp:
                    retVal = SortCd.TablenameSeinoIp;
                    break;
                case FileDv.SortCdSeinoTk:
                    retVal = SortCd.TablenameSeinoTk;
                    break;
            }
            return retVal;
        }

        /// <summary>
        /// ファイル区分から対象ファイル名パターンを返す
        /// </summary>
        /// <param name="fileDv">ファイル区分</param>
        /// <returns>対象ファイル名パターン</returns>
        public static string GetFilenamePattern(FileDv fileDv)
        {
            // An empty result here means no file name is defined for the kind.
            string retVal = string.Empty;
            switch (fileDv)
            {
                case FileDv.SortCdYamato:
                    retVal = SortCd.FilenameYamato;
                    break;
                case FileDv.SortCdJp:
                    retVal = SortCd.FilenameJp;
                    break;
                case FileDv.SortCdSbs:
                    // Unlike the four fixed names, the SBS value is a regular-expression pattern:
                    // '.*' takes any text and '[0-9]{6}' exactly six digits before '.CSV'. It has
                    // to be matched as a regex, not compared as a literal name.
                    retVal = SortCd.FilenameSbs;
                    break;
                case FileDv.SortCdSeinoIp:
                    retVal = SortCd.FilenameSeinoIp;
                    break;
                case FileDv.SortCdSeinoTk:
                    retVal = SortCd.FilenameSeinoTk;
                    break;
            }
            return retVal;
        }
    }
}
