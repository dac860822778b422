using System;

namespace App
{
    /// <summary>
    /// バーコード受信イベントの引数
    /// </summary>
    public class RecvBarcodeEventArgs : EventArgs
    {
        /// <summary>
        /// 受信したバーコード
        /// </summary>
        public string Value { get; set; }

        /// <param name="value">受信したバーコード</param>
        public RecvBarcodeEventArgs(string value)
        {
            Value = value;
        }
    }
}
