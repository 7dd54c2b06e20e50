using System.Data;
using System.IO;
using System.Xml;

namespace VALMEVIO
{
    /// <summary>
    /// ライブラリに埋め込んだ既定のテーブル (Properties.Resources のスキーマ付き DataTable XML) を取得する
    /// </summary>
    public static class class_GetDefaultDB
    {
        /// <summary>
        /// スキーマ付きの DataTable XML 文字列 (WriteXml(XmlWriteMode.WriteSchema) の形) から DataTable を生成する
        /// </summary>
        /// <param name="xml_Content">XML形式</param>
        /// <returns>スキーマどおりの列を持つDataTable</returns>
        public static DataTable convertStringToDataTable(string xml_Content)
        {
            var dttb = new DataTable();
            using (var reader = XmlReader.Create(new StringReader(xml_Content)))
            {
                dttb.ReadXml(reader);
            }
            return dttb;
        }

        /// <summary>
        /// m_tags (列 tag → text の置換表) を取得する
        /// </summary>
        public static DataTable GetData_m_tags()
        {
            return convertStringToDataTable(Properties.Resources.m_tags);
        }
    }
}
