/*
 * Parses an XML string into a DataSet, whose tables DataSet.ReadXml infers.
 */
using System.Data;
using System.IO;

namespace Common
{
    public class XMLHelper
    {
        /// <summary>
        /// 把XML文本读成DataSet
        /// </summary>
        public static DataSet ConvertXmlToDataSet(string xmlData)
        {
            var ds = new DataSet();
            // A null string makes StringReader throw.
            using (var reader = new StringReader(xmlData))
            {
                ds.ReadXml(reader);
            }
            return ds;
        }
    }
}
