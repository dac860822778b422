namespace App
{
    /// <summary>
    /// HTTPレスポンスコードの定義
    /// </summary>
    public class ResponseCode
    {
        /// <summary> 成功 </summary>
        public const int OK = 200;
        /// <summary> 作成済み </summary>
        public const int Created = 201;
        /// <summary> リクエストが不正 </summary>
        public const int BadRequest = 400;
        /// <summary> 認証キーが不正 </summary>
        public const int Unauthorized = 401;
        /// <summary> リクエスト先が見つからない </summary>
        public const int NotFound = 404;
        /// <summary> サーバ内エラー </summary>
        public const int InternalServerError = 500;

    }
}
