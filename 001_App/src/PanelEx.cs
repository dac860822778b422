/*
 * A panel that treats its child radio buttons as one value, using each button's Tag as that
 * button's value. GetValue reads the Tag of the checked button, and SetValue checks the button
 * whose Tag text matches. Only the panel's direct child controls are examined.
 */
using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// Panel拡張（RadioButton格納用）
    /// </summary>
    public class PanelEx : Panel
    {
        public PanelEx()
        {
        }

        /// <summary>
        /// 選択されたボタンのTagの値をstringで返す。
        /// </summary>
        /// <returns>string</returns>
        public string GetValue()
        {
            // Returned when no child radio button is checked.
            string ret = "0";

            foreach (var control in Controls)
            {
                if (control is RadioButton radioButton)
                {
                    if (radioButton.Checked)
                    {
                        // The first checked button in Controls order wins, and its Tag must not be
                        // null.
                        ret = radioButton.Tag.ToString();
                        break;

                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// 入力値と合致するTagのボタンをオンにする。
        /// </summary>
        /// <param name="obj"></param>
        public void SetValue(object obj)
        {
            // obj must not be null. The comparison is on text, so the number 1 and the string "1"
            // match the same Tag.
            string value = obj.ToString();
            foreach (var control in Controls)
            {
                if (control is RadioButton radioButton)
                {
                    // Every button whose Tag does not match is unchecked, so a value with no match
                    // leaves no button checked.
                    radioButton.Checked = value.Equals(radioButton.Tag.ToString());
                }
            }
        }
    }
}
