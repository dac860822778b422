namespace App
{
    /// <summary>
    /// ボタンのタグに定義可能な値の構造体
    /// </summary>
    public class Tags
    {
        /// <summary>送り状印字</summary>
        public const int LabelPrint = 1;
        /// <summary>送り状印字追加</summary>
        public const int LabelAdd = 2;
        /// <summary>送り状再印字</summary>
        public const int LabelRePrint = 3;

        /// <summary>データ送信</summary>
        public const int DataSend = 10;
        /// <summary>費用データ送信</summary>
        public const int RkDataSend = 11;
        /// <summary>データ再送信</summary>
        public const int DataReset = 12;
        /// <summary>費用データ再送信</summary>
        public const int RkDataReset = 13;
        /// <summary>データ修正</summary>
        public const int DataEdit = 14;
        /// <summary>データ作成</summary>
        public const int DataCreate = 15;
        /// <summary>データ削除</summary>
        public const int DataDel = 16;

        /// <summary>データ送信不要</summary>
        public const int NoDataSend = 17;
        /// <summary>データ送信不要(部分送信解除)</summary>
        public const int NoDataSendRelease = 18;
        /// <summary>伝票取込</summary>
        public const int TakeData = 20;

    }
}
