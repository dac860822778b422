/*
 * Column type whose cells are DataGridViewButtonExCell. The constructor installs that cell as the
 * template, and the CellTemplate setter throws InvalidCastException for any other cell type, so
 * the template can always be cast to DataGridViewButtonExCell.
 */
using System;
using System.Windows.Forms;

namespace App
{
    public sealed class DataGridViewButtonExColumn : DataGridViewButtonColumn
    {
        /// <summary>
        /// DataGridViewButtonExColumnクラスの
        /// 新しいインスタンスを初期化します。
        /// </summary>
        public DataGridViewButtonExColumn()
        {
            //CellTemplateの型をDataGridViewButtonExCellにする
            CellTemplate = new DataGridViewButtonExCell();
        }

        /// <summary>
        /// このセルの元となるセルを取得または設定します。
        /// </summary>
        /// <value>このセルの元となるセル</value>
        public override DataGridViewCell CellTemplate
        {
            get
            {
                return base.CellTemplate;
            }
            set
            {
                //DataGridViewButtonExCellかどうか確認する
                if (!(value is DataGridViewButtonExCell))
                {
                    // The throw happens before base.CellTemplate is assigned, so a rejected value
                    // leaves the current template unchanged.
                    Exception ex = new InvalidCastException(
                        "DataGridViewExpandButtonCellオブジェクトを指定してください。");
                    throw ex;
                }

                base.CellTemplate = value;
            }
        }
    }
}
