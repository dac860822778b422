/*
 * Holds the two user-rights values, 0 for general users and 1 for administrators, and turns a
 * value into its Japanese label.
 */
namespace App
{
    /// <summary>
    /// ユーザー区分の固定値を管理する構造体
    /// </summary>
    public class UserDv
    {
        /// <summary>ユーザー権限 一般</summary>
        public const int General = 0;
        /// <summary>ユーザー権限 管理者</summary>
        public const int Manage = 1;

        /// <summary>
        /// ユーザー区分から名称文言を返す
        /// </summary>
        /// <param name="userDv">ユーザー区分</param>
        /// <returns>名称文言</returns>
        public static string GetUserDvNm(int userDv)
        {
            // Any other value, for example 2 or -1, matches no case and returns an empty string.
            string retVal = string.Empty;
            switch (userDv)
            {
                case General:
                    retVal = "一般";
                    break;
                case Manage:
                    retVal = "管理者";
                    break;
            }
            return retVal;
        }
    }
}
