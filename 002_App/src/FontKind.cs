namespace App
{
    /// <summary>
    /// 文字列フォントの種類定数
    /// </summary>
    public class FontKind
    {
        /// <summary>
        /// Bold 16x24 : ﾏﾝﾓｽ標準 PH44 44 - 44 - 80
        /// </summary>
        public const string A = "A";
        /// <summary>
        /// Bold 24x32 : ﾏﾝﾓｽ W48 48 - 48 - 96 
        /// </summary>
        public const string W = "W";
        /// <summary>
        /// Bold 32x48 : ﾏﾝﾓｽ 太 W72 72 - 72 - 144 
        /// </summary>
        public const string T = "T";
        /// <summary>
        /// Bold・幅広 Print Head解像度で3.5倍
        /// </summary>
        public const string D = "D";
        /// <summary>
        /// 白抜き 反転
        /// </summary>
        public const string C = "C";
        /// <summary>
        /// プリンタの内蔵フォント ARIAL
        /// </summary>
        public const string R = "R";
        /// <summary>
        /// ビットマップ文字
        /// </summary>
        public const string A1 = "A1";
        /// <summary>
        /// ビットマップ中文字
        /// </summary>
        public const string A2 = "A2";
        /// <summary>
        /// ビットマップ太中文字
        /// </summary>
        public const string A3 = "A3";
        /// <summary>
        /// 明朝体
        /// </summary>
        public const string Minchotai = "ＭＳ 明朝";
        /// <summary>
        /// ゴシック体
        /// </summary>
        public const string BizUd = "BIZ UDゴシック";
        /// <summary>
        /// Font face names, unlike the one- or two-letter codes above.
        /// </summary>
        public const string Spf = "SPF X1";
        public const string Arial = "Arial";
    }
}
