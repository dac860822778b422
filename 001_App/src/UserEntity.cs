using System.ComponentModel.DataAnnotations.Schema;

namespace App
{
    /// <summary>
    /// Orm：ユーザ
    /// </summary>
    public class UserEntity
    {
        /// <summary>
        /// ユーザID
        /// </summary>
        [Column("USER_ID")]
        public string UserId { get; set; }

        /// <summary>
        /// ユーザ名称
        /// </summary>
        [Column("USER_NM")]
        public string UserNm { get; set; }

        /// <summary>
        /// ユーザ区分
        /// </summary>
        [Column("USER_DV")]
        public string UserDv { get; set; }

    }
}
