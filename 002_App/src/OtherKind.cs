namespace App
{
    /// <summary>
    /// その他
    /// </summary>
    public class OtherKind
    {
        /// <summary>
        /// ラベル識別
        /// </summary>
        public const string F = "F";
        /// <summary>
        /// ファイル登録開始コマンド
        /// </summary>
        public const string FO = "FO";
        /// <summary>
        /// ファイル登録終了コマンド
        /// </summary>
        public const string FD = "FD";
        /// <summary>
        /// ファイル文字を活用するテンプレート
        /// </summary>
        public const string FM = "FM";
        /// <summary>
        /// 内蔵フォントを含むテンプレート
        /// </summary>
        public const string FX = "FX";
    }
}
