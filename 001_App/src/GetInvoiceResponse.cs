/*
 * Defines the objects that the shipping label API's JSON response is read into. GetInvoiceResponse
 * is the outer object: a numeric code, a message and a data object. That data object holds the
 * order reference, carrier, recipient, sender, return address, delivery date and time slot, notes
 * and the box size and count lists. JsonPropertyName gives the API's snake_case key for each
 * property, and Column gives a database column name for the same value, so one object carries both
 * names. Data and each carrier list start as empty instances, so they are not null when the JSON
 * leaves them out.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Text.Json.Serialization;
namespace App
{
    /// <summary>
    /// 伝票発行・印字・請求API（レスポンス）
    /// </summary>
    public class ShipmentsLabelRequestResponse
    {
        /// <summary>
        /// 依頼主参照番号
        /// </summary>
        [JsonPropertyName("reference_id")]
        [Column("ORDER_NO")]
        public string OrderNo { get; set; }

        /// <summary>
        /// 運送会社コード（文字列）
        /// </summary>
        [JsonPropertyName("carrier_code")]
        [Column("SHIP_CD_VAL")]
        public string ShipCdVal { get; set; }

        /// <summary>
        /// 運送会社コード（数値）
        /// </summary>
        public int ShipCd { get; set; }

        /// <summary>
        /// 送付先情報
        /// </summary>
        [JsonPropertyName("recipient")]
        public RecipientEntity RecipientInfo
        {
            // Has no initializer, so it stays null if the response has no recipient object. Its
            // properties hold the postal code, address split into four parts, phone, company,
            // department, contact and slip name, each tied to a DELV_ or SEND_DELV_ column.
            get; set;
        }

        /// <summary>
        /// 送り主情報
        /// </summary>
        [JsonPropertyName("sender")]
        public SenderEntity SenderInfo
        {
            // Also null when the JSON has no sender object. SenderEntity has the same JSON keys as
            // the recipient (zip_code, prefecture, city, address1, address2 and so on), but its
            // Column names use the USER_ and SEND_USER_ prefixes, so the same JSON shape maps to
            // different columns depending on which property holds it.
            get; set;
        }

        /// <summary>
        /// お届け日
        /// </summary>
        [JsonPropertyName("arrival_date")]
        [Column("DELV_DATE")]
        public string DelvDate { get; set; }

        /// <summary>
        /// 配達時間帯
        /// </summary>
        [JsonPropertyName("arrival_time_section")]
        [Column("DELV_TIME_DV")]
        public string DelvTimeDv { get; set; }

        /// <summary>
        /// 伝票備考
        /// </summary>
        [JsonPropertyName("slip_note")]
        [Column("NEWS_01")]
        public string News01 { get; set; }

        /// <summary>
        /// 品目名
        /// </summary>
        [JsonPropertyName("slip_item_name")]
        [Column("ITEM_NM")]
        public string ItemNm { get; set; }

        /// <summary>
        /// 返送先情報
        /// </summary>
        [JsonPropertyName("return")]
        public ReturnEntity ReturnInfo
        {
            // Null when the JSON has no return object. ReturnEntity holds only a postal code, a
            // single address string and a name, rather than the split address parts used for
            // sender and recipient.
            get; set;
        }

        /// <summary>
        /// サービス
        /// </summary>
       [JsonPropertyName("delivery_service")]
        [Column("DELV_SERVICE")]
        public string DelvService { get; set; }
        /// <summary>
        /// サイズ・個数情報
        /// </summary>
        [JsonPropertyName("boxes_by_carrier")]
        [Column("CASE_INFO")]
        public CaseInfoEntity CaseInfo
        {
            // CASE_INFO maps the whole nested object to one column. Inside it, each carrier key
            // holds a list of size, count and weight entries. Those entry properties have no
            // JsonPropertyName, so they bind by their own lowercase names. A carrier missing from
            // the JSON keeps its empty list, which lets callers loop over all four lists without
            // null checks.
            get; set;
        }

        /// <summary>
        /// コード
        /// </summary>
        [JsonPropertyName("code")]
        [Column("CODE")]
        public string Code { get; set; }

        /// <summary>
        /// 詳細メッセージ
        /// </summary>
        [JsonPropertyName("message")]
        [Column("MESSAGE")]
        public string Message { get; set; }
    }

    #region sub class
    /// <summary>
    /// 送付先情報
    /// </summary>
    public class RecipientEntity
    {
        /// <summary>
        /// 送付先郵便番号
        /// </summary>
        [JsonPropertyName("zip_code")]
        [Column("DELV_ZIP")]
        public string DelvZip { get; set; }

        /// <summary>
        /// 送付先都道府県  ※信頼認証済みアプリ（組合専用アプリ）の場合は、なし
        /// </summary>
        [JsonPropertyName("prefecture")]
        [Column("DELV_ADDRESS_01")]
        public string DelvAddress01 { get; set; }

        /// <summary>
        /// 送付先市区町村  ※信頼認証済みアプリ（組合専用アプリ）の場合は、「市区町村」＋「町名」
        /// </summary>
        [JsonPropertyName("city")]
        [Column("DELV_ADDRESS_02")]
        public string DelvAddress02 { get; set; }

        /// <summary>
        /// 送付先番地以下  ※信頼認証済みアプリ（組合専用アプリ）の場合は、なし
        /// </summary>
        [JsonPropertyName("address1")]
        [Column("DELV_ADDRESS_03")]
        public string DelvAddress03 { get; set; }

        /// <summary>
        /// 送付先ビル名
        /// </summary>
        [JsonPropertyName("address2")]
        [Column("DELV_ADDRESS_04")]
        public string DelvAddress04 { get; set; }

        /// <summary>
        /// 送付先電話番号
        /// </summary>
        [JsonPropertyName("phone_number")]
        [Column("DELV_TEL")]
        public string DelvTel { get; set; }

        /// <summary>
        /// 送付先会社名
        /// </summary>
        [JsonPropertyName("company")]
        [Column("SEND_DELV_CORP_NM")]
        public string SendDelvCorpNm { get; set; }

        /// <summary>
        /// 送付先部署
        /// </summary>
        [JsonPropertyName("department")]
        [Column("SEND_DELV_DEPT_NM")]
        public string SendDelvDeptNm { get; set; }

        /// <summary>
        /// 送付先担当者名
        /// </summary>
        [JsonPropertyName("name")]
        [Column("SEND_DELV_NM")]
        public string SendDelvNm { get; set; }

        /// <summary>
        /// 伝票記載名
        /// </summary>
        [JsonPropertyName("slip_name")]
        [Column("DELV_NM")]
        public string DelvNm { get; set; }
    }

    /// <summary>
    /// 送り主情報
    /// </summary>
    public class SenderEntity
    {
        /// <summary>
        /// 送り主郵便番号
        /// </summary>
        [JsonPropertyName("zip_code")]
        [Column("USER_ZIP")]
        public string UserZip { get; set; }

        /// <summary>
        /// 送り主都道府県 ※信頼認証済みアプリ（組合専用アプリ）の場合は、なし
        /// </summary>
        [JsonPropertyName("prefecture")]
        [Column("USER_ADDRESS_01")]
        public string UserAddress01 { get; set; }

        /// <summary>
        /// 送り主市区町村 ※信頼認証済みアプリ（組合専用アプリ）の場合は、「市区町村」＋「町名」
        /// </summary>
        [JsonPropertyName("city")]
        [Column("USER_ADDRESS_02")]
        public string UserAddress02 { get; set; }

        /// <summary>
        /// 送り主番地以下 ※信頼認証済みアプリ（組合専用アプリ）の場合は、なし
        /// </summary>
        [JsonPropertyName("address1")]
        [Column("USER_ADDRESS_03")]
        public string UserAddress03 { get; set; }

        /// <summary>
        /// 送り主ビル名
        /// </summary>
        [JsonPropertyName("address2")]
        [Column("USER_ADDRESS_04")]
        public string UserAddress04 { get; set; }
        /// <summary>
        /// 送り主電話番号
        /// </summary>
        [JsonPropertyName("phone_number")]
        [Column("USER_TEL")]
        public string UserTel { get; set; }

        /// <summary>
        /// 送り主会社名
        /// </summary>
        [JsonPropertyName("company")]
        [Column("SEND_USER_CORP_NM")]
        public string SendUserCorpNm { get; set; }

        /// <summary>
        /// 送り主部署名
        /// </summary>
        [JsonPropertyName("department")]
        [Column("SEND_USER_DEPT_NM")]
        public string SendUserDeptNm { get; set; }

        /// <summary>
        /// 送り主担当者名
        /// </summary>
        [JsonPropertyName("name")]
        [Column("SEND_USER_NM")]
        public string SendUserNm { get; set; }

        /// <summary>
        /// 伝票記載送り主名
        /// </summary>
        [JsonPropertyName("slip_name")]
        [Column("USER_NM")]
        public string UserNm { get; set; }

    }
    /// <summary>
    /// 返送先情報
    /// </summary>
    public class ReturnEntity
    {
        /// <summary>
        /// 返送先郵便番号
        /// </summary>
        [JsonPropertyName("zip_code")]
        [Column("RETURN_ZIP")]
        public string ReturnZip { get; set; }

        /// <summary>
        /// 返送先住所
        /// </summary>
        [JsonPropertyName("address")]
        [Column("RETURN_ADDRESS")]
        public string ReturnAddress { get; set; }

        /// <summary>
        /// 宛名
        /// </summary>
        [JsonPropertyName("name")]
        [Column("RETURN_NM")]
        public string ReturnNm { get; set; }
    }

    /// <summary>
    /// サイズ・個数情報
    /// </summary>
    public class CaseInfoEntity
    {
        /// <summary>
        /// ヤマト
        /// </summary>
        [JsonPropertyName("YAMATO")]
        public List<CaseInfoDef> YAMATO { get; set; } = new List<CaseInfoDef>();

        /// <summary>
        /// 日本郵便
        /// </summary>
        [JsonPropertyName("JP")]
        public List<CaseInfoDef> JP { get; set; } = new List<CaseInfoDef>();

        /// <summary>
        /// SBS
        /// </summary>
        [JsonPropertyName("SBS")]
        public List<CaseInfoDef> SBS { get; set; } = new List<CaseInfoDef>();

        /// <summary>
        /// 西濃
        /// </summary>
        [JsonPropertyName("SEINO")]
        public List<CaseInfoDef> SEINO { get; set; } = new List<CaseInfoDef>();
    }

    /// <summary>
    /// サイズ・個数情報定義
    /// </summary>
    public class CaseInfoDef
    {
        /// <summary>
        /// サイズ（数値）
        /// </summary>
        public int size { get; set; }

        /// <summary>
        /// 箱数
        /// </summary>
        public int count { get; set; }

        /// <summary>
        /// 重量
        /// </summary>
        public int weight { get; set; }
    }
    /// <summary>
    /// 伝票発行・印字・請求API（正常時）JSON
    /// </summary>
    public class GetInvoiceResponse
    {
        /// <summary>
        /// コード
        /// </summary>
        [JsonPropertyName("code")]
        public int Code { get; set; }

        /// <summary>
        /// 詳細メッセージ
        /// </summary>
        [JsonPropertyName("message")]
        public string Message { get; set; }

        /// <summary>
        /// 送り状情報
        /// </summary>
        [JsonPropertyName("data")]
        public ShipmentsLabelRequestResponse Data { get; set; } = new ShipmentsLabelRequestResponse();
    }
    #endregion
}
