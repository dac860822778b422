/*
 * Keeps a single, lazily created receiver. On first access it reads ScannerHost and ScannerPort,
 * and only if both are set it starts one background thread. That thread connects over TCP, reads
 * ASCII characters and raises RecvBarcode once for each non-empty run of characters between CR or
 * LF. A CR LF pair therefore yields one code, not two. Subscribers run on that thread, so handlers
 * that touch controls must marshal to the UI thread.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace App
{
    /// <summary>
    /// バーコードスキャナ受信クラス
    /// App.config の ScannerHost / ScannerPort に TCP で接続し、1 行（CR・LF 区切り）を 1 コードとして
    /// RecvBarcode を受信スレッド上で発生させる。接続できない・切れた場合は 5 秒ごとに再接続する。
    /// </summary>
    public sealed class FrmDocs
    {
        #region インスタンス

        /// <summary>
        /// Lazy guarantees the constructor runs only once, and with it the thread start, even if
        /// several threads reach GetInstance at the same time.
        /// </summary>
        private static readonly Lazy<FrmDocs> instance = new Lazy<FrmDocs>(() => new FrmDocs());

        /// <summary>
        /// インスタンス（初回使用時に受信を開始）
        /// </summary>
        public static FrmDocs GetInstance => instance.Value;

        #endregion

        #region イベント

        /// <summary>
        /// バーコード受信イベント
        /// </summary>
        public event EventHandler<RecvBarcodeEventArgs> RecvBarcode;

        #endregion

        #region コンストラクタ

        private FrmDocs()
        {
            string host = ConfigurationManager.AppSettings["ScannerHost"];
            int port = Util.GetInt(ConfigurationManager.AppSettings["ScannerPort"]);

            // 接続先未設定：スキャナ無し
            if (string.IsNullOrEmpty(host) || port == 0)
                return;

            // IsBackground lets the process exit even though the receive loop never ends on its
            // own.
            new Thread(() => Receive(host, port)) { IsBackground = true, Name = "Scanner" }.Start();
        }

        #endregion

        #region メソッド

        /// <summary>
        /// 受信ループ
        /// </summary>
        private void Receive(string host, int port)
        {
            while (true)
            {
                try
                {
                    using (TcpClient client = new TcpClient(host, port))
                    using (StreamReader reader = new StreamReader(client.GetStream(), Encoding.ASCII))
                    {
                        Logger.Output(NoticeDv.Success, string.Format("スキャナ接続({0}:{1})", host, port));
                        StringBuilder code = new StringBuilder();
                        int c;
                        while ((c = reader.Read()) != -1)
                        {
                            // A terminator that arrives while the buffer is empty raises nothing.
                            // This drops blank lines and the second character of a CR LF pair.
                            if (c != '\r' && c != '\n')
                            {
                                code.Append((char)c);
                            }
                            else if (code.Length > 0)
                            {
                                RecvBarcode?.Invoke(this, new RecvBarcodeEventArgs(code.ToString()));
                                code.Clear();
                            }
                        }
                    }
                    // Read returns -1 when the scanner closes the connection. Characters received
                    // after the last terminator are not raised.
                    Logger.Output(NoticeDv.Warning, string.Format("スキャナ切断({0}:{1})", host, port));
                }
                catch (Exception ex)
                {
                    Logger.Output(NoticeDv.Failure, ex);
                }

                // The five-second wait follows both a closed connection and a failed connect, so
                // reconnect attempts never run back to back.
                Thread.Sleep(5000);
            }
        }

        #endregion
    }
}
