using System;
using System.ComponentModel.DataAnnotations.Schema;
using System.Diagnostics.CodeAnalysis;
using System.Text.Json.Serialization;

namespace App.Models
{
    /// <summary>
    /// 工程マスタ
    /// </summary>
    public class MLineEntity
    {
        /// <summary>
        /// 工程No
        /// </summary>
        [Column("PROC_NO")]
        [JsonPropertyName("proc_no")]
        [CsvHelper.Configuration.Attributes.Name("工程No")]
        public int ProcNo { get; set; }

        /// <summary>
        /// ラインNo
        /// </summary>
        [Column("LINE_NO")]
        [JsonPropertyName("line_no")]
        [CsvHelper.Configuration.Attributes.Name("ラインNo")]
        public int LineNo { get; set; }

        /// <summary>
        /// 出荷日
        /// </summary>
        [Column("SHIP_DATE")]
        [JsonPropertyName("ship_date")]
        [CsvHelper.Configuration.Attributes.Name("出荷日(yyyyMMdd)")]
        public string ShipDate { get; set; }

        /// <summary>
        /// ライン配送会社コード
        /// </summary>
        [Column("LINE_SHIP_CD")]
        [JsonPropertyName("line_ship_cd")]
        [CsvHelper.Configuration.Attributes.Name("ライン配送会社コード((1)ヤマト＋(2)JP＋(3)SBS＋(4)西濃＋(5)福山＋(6)佐川＋(0)＋(0))")]
        public string LineShipCd { get; set; }

        /// <summary>
        /// 登録日時
        /// </summary>
        [Column("CREATED")]
        [JsonPropertyName("created")]
        [CsvHelper.Configuration.Attributes.Name("登録日時")]
        public DateTime Created { get; set; }

        /// <summary>
        /// 登録者名
        /// </summary>
        [Column("CREATED_BY")]
        [JsonPropertyName("created_by")]
        [CsvHelper.Configuration.Attributes.Name("登録者名")]
        public string CreatedBy { get; set; }

        /// <summary>
        /// 更新日時
        /// </summary>
        [Column("UPDATED")]
        [JsonPropertyName("updated")]
        [CsvHelper.Configuration.Attributes.Name("更新日時")]
        public DateTime Updated { get; set; }

        /// <summary>
        /// 更新者名
        /// </summary>
        [Column("UPDATED_BY")]
        [JsonPropertyName("updated_by")]
        [CsvHelper.Configuration.Attributes.Name("更新者名")]
        public string UpdatedBy { get; set; }
    }
}
