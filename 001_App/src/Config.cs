/*
 * Holds the application settings, reads them from and writes them to an XML file whose element
 * names are the Japanese labels in the XmlElement attributes, and can also return them as an XML
 * string. The static GetInstance is the shared settings object: LoadSettings replaces it with a
 * freshly deserialized one and remembers the file it came from. SaveSettings writes it back to
 * that same file. Call LoadSettings first, because it is the only place _filename is set.
 */
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;
using System.Windows.Forms;
using System.Text.Json.Serialization;
using Npgsql;

namespace App
{
    /// <summary>
    /// 設定情報クラス
    /// </summary>
    [XmlRoot("Config")]
    public class Config
    {
        /// <summary>
        /// Starts as an empty instance with default values and is replaced by each call to
        /// LoadSettings.
        /// </summary>
        public static Config GetInstance { get; private set; } = new Config();
        /// <summary>
        /// Not serialized, since it is private, so the path never appears in the XML.
        /// </summary>
        private string _filename = null;

        /// <summary>
        /// プライベート
        /// </summary>
        private Config()
        {
        }

        /// <summary>
        /// 設定を読み込む
        /// </summary>
        /// <param name="filename">設定ファイル</param>
        /// <returns>インスタンス</returns>
        public Config LoadSettings(string filename)
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Config));
            // FileShare.ReadWrite lets the file be read even while another process has it open for
            // writing.
            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                // The previous GetInstance is discarded, so references taken before loading keep
                // pointing at the old, empty settings.
                GetInstance = (Config)serializer.Deserialize(fs);
                GetInstance._filename = filename;
            }
            // Returning the new instance lets callers chain, for example
            // Config.GetInstance.LoadSettings(path).DbServer.
            return GetInstance;
        }

        /// <summary>
        /// 設定保存
        /// </summary>
        public void SaveSettings()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Config));
            // Overwrites the file (append is false) as UTF-8 without a byte order mark, using the
            // path saved by LoadSettings. Call this on the instance that LoadSettings returned,
            // since only that instance has the path set.
            using (StreamWriter writter = new StreamWriter(_filename, false, new UTF8Encoding(false)))        // UTF-8：BOM無し
            {
                serializer.Serialize(writter, GetInstance);
            }
        }

        /// <summary>
        /// 設定値をXMLで返す
        /// </summary>
        /// <returns>XML</returns>
        public string GetXml()
        {
            XmlSerializer serializer = new XmlSerializer(typeof(Config));

            // XmlSerializer writes the writer's Encoding into the XML declaration. A plain
            // StringWriter reports UTF-16, so this subclass makes the declaration say utf-8.
            StringWriterUTF8 writer = new StringWriterUTF8();
            serializer.Serialize(writer, GetInstance);

            return writer.ToString();
        }

        private class StringWriterUTF8 : StringWriter
        {
            public override Encoding Encoding
            {
                get { return Encoding.UTF8; }
            }
        }

        /// <summary>
        /// 工程区分
        /// </summary>
        [XmlElement("工程区分")]
        public int ProcNo { get; set; }

        /// <summary>
        /// ラインNo
        /// </summary>
        [XmlElement("ラインNo")]
        public int LineNo { get; set; }

        /// <summary>
        /// DBサーバ
        /// </summary>
        [XmlElement("DBサーバ")]
        public string DbServer { get; set; }

        /// <summary>
        /// DBポート
        /// </summary>
        [XmlElement("DBポート")]
        public int DbPort { get; set; }

        /// <summary>
        /// DBユーザ
        /// </summary>
        [XmlElement("DBユーザ")]
        public string DbUid { get; set; }

        /// <summary>
        /// DBパスワード
        /// </summary>
        [XmlElement("DBパスワード")]
        public string DbPwd { get; set; }

        /// <summary>
        /// DBサービス名
        /// </summary>
        [XmlElement("DBサービス名")]
        public string DbSid { get; set; }

        /// <summary>
        /// DB接続タイムアウト
        /// </summary>
        [XmlElement("DB接続タイムアウト")]
        public int DbConnectTimeout { get; set; }

        /// <summary>
        /// DBコマンドタイムアウト
        /// </summary>
        [XmlElement("DBコマンドタイムアウト")]
        public int DbCommandTimeout { get; set; }

        /// <summary>
        /// DBツールフォルダ
        /// </summary>
        [XmlElement("DBツールフォルダ")]
        public string DbBin { get; set; }

        /// <summary>
        /// ログフォルダ
        /// </summary>
        [XmlElement("ログフォルダ")]
        public string LogDir { get; set; }

        /// <summary>
        /// ログ保存日数
        /// </summary>
        [XmlElement("ログ保存日数")]
        public int LogSaveDays { get; set; }

        /// <summary>
        /// 起動時最大化フラグ
        /// </summary>
        [XmlElement("起動時最大化表示")]
        public int WindowState { get; set; }
        
        /// <summary>
        /// ラベル通信プロトコル
        /// </summary>
        [XmlElement("ラベル通信プロトコル")]
        public int LabelPrintProtocol { get; set; }

        /// <summary>
        /// 初期表示画面
        /// </summary>
        [XmlElement("初期表示画面")]
        public string StartupScreen { get; set; }

        /// <summary>
        /// AWSサーバ名
        /// </summary>
        [XmlElement("AWS")]
        public string Aws { get; set; }
    }
}
