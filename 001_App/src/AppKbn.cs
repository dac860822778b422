namespace App
{
    /// <summary>
    /// アプリ区分用定数クラス
    /// </summary>
    public class AppKbn
    {
        /// <summary> アプリ権限 クライアント</summary>
        public const int Client = 1;
        /// <summary> アプリ権限 出荷補助</summary>
        public const int WorkClient = 2;
        /// <summary> アプリ権限 送り状印字</summary>
        public const int LabelPrint = 3;
        /// <summary> アプリ権限 実績受信</summary>
        public const int Recv = 4;
        /// <summary> アプリ権限 実績送信</summary>
        public const int Send = 5;
        /// <summary> アプリ権限 日締め処理</summary>
        public const int Dayclose = 6;
    }
}
