using System.Windows.Forms;

namespace App
{
    /// <summary>
    /// チェックボックス拡張
    /// </summary>
    public class CheckBoxEx : CheckBox
    {
        public CheckBoxEx()
        {
            
        }

        /// <summary>
        /// チェック状態取得
        /// </summary>
        /// <returns></returns>
        public int GetValue()
        {
            // Written as 1 or 0 so the value can be stored directly in a numeric flag column.
            return this.Checked ? 1 : 0;
        }

        /// <summary>
        /// チェック状態をセットする
        /// </summary>
        /// <param name="obj"></param>
        public void SetValue(object obj)
        {
            // Only a value whose text is exactly "1" checks the box; "true", "01" or 2 leave it
            // unchecked, and a null obj throws.
            this.Checked = obj.ToString() == 1.ToString();
        }
    }
}
