/*
 * Sends HTTP requests to a web API and maps each JSON reply onto a caller-chosen type T, through
 * one shared client reached by GetInstance. The two ApiRequest overloads differ only in the
 * request body: one sends a form-encoded key/value list, the other a raw JSON string. A success
 * body is deserialized straight into T. A failure reply is turned into a NormalResponse-shaped
 * JSON object and deserialized into T, so callers read the outcome from T's code and message
 * fields. Each call also leaves LastStatusCode and LastErrorMessage on the shared instance for the
 * caller to read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;
using System.Threading.Tasks;

namespace App
{
    /// <summary>
    /// web api client
    /// </summary>
    public class WebApiClient : IDisposable
    {
        /// <summary>
        /// Created once in the private constructor and kept for the life of the instance, so every
        /// request reuses the same handler and its connections.
        /// </summary>
        private readonly HttpClientHandler httpClientHandler;
        private readonly HttpClient httpClient;

        /// <summary>
        /// last status code
        /// </summary>
        public int LastStatusCode { get; set; } = 0;

        /// <summary>
        /// エラー時に保持するレスポンス本文
        /// </summary>
        public string? LastErrorMessage { get; set; }

        /// <summary>
        /// api client instance
        /// </summary>
        public static WebApiClient GetInstance { get; set; } = new();

        /// <summary>
        /// constructor
        /// </summary>
        private WebApiClient()
        {
            // handler一度だけ
            httpClientHandler = new HttpClientHandler();
            // Because the constructor is private, GetInstance is the only way to reach a client,
            // and all callers share these two objects.
            httpClient = new HttpClient(httpClientHandler);
        }

        /// <summary>
        /// dispose
        /// </summary>
        public void Dispose()
        {
            // Disposes both the client and the handler. After this the shared GetInstance object
            // can no longer send requests.
            Dispose(disposing: true);
        }

        /// <summary>
        /// dispose
        /// </summary>
        /// <param name="disposing">disposing</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                httpClient?.Dispose();
                httpClientHandler?.Dispose();
            }
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// api request
        /// </summary>
        /// <typeparam name="T">mapping type</typeparam>
        /// <param name="url">url</param>
        /// <param name="method">method</param>
        /// <param name="token">token</param>
        /// <param name="values">values</param>
        /// <returns>mapping result data</returns>
        /// <exception cref="JsonException">error</exception>
        public async System.Threading.Tasks.Task<T> ApiRequest<T>(string url, HttpMethod method, string? token, List<KeyValuePair<string, string>>? values = null) where T : new()
        {
            // Logs the target URL under the success notice before anything is sent.
            Logger.Output(NoticeDv.Success, url);

            // status code clear
            this.LastStatusCode = 0;

            // 成功数结果结构体
            T data = new();

            // req
            using var request = new HttpRequestMessage(method, url);
            // Only POST and PUT get a body; for other methods the values list is ignored.
            if (request.Method == HttpMethod.Post || request.Method == HttpMethod.Put)
            {
                // A null list becomes an empty collection, so POST or PUT still sends an empty
                // form body.
                var content = new FormUrlEncodedContent(values ?? []);
                content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
                request.Content = content;
            }
            // With a null token no Authorization header is added at all.
            if (token != null)
            {
                // request.Headers
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }

            // Network failures and timeouts throw from SendAsync and pass straight to the caller,
            // leaving LastStatusCode at 0. LastErrorMessage is not reset here, so it keeps any
            // older value.
            using var response = await httpClient.SendAsync(request);
            if (response.IsSuccessStatusCode)
            {
                this.LastStatusCode = (int)response.StatusCode;
                // 正常応答（200 OK 等）→ JSON マッピング

                // コンテンツを[string]に取得する
                var json = await response.Content.ReadAsStringAsync();
                // A blank success body, such as a 204, skips parsing, and the caller gets the new
                // T() created above.
                if (!string.IsNullOrWhiteSpace(json))
                {
                    try
                    {
                        // A body that does not fit T, such as HTML from a 200 reply, throws
                        // JsonException. It is rethrown as a plain Exception whose text carries
                        // the status code, for example "(200:...)".
                        data = JsonSerializer.Deserialize<T>(json);
                    }
                    catch (JsonException ex)
                    {
                        Logger.Output(NoticeDv.Failure, json);
                        LastErrorMessage = json;
                        throw new Exception($"応答の解析に失敗しました。({this.LastStatusCode}:JSONとして解析できません) {ex.Message}");
                    }
                }
            }
            else
            {
                Logger.Output(NoticeDv.Failure, response);

                this.LastStatusCode = (int)response.StatusCode;

                // 失敗応答でもボディに JSON が入っていることが多い → 保存＆返却
                var errBody = await response.Content.ReadAsStringAsync();
                // The raw error body is preferred. With an empty body the reason phrase is kept
                // instead, for example "Not Found" for a 404.
                LastErrorMessage = string.IsNullOrWhiteSpace(errBody) ? response.ReasonPhrase : errBody;
                // 失敗でも T に詰めて返す
                var buff = new NormalResponse();
                buff.Code = ((int)response.StatusCode).ToString();
                buff.Message = response.ReasonPhrase;
                buff.Data = null;
                // The round trip writes {"code":"404","message":"Not Found","data":null} and reads
                // it into T. Only T properties bound to those JSON names are filled; every other
                // property keeps its default.
                data = JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(buff))!;
            }
            // JSON を Bind
            return data;
        }

        /// <summary>
        /// Same flow as the form overload, but the body is a JSON string, and blank success bodies
        /// and one specific URL get extra handling.
        /// </summary>
        public async System.Threading.Tasks.Task<T> ApiRequest<T>(string url, HttpMethod method, string? token, string? values = null) where T : new()
        {
            Logger.Output(NoticeDv.Success, url);

            // status code clear
            this.LastStatusCode = 0;

            // 成功数结果结构体
            T data = new();

            // req
            using var request = new HttpRequestMessage(method, url);
            if (request.Method == HttpMethod.Post || request.Method == HttpMethod.Put)
            {
                // A null string becomes an empty body, still sent with the application/json
                // content type.
                request.Content = new StringContent(values ?? string.Empty, Encoding.UTF8, "application/json");
            }
            if (token != null)
            {
                // request.Headers
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
            }
            using var response = await httpClient.SendAsync(request);
            if (response.IsSuccessStatusCode)
            {
                this.LastStatusCode = (int)response.StatusCode;
                // 正常応答（200 OK 等）→ JSON マッピング

                // コンテンツを[string]に取得する
                var json = await response.Content.ReadAsStringAsync();
                // Unlike the form overload, this overload logs the whole success body.
                Logger.Output(NoticeDv.Success, json);
                if (string.IsNullOrWhiteSpace(json))
                {
                    // 空ボディでも T に落とし込む
                    var ok = new NormalResponse
                    {
                        Code = ((int)response.StatusCode).ToString(),  // 200
                        Message = response.ReasonPhrase,          // "OK"
                        Data = null
                    };
                    // A blank success body is mapped through NormalResponse, for example code
                    // "204" and message "No Content", so T gets a code instead of staying empty.
                    data = JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(ok))!;
                }
                else
                {
                    try
                    {
                        data = JsonSerializer.Deserialize<T>(json);
                    }
                    catch (JsonException ex)
                    {
                        Logger.Output(NoticeDv.Failure, json);
                        LastErrorMessage = json;
                        throw new Exception($"応答の解析に失敗しました。({this.LastStatusCode}:JSONとして解析できません) {ex.Message}");
                    }
                }
            }
            else
            {
                Logger.Output(NoticeDv.Failure, response);

                this.LastStatusCode = (int)response.StatusCode;

                // 失敗応答でもボディに JSON が入っていることが多い → 保存＆返却
                var errBody = await response.Content.ReadAsStringAsync();
                LastErrorMessage = string.IsNullOrWhiteSpace(errBody) ? response.ReasonPhrase : errBody;
                // 失敗でも T に詰めて返す
                var buff = new NormalResponse();
                buff.Code = ((int)response.StatusCode).ToString();
                buff.Message = response.ReasonPhrase;
                buff.Data = null;
                data = JsonSerializer.Deserialize<T>(JsonSerializer.Serialize(buff))!;

                // Only when the URL exactly equals the configured server plus the order path does
                // a failure throw, even though the fallback data was built above.
                if (url == $"{Session.GetInstance.SystemInfo.ApiServer}{Session.GetInstance.SystemInfo.ApiPutOrder}")
                {
                    var errMsg = string.Empty;
                    // Only 400, 401 and 403 have a message key. Any other status leaves errMsg
                    // empty, so a 500 throws "500: " followed by the saved error text.
                    switch (response.StatusCode)
                    {
                        case System.Net.HttpStatusCode.BadRequest:
                            errMsg = Messages.GetInstance.GetMessage("MSG_W_10104");
                            break;

                        case System.Net.HttpStatusCode.Unauthorized:
                            errMsg = Messages.GetInstance.GetMessage("MSG_W_10105");
                            break;

                        case System.Net.HttpStatusCode.Forbidden:
                            errMsg = Messages.GetInstance.GetMessage("MSG_W_10106");
                            break;
                    }
                    throw new Exception($"{(int)response.StatusCode}:{errMsg} {LastErrorMessage}");
                }

            }
            // JSON を Bind
            return data;
        }

        /// <summary>
        /// JSON文字列を整形して返すメソッド
        /// </summary>
        /// <param name="json">JSON文字列</param>
        /// <returns>整形されたJSON文字列</returns>
        public static string FormatJson(string json)
        {
            try
            {
                // The parsed document is disposed when this block ends, which is why it is
                // serialized before returning.
                using var jsonDoc = System.Text.Json.JsonDocument.Parse(json);
                // Re-serializing the root element with WriteIndented produces line breaks and
                // indentation.
                return System.Text.Json.JsonSerializer.Serialize(jsonDoc.RootElement, new System.Text.Json.JsonSerializerOptions
                {
                    WriteIndented = true
                });
            }
            catch (System.Text.Json.JsonException)
            {
                // Parse errors return marker text instead of throwing, so callers can always log
                // or display the result.
                return "Invalid JSON: JSON として解析できません。";
            }
            catch (Exception e)
            {
                // Any other failure is turned into an "Error: " string in the same way.
                return "Error: " + e.Message;
            }
        }
    }

    /// <summary>
    /// normal response body
    /// </summary>
    public class NormalResponse
    {
        /// <summary>
        /// These lower-case JSON names are the shape that the ApiRequest overloads serialize when
        /// they build the failure or blank-body result.
        /// </summary>
        [System.Text.Json.Serialization.JsonPropertyName("code")]
        public string? Code { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("message")]
        public string? Message { get; set; }

        [System.Text.Json.Serialization.JsonPropertyName("data")]
        public object? Data { get; set; }
    }

    /// <summary>
    /// auth body
    /// </summary>
    public class AuthResponse
    {
        /// <summary>
        /// Property names follow the snake_case fields of a token reply. A missing expires_in
        /// leaves ExpiresIn at 0.
        /// </summary>
        [JsonPropertyName("access_token")]
        public string? AccessToken { get; set; }

        [JsonPropertyName("token_type")]
        public string? TokenType { get; set; }

        [JsonPropertyName("expires_in")]
        public int ExpiresIn { get; set; }

        [JsonPropertyName("scope")]
        public string? Scope { get; set; }

        [JsonPropertyName("error")]
        public string? Error { get; set; }

        [JsonPropertyName("error_description")]
        public string? ErrorDescription { get; set; }
    }
}
