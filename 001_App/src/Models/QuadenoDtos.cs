/*
 * Plain data classes for JSON exchange: per-carrier box totals, a label request, and a shipment
 * report request whose shipments hold boxes. Only some properties carry JsonPropertyName, so the
 * others serialize under their snake_case property names as written. List properties start empty,
 * so a newly built object serializes as [] rather than null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace App.Models
{
    public class InvoiceDataEntityiranai
    {
        /// <summary>
        /// Binds the JSON key boxes_by_carrier to the per-carrier lists.
        /// </summary>
        [JsonPropertyName("boxes_by_carrier")]
        public CaseInfoDataEntity CaseInfo { get; set; }
    }

    /// <summary>
    /// 支払い集計レスポンス（5.3）
    /// </summary>

    public class CaseInfoDataEntity
    {
        /// <summary>
        /// Each carrier's list is bound to a fixed upper-case JSON key.
        /// </summary>
        [JsonPropertyName("YAMATO")]
        public List<CaseInfo> YAMATO { get; set; } = new List<CaseInfo>();
        [JsonPropertyName("JP")]
        public List<CaseInfo> JP { get; set; } = new List<CaseInfo>();
        [JsonPropertyName("SBS")]
        public List<CaseInfo> SBS { get; set; } = new List<CaseInfo>();
        [JsonPropertyName("SEINO")]
        public List<CaseInfo> SEINO { get; set; } = new List<CaseInfo>();
    }

    public class CaseInfo
    {
        /// <summary>
        /// A box size paired with how many boxes of that size there are and their weight.
        /// </summary>
        public int size { get; set; }
        public int count { get; set; }
        public int weight { get; set; }
    }

    /// <summary>
    /// 表示ラベル作成リクエスト（5.6）
    /// </summary>
    public class ShipmentsLabelRequestRequest
    {


        public string reference_id { get; set; }
        public string delivery_client_code { get; set; }
        public string shipping_date { get; set; }
        /// <summary>
        /// Carrier codes to make labels for; the list starts empty.
        /// </summary>
        public IList<string> carrier_codes { get; set; } = new List<string>();

    }

    /// <summary>
    /// 実出荷登録レスポンス（5.7）
    /// </summary>
    public class ShipmentsReportResponseNg : NormalResponse
    {
    }

    /// <summary>
    /// 実出荷登録リクエスト（5.7）
    /// </summary>
    public class ShipmentsReportRequest
    {
        public string reference_id { get; set; }
        public string delivery_client_code { get; set; }
        /// <summary>
        /// One entry for each tracking number, each with its own list of boxes.
        /// </summary>
        public IList<ShipmentsReportShipments> shipments { get; set; } = new List<ShipmentsReportShipments>();
    }

    public class ShipmentsReportShipments
    {
        public string tracking_number { get; set; }
        public string carrier_code { get; set; }
        public IList<ShipmentsReportShipmentsBoxes> boxes { get; set; } = new List<ShipmentsReportShipmentsBoxes>();
    }
    public class ShipmentsReportShipmentsBoxes
    {
        /// <summary>
        /// Box size and weight for one box.
        /// </summary>
        public int size { get; set; }

        public int weight { get; set; }
    }

}
