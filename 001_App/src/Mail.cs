/*
 * Sends one plain-text message over SMTP using the settings held in the properties, which must be
 * filled in before Send is called. Send builds a MailMessage from the sender, one To address, the
 * optional CC and BCC lists, and a UTF-8 subject and body. It attaches files opened from disk,
 * then sends through an SmtpClient with the stored server, port and credentials and SSL switched
 * on. The attachment streams are closed in a finally whether sending succeeds or fails.
 */
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Mail;
using System.Text;

namespace App
{
    /// <summary>
    /// メール送信
    /// </summary>
    public class Mail
    {
        #region 公開フィールド
        /// <summary>メールサーバー</summary>
        public string Server { get; set; }
        /// <summary>ポート番号</summary>
        public int PortNo { get; set; }
        /// <summary>サーバーログインユーザー</summary>
        public string UserId { get; set; }
        /// <summary>サーバーログインパスワード</summary>
        public string PassWd { get; set; }
        /// <summary>From表示名</summary>
        public string FromName { get; set; }
        /// <summary>送信元メールアドレス</summary>
        public string FromAddress { get; set; }
        /// <summary>送信先名</summary>
        public string DestName { get; set; }
        /// <summary>送信先アドレス</summary>
        public string DestAddress { get; set; }
        /// <summary>CC送信先アドレス群</summary>
        public List<MailAddressDef> DestAddressCC { get; set; } = new List<MailAddressDef>();
        /// <summary>BCC送信先アドレス群</summary>
        public List<MailAddressDef> DestAddressBcc { get; set; } = new List<MailAddressDef>();
        /// <summary>件名</summary>
        public string Subject { get; set; }
        /// <summary>本文</summary>
        public string Body { get; set; }
        #endregion

        /// <summary>
        /// メールアドレス定義
        /// </summary>
        public class MailAddressDef
        {
            /// <summary>アドレス</summary>
            public string Address { get; set; }
            /// <summary>名前</summary>
            public string Name { get; set; }
        }

        /// <summary>
        /// メール送信
        /// </summary>
        /// <param name="files">添付ファイル名配列</param>
        /// <param name="attachNames">添付ファイルで表示する名前名配列</param>
        public void Send(string[] files, string[] attachNames = null)
        {
            using (MailMessage msg = new MailMessage())
            {
                try
                {
                    // MailAddress checks the address, so an empty or malformed FromAddress throws
                    // here before anything is sent; the display name is encoded as UTF-8.
                    msg.From = new MailAddress(this.FromAddress, this.FromName, Encoding.UTF8);
                    // Without a display name the text is added as a bare address; with one, a
                    // named UTF-8 address is built. The CC and BCC loops below follow the same
                    // rule for each entry.
                    if (string.IsNullOrEmpty(this.DestName))
                    {
                        msg.To.Add(this.DestAddress);
                    }
                    else
                    {
                        msg.To.Add(new MailAddress(this.DestAddress, this.DestName, Encoding.UTF8));
                    }
                    // Both lists start empty, so nothing is added unless callers fill them; a list
                    // set to null makes this Count throw NullReferenceException.
                    if (this.DestAddressCC.Count > 0)
                    {
                        foreach (var item in this.DestAddressCC)
                        {
                            if (string.IsNullOrEmpty(item.Name))
                            {
                                msg.CC.Add(item.Address);
                            }
                            else
                            {
                                msg.CC.Add(new MailAddress(item.Address, item.Name, Encoding.UTF8));
                            }
                        }
                    }
                    if (this.DestAddressBcc.Count > 0)
                    {
                        foreach (var item in this.DestAddressBcc)
                        {
                            if (string.IsNullOrEmpty(item.Name))
                            {
                                msg.Bcc.Add(item.Address);
                            }
                            else
                            {
                                msg.Bcc.Add(new MailAddress(item.Address, item.Name, Encoding.UTF8));
                            }
                        }
                    }

                    msg.Subject = this.Subject;
                    msg.Body = this.Body;
                    // The body is sent as plain text, with subject and body both in UTF-8 so that
                    // non-ASCII text such as Japanese is kept.
                    msg.IsBodyHtml = false;
                    msg.SubjectEncoding = Encoding.UTF8;
                    msg.BodyEncoding = Encoding.UTF8;

                    if (files != null && files.Length > 0)
                    {
                        for (int i = 0; i < files.Length; i++)
                        {
                            var file = files[i];
                            // Names are matched to files by index, and a missing, out-of-range or
                            // empty entry falls back to the file name. Example: files
                            // {"C:\data\a.csv", "C:\data\b.csv"} with attachNames {"summary.csv"}
                            // gives attachments summary.csv and b.csv.
                            var attachName = (attachNames != null && i < attachNames.Length && !string.IsNullOrEmpty(attachNames[i]))
                            ? attachNames[i]
                            : Path.GetFileName(file);
                            // Each file is opened read-only and stays open until the finally
                            // block. A missing file throws here, and any streams already attached
                            // are still closed there.
                            msg.Attachments.Add(new Attachment(new FileStream(file, FileMode.Open, FileAccess.Read), attachName));
                        }
                    }

                    using (SmtpClient cli = new SmtpClient(this.Server))
                    {
                        cli.Port = this.PortNo;
                        cli.Credentials = new NetworkCredential(this.UserId, this.PassWd);
                        // SSL is enabled whatever the port, so PortNo must be one on which the
                        // server accepts an encrypted SMTP session.
                        cli.EnableSsl = true;
                        cli.Send(msg);
                    }
                }
                finally
                {
                    // Closes every stream attached so far, whether the failure came from address
                    // parsing, opening a file or the SMTP send.
                    foreach (var item in msg.Attachments)
                    {
                        item.ContentStream.Close();
                    }
                }
            }
        }
    }
}
