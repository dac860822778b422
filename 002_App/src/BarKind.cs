namespace App
{
    /// <summary>
    /// バーコード種類定数
    /// </summary>
    public class BarKind
    {
        /// <summary>
        /// 7.7倍幅 74mmｻｲｽﾞ
        /// </summary>
        public const string B = "B";
        /// <summary>
        /// 1.0倍線巾
        /// </summary>
        public const string BY1 = "BY1";
        /// <summary>
        /// 2.0倍線巾
        /// </summary>
        public const string BY2 = "BY2";
        /// <summary>
        /// 3.0倍線巾
        /// </summary>
        public const string BY3 = "BY3";
        /// <summary>
        /// Code39 (変倍)
        /// </summary>
        public const string Code39 = "Code39";
        /// <summary>
        /// Full barcode type names, beside the short width codes above.
        /// </summary>
        public const string Code128 = "Code128";
        public const string Nw7 = "Nw7";
    }
}
