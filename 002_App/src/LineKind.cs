namespace App
{
    /// <summary>
    /// 線種類定数
    /// </summary>
    public class LineKind
    {
        /// <summary>
        /// 実線
        /// </summary>
        public const string G = "G";
        /// <summary>
        /// あみがけ
        /// </summary>
        public const string L = "L";
        /// <summary>
        /// 白抜き 反転
        /// </summary>
        public const string R = "R";
        /// <summary>
        /// 塗りつぶし ノーマルモード
        /// </summary>
        public const string F = "F";
        /// <summary>
        /// 枠 白抜き 反転
        /// </summary>
        public const string C = "C";
    }
}
