/*
 * Static helpers that use XmlSerializer to copy an object or to save and load it as an XML file.
 * Only what XmlSerializer handles survives the round trip: public read-write fields and properties
 * of types with a public parameterless constructor.
 */
using System;
using System.IO;
using System.Xml.Serialization;

namespace ControllerLib.Business.Convert
{
    public class XMLConvert
    {
        /// <summary>
        /// 深克隆 
        /// </summary>
        public static T DeepCopy<T>(T obj)
        {
            object retval;
            using (MemoryStream ms = new MemoryStream())
            {
                XmlSerializer xml = new XmlSerializer(typeof(T));
                xml.Serialize(ms, obj);
                // Rewinds the stream so Deserialize reads from the start of the data just written.
                ms.Seek(0, SeekOrigin.Begin);
                retval = xml.Deserialize(ms);
                ms.Close();
            }
            return (T)retval;
        }

        /// <summary>
        /// 将一个对象序列化为XML文件
        /// </summary>
        /// <param name="obj">要序列化的对象</param>
        /// <param name="Path">文件路径</param>
        public static void ClassConvertXMLFile<T>(T obj, string Path)
        {
            XmlSerializer xml = new XmlSerializer(typeof(T));
            // FileMode.Create overwrites any existing file, while FileMode.Open in the loader
            // throws when the file is missing.
            using (Stream fs = new FileStream(Path, FileMode.Create))
            {
                xml.Serialize(fs, obj);
            }
        }

        /// <summary>
        /// 得到实体类
        /// </summary>
        public static T XMLFileConvertClass<T>(string Path)
        {
            object obj;
            XmlSerializer xml = new XmlSerializer(typeof(T));
            string fileName = Path;
            using (FileStream fs = new FileStream(fileName, FileMode.Open))
            {
                obj = xml.Deserialize(fs);
            }
            return (T)obj;
        }
    }
}
