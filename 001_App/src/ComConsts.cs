using System;

namespace App
{
    /// <summary>
    /// コンボ区分
    /// </summary>
    public enum ComboDiv
    {
        /// <summary>
        /// 曜日
        /// </summary>
        [EnumAttribute("曜日")]
        Week = 1,
        /// <summary>
        /// 日付
        /// </summary>
        [EnumAttribute("日付")]
        Date = 2,
        /// <summary>
        /// 作業状態
        /// </summary>
        [EnumAttribute("作業状態")]
        WorkSt = 3,
        /// <summary>
        /// ユーザ
        /// </summary>
        [EnumAttribute("ユーザ")]
        User = 4,
        /// <summary>
        /// 工程No
        /// </summary>
        [EnumAttribute("工程No")]
        ProcNo =5,


        /// <summary>
        /// This has the same display name as ProcNo. Only the numeric value tells the two combo
        /// kinds apart, so code that looks entries up by display name cannot distinguish them.
        /// </summary>
        [EnumAttribute("工程No")]
        ProcNoAll = 6,
        /// <summary>
        /// ラインNo
        /// </summary>
        [EnumAttribute("ラインNo")]
        LineNo = 7,
        /// <summary>
        /// プリンタNo
        /// </summary>
        [EnumAttribute("プリンタNo")]
        DeviceNo = 8,



        /// <summary>
        /// 荷主
        /// </summary>
        [EnumAttribute("荷主")]
        Client = 9,
        /// <summary>
        /// 配送会社
        /// </summary>
        [EnumAttribute("配送会社")]
        Ship = 10,
        /// <summary>
        /// 注文番号種別
        /// </summary>
        [EnumAttribute("注文番号種別")]
        NumbDv = 11,
        /// <summary>
        /// サイズ(ヤマト)
        /// </summary>
        [EnumAttribute("サイズ_ヤマト")]
        ItemSizeYamato = 12,
        /// <summary>
        /// サイズ(JP)
        /// </summary>
        [EnumAttribute("サイズ_JP")]
        ItemSizeJp = 13,
        /// <summary>
        /// サイズ(なし)
        /// </summary>
        [EnumAttribute("サイズ_なし")]
        ItemSizeNo = 14,
        /// <summary>
        /// 時間帯
        /// </summary>
        [EnumAttribute("お届け希望時間帯")]
        DelvTimeDv = 15,
    }



    /// <summary>
    /// コード区分
    /// </summary>
    public enum CodeDv
    {
        /// <summary>
        /// 曜日
        /// </summary>
        [EnumAttribute("曜日")]
        Week = 0,
        /// <summary>
        /// 作業状態
        /// </summary>
        [EnumAttribute("作業状態")]
        WorkSt = 1,
        /// <summary>
        /// 作業状態詳細
        /// </summary>
        [EnumAttribute("作業状態詳細")]
        WorkStDetail = 2,
        /// <summary>
        /// ライン状態
        /// </summary>
        [EnumAttribute("ライン状態")]
        LineSt = 3,
        /// <summary>
        /// 状態
        /// </summary>
        [EnumAttribute("状態")]
        Status = 4,
    }


    /// <summary>
    /// ファンクションボタン
    /// </summary>
    public enum FuncButton
    {
        /// <summary>F1</summary>
        [EnumAttribute("F1")]
        F01 = 0,
        /// <summary>F2</summary>
        [EnumAttribute("F2")]
        F02 = 1,
        /// <summary>F3</summary>
        [EnumAttribute("F3")]
        F03 = 2,
        /// <summary>F4</summary>
        [EnumAttribute("F4")]
        F04 = 3,
        /// <summary>F5</summary>
        [EnumAttribute("F5")]
        F05 = 4,
        /// <summary>F6</summary>
        [EnumAttribute("F6")]
        F06 = 5,
        /// <summary>F7</summary>
        [EnumAttribute("F7")]
        F07 = 6,
        /// <summary>F8</summary>
        [EnumAttribute("F8")]
        F08 = 7,
        /// <summary>F9</summary>
        [EnumAttribute("F9")]
        F09 = 8,
        /// <summary>F10</summary>
        [EnumAttribute("F10")]
        F10 = 9,
        /// <summary>F11</summary>
        [EnumAttribute("F11")]
        F11 = 10,
        /// <summary>F12</summary>
        [EnumAttribute("F12")]
        F12 = 11,
    }

