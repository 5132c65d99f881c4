/*
 * Groups an interface type, an interface code and a creation-time range kept as two strings, all
 * null until set.
 */
namespace WorkOrders.Model
{
    public class InterfaceLogModel
    {
        private string _IFType;
        public string IFType
        {
            get { return _IFType; }
            set { _IFType = value; }
        }

        private string _IFCode;
        public string IFCode
        {
            get { return _IFCode; }
            set { _IFCode = value; }
        }
        /// <summary>
        /// The range's backing fields are public, so they can be written directly as well as
        /// through the properties.
        /// </summary>
        public string _CreateTimeFrom;
        public string CreateTimeFrom
        {
            get { return _CreateTimeFrom; }
            set { _CreateTimeFrom = value; }
        }
        public string _CreateTimeTo;

        public string CreateTimeTo
        {
            get { return _CreateTimeTo; }
            set { _CreateTimeTo = value; }
        }
    }
}
