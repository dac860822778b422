using System;
using System.Reflection;

namespace App
{
    /// <summary>
    /// フォームセクション属性クラス
    /// </summary>
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field, AllowMultiple = false, Inherited = false)]
    public class SectionAttribute : Attribute
    {
        /// <summary>
        /// 表示テキスト
        /// </summary>
        public string Text { get; set; }

        /// <param name="text">表示テキスト</param>
        public SectionAttribute(string text)
        {
            this.Text = text;
        }

        /// <summary>
        /// 表示テキストを取得
        /// </summary>
        /// <typeparam name="T">列挙型</typeparam>
        /// <param name="val">値</param>
        /// <returns>表示テキスト</returns>
        public static string GetText<T>(object val)
        {
            // Only public static fields are examined, which for an enum are its named values.
            foreach (MemberInfo m in typeof(T).GetMembers(BindingFlags.Public | BindingFlags.Static))
            {
                if (m.MemberType == MemberTypes.Field)
                {
                    FieldInfo f = typeof(T).GetField(m.Name);
                    // Values are compared by their string form, so an enum value, its name as a
                    // string, or any object formatting the same way all match.
                    if (f.GetValue(typeof(T)).ToString() == val.ToString())
                    {
                        SectionAttribute ca = Attribute.GetCustomAttribute(f, typeof(SectionAttribute)) as SectionAttribute;
                        if (ca != null)
                            return ca.Text;
                        else
                            return string.Empty;
                    }
                }
            }

            return string.Empty;
        }
    }
}
