/*
 * Behaves exactly like TextBox; the forms declare their input fields with this type.
 */
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// 拡張TextBox（バーコード受信先）
    /// </summary>
    public class TextBoxEx : TextBox
    {
        public TextBoxEx()
        {
        }
    }
}
