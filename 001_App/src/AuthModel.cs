/*
 * Gets an access token by posting the grant type, client ID, client secret and scope as form
 * parameters to the auth endpoint. The result is stored in Response. Any failure, including a
 * missing token, is raised as an exception, so a caller that gets past Auth() has a non-empty
 * AccessToken.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace App
{
    /// <summary>
    /// 認証処理モデル
    /// </summary>
    public class AuthModel
    {
        /// <summary>
        /// grant_type
        /// </summary>
        public string GrantType { get; set; }

        /// <summary>
        /// client_id
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// client_secret
        /// </summary>
        public string ClientSecret { get; set; }

        /// <summary>
        /// scope
        /// </summary>
        public string Scope { get; set; }

        /// <summary>
        /// APIレスポンス
        /// </summary>
        public AuthResponse Response { get; set; }

        /// <summary>
        /// 認証処理を行う
        /// </summary>
        /// <returns>認証結果</returns>
        public async Task Auth()
        {
            // The endpoint is the server and path from Session.SystemInfo, so
            // Session.GetSystemData must have loaded it before Auth() is called.
            string url = $"{Session.GetInstance.SystemInfo.ApiServer}{Session.GetInstance.SystemInfo.ApiAuth}";

            List<KeyValuePair<string, string>> param = new List<KeyValuePair<string, string>>()
            {
                new KeyValuePair<string, string>("grant_type", GrantType),
                new KeyValuePair<string, string>("client_id", ClientId),
                new KeyValuePair<string, string>("client_secret", ClientSecret),
                new KeyValuePair<string, string>("scope", Scope)
            };

            // APIリクエスト
            Response = await WebApiClient.GetInstance.ApiRequest<AuthResponse>(url, HttpMethod.Post, null, param);

            // レスポンス確認(認証失敗は全て例外処理)
            if (Response == null || string.IsNullOrEmpty(Response.AccessToken))
            {
                // The status code and error text come from the client's last request, which is
                // this POST, so the message shows why it failed.
                throw new Exception($"認証に失敗しました。({WebApiClient.GetInstance.LastStatusCode}:{WebApiClient.GetInstance.LastErrorMessage})");
            }
        }
    }
}
