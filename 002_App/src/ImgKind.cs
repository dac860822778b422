namespace App
{
    /// <summary>
    /// 画像種類定数
    /// </summary>
    public class ImgKind
    {
        /// <summary>
        /// インライン（変倍なし）
        /// </summary>
        public const string I = "I";
    }
}
