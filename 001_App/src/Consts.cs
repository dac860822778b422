/*
 * Holds compile-time constants shared across the program: the system name, task names, ListBox and
 * log line limits, on/off values and their string forms, separators, the label-print pipe name and
 * message, form names, and file-name templates and patterns for a shipment-report CSV. Because
 * these are const, their values are copied into each assembly that references them, so changing
 * one means rebuilding the callers.
 */
namespace App
{
    /// <summary>
    /// 定数
    /// </summary>
    public static class Consts
    {
        /// <summary>システム名称</summary>
        public const string SystemName = "SOLRAVO";

        /// <summary>タスク名(画面側)</summary>
        public const string TaskNameClient = "Evrino.Client";
        /// <summary>タスク名(作業用)</summary>
        public const string TaskNameWorkClient = "Evrino.WorkClient";
        /// <summary>タスク名(ラベル印刷)</summary>
        public const string TaskNameLabelPrint = "Evrino.LabelPrint";
        /// <summary>タスク名(受信)</summary>
        public const string TaskNameRecv = "Evrino.Recv";
        /// <summary>タスク名(送信)</summary>
        public const string TaskNameSend = "Evrino.Send";
        /// <summary>タスク名(日締)</summary>
        public const string TaskNameDayclose = "Evrino.Dayclose";

        /// <summary>ListBoxの要素数</summary>
        public const int MaxLines = 100;
        /// <summary>ログ行数</summary>
        public const int LogMaxLines = 5000;

        /// <summary>ON値</summary>
        public const int On = 1;
        /// <summary>OFF値</summary>
        public const int Off = 0;
        /// <summary>Zero</summary>
        public const string Zero = "0";
        /// <summary>
        /// String form of On, paired with Zero as the string form of Off.
        /// </summary>
        public const string Ichi = "1";
        public const string Nasi = "-";

        /// <summary>スペース</summary>
        public const string Space = " ";
        /// <summary>カンマ</summary>
        public const string Comma = ",";
        /// <summary>(全て)</summary>
        public const string All = "全て";

        /// <summary>名前付きパイプ名称(ラベル印刷指示)</summary>
        public const string LabelPrintPipeName = "LabelPrint";

        /// <summary>名前付きパイプ情報(ラベル印刷指示)</summary>
        public const string LabelPrintOutput = "Output";

        /// <summary>画面名称（メイン）</summary>
        public const string ClientHomeName = "FrmMain";

        /// <summary>画面名称（メインメニュー）</summary>
        public const string ClientMenuName = "FrmMenu";

        /// <summary>画面名称（入室）</summary>
        public const string WorkClientSignInName = "FrmSignIn";


        /// <summary>
        /// {0} is a composite-format placeholder, so whatever the caller supplies goes directly
        /// before the fixed suffix.
        /// </summary>
        public const string YamatoResultNm = "{0}出荷報告／ラクスル分.CSV";
        /// <summary>
        /// Anchored regex for one- or two-digit month and day followed by the fixed suffix;
        /// "10月2日出荷報告／ラクスル分.CSV" matches, while "100月2日…" does not.
        /// </summary>
        public const string YamatoResultNmPt = "^[0-9]{1,2}月[0-9]{1,2}日出荷報告／ラクスル分.CSV$";
        /// <summary>
        /// Same pattern, but it needs an underscore and exactly three digits before the extension;
        /// "_185.CSV" matches, while "_85.CSV" and the plain name do not.
        /// </summary>
        public const string YamatoResultNmPt1000 = "^[0-9]{1,2}月[0-9]{1,2}日出荷報告／ラクスル分_[0-9]{3}.CSV$"; // YYYY年M月D日-Xからリネームした実績が500番以上の場合の実績確認用のファイル　例 10月2日出荷報告／ラクスル分_185.CSV
    }


}