    /// <summary>
    /// ファイル区分
    /// </summary>
    public enum FileDv
    {
        /// <summary>
        /// 仕分コード[ヤマト]
        /// </summary>
        [EnumAttribute("仕分コードマスタ[ヤマト]")]
        SortCdYamato = 1,
        /// <summary>
        /// 仕分コード[JP]
        /// </summary>
        [EnumAttribute("仕分コードマスタ[JP]")]
        SortCdJp = 2,
        /// <summary>
        /// 仕分コード[SBS]
        /// </summary>
        [EnumAttribute("仕分コードマスタ[SBS]")]
        SortCdSbs = 3,
        /// <summary>
        /// 仕分コード[西濃一般]
        /// </summary>
        [EnumAttribute("仕分コードマスタ[西濃一般]")]
        SortCdSeinoIp = 4,
        /// <summary>
        /// 仕分コード[西濃宅配]
        /// </summary>
        [EnumAttribute("仕分コードマスタ[西濃宅配]")]
        SortCdSeinoTk = 5,
        /// <summary>
        /// 出荷予定ファイル
        /// </summary>
        [EnumAttribute("出荷予定")]
        Order = 6,
        /// <summary>
        /// なし
        /// </summary>
        [EnumAttribute("なし")]
        None = 9,
    }

    /// <summary>
    /// 日付区切り文字
    /// </summary>
    public enum DateDelimiter
    {
        /// <summary>
        /// 年月日
        /// </summary>
        [EnumAttribute("年月日")]
        Japanese = 0,
        /// <summary>
        /// ハイフン
        /// </summary>
        [EnumAttribute("-")]
        Hyphen = 1,
        /// <summary>
        /// スラッシュ
        /// </summary>
        [EnumAttribute("/")]
        Slash = 2,
        /// <summary>
        /// ドット
        /// </summary>
        [EnumAttribute(".")]
        Dot = 3,
    }

    /// <summary>
    /// 大文字小文字変換指定
    /// </summary>
    public enum UpperCaseMode
    {
        /// <summary>
        /// 制御しない
        /// </summary>
        NoControl = 0,
        /// <summary>
        /// 大文字
        /// </summary>
        UpperCase = 1,
        /// <summary>
        /// 小文字
        /// </summary>
        LowerCase = 2,
    }

    /// <summary>
    /// 全半角変換指定
    /// </summary>
    public enum WideMode
    {
        /// <summary>
        /// 制御しない
        /// </summary>
        NoControl = 0,
        /// <summary>
        /// 全角
        /// </summary>
        Wide = 1,
        /// <summary>
        /// 半角
        /// </summary>
        Narrow = 2,
    }

    /// <summary>
    /// TextBoxの文字種
    /// </summary>
    public enum InputMode
    {
        /// <summary>
        /// 制約なし
        /// </summary>
        All = 0,
        /// <summary>
        /// 半角数字
        /// </summary>
        Numeric = 1,
        /// <summary>
        /// 半角アルファベット
        /// </summary>
        Alphabet = 2,
        /// <summary>
        /// 半角数字＋記号
        /// </summary>
        Symbol = 3,
        /// <summary>
        /// 年
        /// </summary>
        Year = 4,
        /// <summary>
        /// 年月
        /// </summary>
        Month = 5,
        /// <summary>
        /// 年月日
        /// </summary>
        Day = 6,
        /// <summary>
        /// 年月日時
        /// </summary>
        Hour = 7,
        /// <summary>
        /// 年月日時分
        /// </summary>
        Minute = 8,
        /// <summary>
        /// 時分
        /// </summary>
        Time = 9
    }

    /// <summary>
    /// DbParameterのDB型
    /// </summary>
    public enum DbParameterType
    {
        /// <summary>
        /// int.MinValue sets only the sign bit, so this value works as a flag OR-ed onto an element
        /// type rather than as a type of its own. Any new element type must stay positive so it
        /// never collides with the flag.
        /// </summary>
        Array = int.MinValue,

        /// <summary>
        /// The numbers follow NpgsqlDbType's numbering. Renumbering or reordering these members
        /// breaks any direct cast to the Npgsql type.
        /// </summary>
        Bigint = 1,
        Boolean = 2,
        Box = 3,
        Bytea = 4,
        Circle = 5,
        Char = 6,
        Date = 7,
        Double = 8,
        Integer = 9,
        Line = 10,
        LSeg = 11,
        Money = 12,
        Numeric = 13,
        Path = 14,
        Point = 15,
        Polygon = 16,
        Real = 17,
        Smallint = 18,
        Text = 19,
        Time = 20,
        Timestamp = 21,
        Varchar = 22,
        Refcursor = 23,
        Inet = 24,
        Bit = 25,
        TimestampTZ = 26,
        Uuid = 27,
        Xml = 28,
        Oidvector = 29,
        Interval = 30,
        TimeTZ = 31,
        Name = 32,
        Abstime = 33,
        MacAddr = 34,

        /// <summary>
        /// The JSON types continue the same numbering, so new members must take their Npgsql
        /// numbers rather than the next free value.
        /// </summary>
        Json = 35,
        Jsonb = 36,
        /// <summary>
        /// 57 is not the next free value; it follows the same external numbering.
        /// </summary>
        JsonPath = 57,

        /// <summary>
        /// A text array is the Array flag plus Text. For example, int.MinValue | 19 gives
        /// -2147483629. Stripping the flag with "&amp; ~Array" gets back the element type, Text.
        /// </summary>
        TextArray = Array | Text,
    }
}
