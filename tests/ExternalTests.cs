/*
 * Calls the external services the program relies on — the token endpoint, the order API, SMTP
 * delivery, and the user32 exit and window calls — through local services named in configuration
 * and environment variables. It checks both successes and how failures surface. Token tests change
 * M_SYSTEM and the session's SystemInfo directly, so later tests depend on what they restore. Mail
 * is checked by reading the delivered file from a maildir, and user32 calls by reading a log whose
 * path is set in USER32_STUB_LOG before each action.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace App.Tests
{
    /// <summary>
    /// スタンドイン相手の外部呼び出し：アクセストークン（ジョブ 13）、WebApiClient（ジョブ 14）、
    /// Mail.Send（ジョブ 19）、ExitWindows・NativeMethods（ジョブ 20、ジョブ 4）
    /// </summary>
    public class ExternalTests
    {
        public ExternalTests() => Env.Init();

        /// <summary>
        /// SystemInfo is shared session state; Database and WebApiClient read the values changed
        /// here.
        /// </summary>
        private static VSystemEntity Sys => Session.GetInstance.SystemInfo;

        /// <summary>
        /// The arguments are inserted into the SQL text as they are. updated is an SQL expression,
        /// so callers pass CURRENT_TIMESTAMP arithmetic.
        /// </summary>
        private static void SetToken(string val, string note, string updated) =>
            Env.Exec($"UPDATE M_SYSTEM SET VAL = '{val}', NOTE = '{note}', UPDATED = {updated} WHERE KEY_ID = 'API_ACCESS_TOKEN'");

        [Fact]
        public void RefreshTokenFetchesOnlyWhenExpiring()
        {
            // A lifetime of "0" seconds, last updated an hour ago, counts as expired, so a new
            // token is fetched.
            SetToken("", "0", "CURRENT_TIMESTAMP - INTERVAL '1 hour'");
            Database.GetInstance.RefleshAccessToken().GetAwaiter().GetResult();
            var row = Env.Query("SELECT VAL, NOTE FROM M_SYSTEM WHERE KEY_ID = 'API_ACCESS_TOKEN'").Rows[0];
            // The new token is 32 lowercase hex digits with a lifetime of 3600. It is stored in
            // the row and also copied into SystemInfo.
            Assert.Matches("^[0-9a-f]{32}$", row["VAL"].ToString());
            Assert.Equal("3600", row["NOTE"]);
            Assert.Equal(row["VAL"], Sys.ApiAccessToken);

            // Updated just now with 3600 seconds left, the token is not close to expiry. The
            // refresh leaves the row alone, and SystemInfo carries the stored value "fresh".
            SetToken("fresh", "3600", "CURRENT_TIMESTAMP");
            Database.GetInstance.RefleshAccessToken().GetAwaiter().GetResult();
            Assert.Equal("fresh", Sys.ApiAccessToken);
        }

        [Fact]
        public void WrongSecretEndsInAuthException()
        {
            string pwd = Sys.ApiAuthPwd;
            // Restored in finally because later tests read the same SystemInfo.
            Sys.ApiAuthPwd = "wrong";
            try
            {
                // The failure surfaces as a plain Exception whose message carries the HTTP status
                // and the response's error code.
                var ex = Assert.Throws<Exception>(() => Database.GetInstance.GetAccessToken().GetAwaiter().GetResult());
                Assert.StartsWith("認証に失敗しました。(401:", ex.Message);
                Assert.Contains("invalid_client", ex.Message);
            }
            finally
            {
                Sys.ApiAuthPwd = pwd;
            }
        }

        [Fact]
        public void OrderEndpointMapsFailuresToMessages()
        {
            // Puts a valid token in SystemInfo before the order endpoint is called.
            Database.GetInstance.GetAccessToken().GetAwaiter().GetResult();
            string url = Sys.ApiServer + Sys.ApiPutOrder;
            WebApiClient api = WebApiClient.GetInstance;

            NormalResponse ok = api.ApiRequest<NormalResponse>(url, HttpMethod.Post, Sys.ApiAccessToken, "{\"reference_id\":\"R1\"}").GetAwaiter().GetResult();
            Assert.Equal("200", ok.Code);
            Assert.Equal(200, api.LastStatusCode);

            // For the order URL, an HTTP failure becomes an exception with the message
            // "status:mapped message". A missing token gives 401, followed by the response body,
            // and a body that is not JSON gives 400.
            var e401 = Assert.Throws<Exception>(() => api.ApiRequest<NormalResponse>(url, HttpMethod.Post, null, "{}").GetAwaiter().GetResult());
            Assert.StartsWith("401:" + Messages.GetInstance.GetMessage("MSG_W_10105") + " {", e401.Message);
            var e400 = Assert.Throws<Exception>(() => api.ApiRequest<NormalResponse>(url, HttpMethod.Post, Sys.ApiAccessToken, "not json").GetAwaiter().GetResult());
            Assert.StartsWith("400:" + Messages.GetInstance.GetMessage("MSG_W_10104"), e400.Message);

            // 他の URL は例外にせず、状態と本文を残す
            var form = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("grant_type", "x") };
            NormalResponse mapped = api.ApiRequest<NormalResponse>(Sys.ApiServer + Sys.ApiAuth, HttpMethod.Post, null, form).GetAwaiter().GetResult();
            Assert.Equal("401", mapped.Code);
            Assert.Contains("invalid_client", api.LastErrorMessage);

            // FormatJson indents by two spaces; replacing CRLF keeps the check independent of the
            // newline style. Unparsable input returns an error text instead of throwing.
            Assert.Equal("{\n  \"a\": 1\n}", WebApiClient.FormatJson("{\"a\":1}").Replace("\r\n", "\n"));
            Assert.Equal("Invalid JSON: JSON として解析できません。", WebApiClient.FormatJson("{"));
        }

        /// <summary>
        /// Builds one message with a CC and a named BCC; only the password changes between the
        /// accepted and the rejected send.
        /// </summary>
        private static Mail NewMail(string password) => new Mail
        {
            Server = "localhost", PortNo = 2525, UserId = "evrino", PassWd = password,
            FromName = "送り状発行", FromAddress = "label@localhost", DestName = "出荷担当", DestAddress = "ship@localhost",
            DestAddressCC = { new Mail.MailAddressDef { Address = "cc@localhost" } },
            DestAddressBcc = { new Mail.MailAddressDef { Address = "bcc@localhost", Name = "控え" } },
            Subject = "出荷実績のお知らせ", Body = "本日の出荷実績です。",
        };

        /// <summary>
        /// Decodes Q-encoded UTF-8 header words: each =XX pair becomes that byte and any other
        /// character its own byte, so Japanese subjects and names can be searched.
        /// </summary>
        private static string Decode(string raw) =>
            Regex.Replace(raw, @"=\?utf-8\?Q\?([^?]*)\?=", m => Encoding.UTF8.GetString(
                Regex.Matches(m.Groups[1].Value, "=([0-9A-F]{2})|(.)").Cast<Match>().Select(c => c.Groups[1].Success ? Convert.ToByte(c.Groups[1].Value, 16) : (byte)c.Groups[2].Value[0]).ToArray()), RegexOptions.IgnoreCase);

        [Fact]
        public void MailIsDeliveredWithAttachmentsAndWrongPasswordFails()
        {
            // Reads the maildir from the environment, falling back to /tmp/maildir; new deliveries
            // land in its new folder.
            string maildir = Path.Combine(Environment.GetEnvironmentVariable("SMTP_STUB_MAILDIR") ?? "/tmp/maildir", "new");
            string dir = Env.TempDir();
            string a = Path.Combine(dir, "a.csv"), b = Path.Combine(dir, "data.txt");
            File.WriteAllText(a, "1,2\r\n");
            File.WriteAllText(b, "本文");
            // Counting the files first means exactly one extra file proves exactly one delivery.
            int before = Directory.GetFiles(maildir).Length;

            // The names apply to the attachments in order: a.csv is sent as report.csv, and
            // data.txt, which has no name given, keeps its own file name.
            NewMail("evrino").Send(new[] { a, b }, new[] { "report.csv" });

            // The newest file by write time is taken as this message.
            string raw = File.ReadAllText(Directory.GetFiles(maildir).OrderBy(File.GetLastWriteTime).Last());
            Assert.Equal(before + 1, Directory.GetFiles(maildir).Length);
            Assert.Contains("出荷実績のお知らせ", Decode(raw));
            Assert.Contains("出荷担当", Decode(raw));
            Assert.Contains("cc@localhost", raw);
            // The BCC address may only appear from the X-RcptTo line onward, and no Bcc header is
            // written.
            Assert.Contains("bcc@localhost", raw.Substring(raw.IndexOf("X-RcptTo")));
            Assert.DoesNotContain("Bcc:", raw);
            Assert.Contains("report.csv", raw);
            Assert.Contains("data.txt", raw);
            // The first base64 part with a utf-8 charset is the body; decoded, it starts with a
            // byte-order mark.
            string body = Regex.Match(raw, "charset=utf-8\r?\ncontent-transfer-encoding: base64\r?\n\r?\n([A-Za-z0-9+/=]+)", RegexOptions.IgnoreCase).Groups[1].Value;
            Assert.Equal("\uFEFF本日の出荷実績です。", Encoding.UTF8.GetString(Convert.FromBase64String(body)));

            // The server's rejection of a wrong password surfaces as some exception.
            Assert.ThrowsAny<Exception>(() => NewMail("wrong").Send(new[] { a, b }));
            File.Delete(a);
            File.Delete(b);
        }

        /// <summary>
        /// The log path is published before the action runs. A missing log file means no user32
        /// call was made, and an empty array is returned.
        /// </summary>
        private static string[] User32Calls(Action act)
        {
            string log = Path.Combine(Env.TempDir(), "user32.log");
            Environment.SetEnvironmentVariable("USER32_STUB_LOG", log);
            act();
            return File.Exists(log) ? File.ReadAllLines(log) : new string[0];
        }

        [Fact]
        public void RebootAndShutdownCallExitWindowsEx()
        {
            // Reboot and Shutdown pass different first arguments to ExitWindowsEx, and the
            // argument given, 0, is passed through as the second.
            Assert.Equal(new[] { "ExitWindowsEx 6 0" }, User32Calls(() => ExitWindows.Reboot(0)));
            Assert.Equal(new[] { "ExitWindowsEx 5 0" }, User32Calls(() => ExitWindows.Shutdown(0)));
        }

        [Fact]
        public void ShowPrevProcessBringsSameNamedProcessForward()
        {
            // With no other process of the same name, nothing is called.
            Assert.Empty(User32Calls(NativeMethods.ShowPrevProcess));

            // 同じプロセス名の別プロセス（sleep をその名前で起動）
            string name = Process.GetCurrentProcess().ProcessName;
            string copy = Path.Combine(Env.TempDir(), name);
            File.Copy("/bin/sleep", copy);
            Env.Run("chmod", "+x " + copy);
            using (Process other = Process.Start(copy, "30"))
            {
                try
                {
                    string handle = other.MainWindowHandle.ToInt64().ToString();
                    // The other process's main-window handle goes to ShowWindow and then to
                    // SetForegroundWindow, in that order.
                    Assert.Equal(new[] { $"ShowWindow {handle} 1", $"SetForegroundWindow {handle} 0" }, User32Calls(NativeMethods.ShowPrevProcess));
                }
                finally
                {
                    other.Kill();
                }
            }
        }
    }
}
