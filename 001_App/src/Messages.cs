/*
 * Loads message templates from a key=value text file into a dictionary, builds message text from
 * them, sorts message IDs into kinds by prefix and shows messages in a modal FrmMsg dialog.
 * LoadMessages must run before GetMessage can find defined IDs. Until then, or for unknown IDs,
 * GetMessage falls back to the first parameter or to the ID itself. The Show helpers pass the ID
 * and parameters to the dialog, and the fixed IDs ending in 99999 wrap free text as an info,
 * warning or error message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// メッセージクラス
    /// </summary>
    public class Messages
    {
        public static Messages GetInstance { get; } = new Messages();

        /// <summary>
        /// メッセージ画面タイトル
        /// </summary>
        public string Title { get; set; }

        private readonly Dictionary<string, string> Map = new Dictionary<string, string>();
        
        /// <summary>
        /// プライベート
        /// </summary>
        private Messages()
        {
        }

        /// <summary>
        /// メッセージリソースファイルを読み込む
        /// </summary>
        /// <param name="file">メッセージリソースファイル名</param>
        /// <returns>成功：インスタンス</returns>
        public Messages LoadMessages(string file)
        {
            string line;
            int row = 0;
            // Clearing first means a reload replaces all earlier messages. If a format error is
            // thrown partway, the entries read before it stay in Map.
            Map.Clear();
            using(StreamReader sr = new StreamReader(file))
            {
                while((line = sr.ReadLine()) != null)
                {
                    row++;
                    // Empty lines and lines starting with ';' are skipped as comments. Keys are
                    // not trimmed, so "A = b" gives the key "A ".
                    if(line.Length > 0 && line.Substring(0, 1) != ";")
                    {
                        string[] data = line.Split('=');
                        if(data.Length < 2)
                        {
                            throw new FormatException($"メッセージ定義ファイルの形式が不正です。({file} {row}行目：{line})");
                        }

                        string key = data[0];
                        // Everything after the first '=' is joined back together, so values may
                        // contain '='. A literal backslash-n becomes a real newline. Example:
                        // MSG_I_1=Total={0}\n becomes key MSG_I_1 and value "Total={0}" followed
                        // by a newline.
                        string value = string.Join("=", data, 1, data.Length - 1).Replace("\\n", "\n");
                        
                        // A duplicate ID is an error, not a silent overwrite, and the message
                        // reports the line number.
                        if (Map.ContainsKey(key))
                        {
                            throw new FormatException($"メッセージIDが重複しています。({file} {row}行目：{key})");
                        }
                        Map.Add(key, value);
                    }
                }
            }
            return GetInstance;
        }

        /// <summary>
        /// メッセージを取得する
        /// </summary>
        /// <param name="id">ID</param>
        /// <returns>メッセージ</returns>
        public string GetMessage(string id)
        {
            return GetMessage(id, null);
        }

        /// <summary>
        /// メッセージを取得する
        /// </summary>
        /// <param name="id">メッセージID</param>
        /// <param name="values">置換パラメータ</param>
        /// <returns>メッセージ</returns>
        public string GetMessage(string id, params object[] values)
        {
            try
            {
                if(Map.ContainsKey(id))
                {
                    if(values == null)
                    {
                        return Map[id];
                    }
                    else
                    {
                        // The template is filled in with string.Format, so placeholders like {0}
                        // in the file match the order of the values.
                        return string.Format(Map[id], values);
                    }
                }
                // 未定義IDの場合は先頭の引数をメッセージとする
                else
                {
                    if(values != null && values.Length > 0)
                    {
                        // For an ID not in the file, values[0] is used as the text, which lets
                        // callers pass a ready-made message.
                        return values[0].ToString();
                    }
                    else
                    {
                        return id;
                    }
                }
            }
            catch
            {
                // Any failure, such as a template with a bad or missing placeholder index, gives
                // back the raw ID instead of throwing.
                return id;
            }
        }

        /// <summary>
        /// メッセージ種別取得
        /// </summary>
        /// <param name="id">メッセージID</param>
        /// <returns>メッセージ種別</returns>
        public int GetMessageType(string id)
        {
            // 先頭文字で判別
            if (Regex.IsMatch(id, "^MSG_E"))
            {
                // Kind codes: 1 for IDs starting with MSG_E, 2 for MSG_W, 0 for everything else.
                return 1;
            }
            else if (Regex.IsMatch(id, "^MSG_W"))
            {
                return 2;
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// メッセージ表示
        /// </summary>
        /// <param name="id">メッセージID</param>
        /// <param name="values">置換パラメータ</param>
        /// <returns>true:OK/false:キャンセル</returns>
        public bool Show(string id, params object[] values)
        {
            return Show(id, false, values);
        }

        /// <summary>
        /// メッセージ表示（でフォルトキャンセル）
        /// </summary>
        /// <param name="id">メッセージID</param>
        /// <param name="values">置換パラメータ</param>
        /// <returns>true:OK/false:キャンセル</returns>
        public bool ShowDefaultCancel(string id, params object[] values)
        {
            // Same dialog, but with DefaultCancel set, so Cancel is the default choice.
            return Show(id, true, values);
        }

        /// <summary>
        /// メッセージ表示
        /// </summary>
        /// <param name="id">メッセージID</param>
        /// <param name="defaultCancel">デフォルトキャンセル</param>
        /// <param name="values">置換パラメータ</param>
        /// <returns>true:OK/false:キャンセル</returns>
        private bool Show(string id, bool defaultCancel = false, params object[] values)
        {
            using (FrmMsg frmMsg = new FrmMsg())
            {
                frmMsg.MsgId = id;
                frmMsg.MsgParams = values;
                frmMsg.DefaultCancel = defaultCancel;
                frmMsg.Text = Title;
                frmMsg.ShowDialog();
                // Only an OK result counts as true. Closing the dialog any other way returns
                // false.
                return (frmMsg.DialogResult == DialogResult.OK);
            }
        }

        /// <summary>
        /// 確認メッセージを表示する
        /// </summary>
        /// <param name="val">確認メッセージ以降の文字列</param>
        public bool ShowMessage(object val)
        {
            return Show("MSG_I_99999", val.ToString());
        }

        /// <summary>
        /// 警告メッセージを表示する
        /// </summary>
        /// <param name="val">警告メッセージ以降の文字列</param>
        public bool ShowWarnMessage(object val)
        {
            return Show("MSG_W_99999", val.ToString());
        }

        /// <summary>
        /// エラーメッセージを表示する
        /// </summary>
        /// <param name="ex">例外</param>
        public bool ShowErrorMessage(Exception ex)
        {
            // The exception is logged before the dialog opens, so it is recorded even if the user
            // just closes the window.
            Logger.Output(NoticeDv.Failure, ex);
            
            return Show("MSG_E_99999", ex.Message);
        }

    }
}
