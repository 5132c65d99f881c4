/*
 * Holds one configuration entry: a group code and an item name paired with a string value, plus a
 * description, a language word code, a serial number and a numeric id. Every property is a plain
 * get/set with no checks, so strings that are never set stay null and id stays 0.
 */
namespace Reports.Model
{
    public class AppConfigModel
    {
        private int _id;
        private string _groupcode;
        private string _configitem;
        private string _configvalue;
        private string _configtitle;
        private string _languagewordcode;

        public int id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// 参数分组编码
        /// </summary>
        public string GroupCode
        {
            get { return _groupcode; }
            set { _groupcode = value; }
        }

        /// <summary>
        /// 参数名称
        /// </summary>
        public string ConfigItem
        {
            get { return _configitem; }
            set { _configitem = value; }
        }

        /// <summary>
        /// 参数值
        /// </summary>
        public string ConfigValue
        {
            get { return _configvalue; }
            set { _configvalue = value; }
        }

        /// <summary>
        /// 描述
        /// </summary>
        public string ConfigTitle
        {
            get { return _configtitle; }
            set { _configtitle = value; }
        }
        /// <summary>
        /// 语言值
        /// </summary>
        public string LanguageWordCode
        {
            get { return _languagewordcode; }
            set { _languagewordcode = value; }
        }
        /// <summary>
        /// Unlike the other members, this is an auto-property with no named backing field.
        /// </summary>
        public string SerialNumber
        {
            get;set;
        }
    }
}
