/*
 * Provides the manual station settings as static values, loaded once from ManualScaleParam.xml in
 * the assembly directory the first time any member is accessed. ManualScale uses them for the zero
 * band and its hold time in seconds, for the stability time in seconds before automatic
 * confirmation, and for the tare and communication type that decide whether WriteT is called.
 */
using Common;
using System;
using System.Data;
using System.Xml;

namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 手动站参数
    /// </summary>
    public static class ManualWeightingParameter
    {
        /// <summary>
        /// A static constructor runs once per application domain, before the first use of any
        /// static member.
        /// </summary>
        static ManualWeightingParameter()
        {
            try
            {
                // Only the first row is used, and each column name must equal the property name it
                // fills.
                DataTable ManualsParameter = GetXmlToDataTable(FilesOperation.AssemblyDirectory, "ManualScaleParam");
                // When the table is null or has no rows, all values keep their defaults of 0 and
                // false.
                if (ManualsParameter != null && ManualsParameter.Rows.Count > 0)
                {
                    // The fields are assigned one after another, so if a later column is missing
                    // or not numeric, the earlier ones are already set and the rest keep their
                    // defaults; the error is logged and not rethrown.
                    ZeroUpperlimit = System.Convert.ToDouble(ManualsParameter.Rows[0][nameof(ZeroUpperlimit)].ToString());
                    ZeroLowerlimit = System.Convert.ToDouble(ManualsParameter.Rows[0][nameof(ZeroLowerlimit)].ToString());
                    ZeroStableTimes = System.Convert.ToDouble(ManualsParameter.Rows[0][nameof(ZeroStableTimes)].ToString());
                    WeightStableTimes = System.Convert.ToDouble(ManualsParameter.Rows[0][nameof(WeightStableTimes)].ToString());
                    // Only the exact text "Y" gives true; "y", "1" and "Yes" give false.
                    IsManualTare = ManualsParameter.Rows[0][nameof(IsManualTare)].ToString() == "Y" ? true : false;
                    BucketAutoCloseTime = System.Convert.ToDouble(ManualsParameter.Rows[0][nameof(BucketAutoCloseTime)].ToString());
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.ERR);
            }
        }
        /// <summary>
        /// 零点上限
        /// </summary>
        public static double ZeroUpperlimit { get; set; }
        /// <summary>
        /// 零点下限
        /// </summary>
        public static double ZeroLowerlimit { get; set; }
        /// <summary>
        /// 零点稳定时间
        /// </summary>
        public static double ZeroStableTimes { get; set; }
        /// <summary>
        /// 重量稳定时间
        /// </summary>
        public static double WeightStableTimes { get; set; }
        /// <summary>
        /// 是否手动去皮
        /// </summary>
        public static bool IsManualTare { get; set; }
        /// <summary>
        /// 料桶自动关闭时间
        /// </summary>
        public static double BucketAutoCloseTime { get; set; }
        //----------------------------------磅秤配置-----------------------------------------------
        /// <summary>
        /// 磅秤配置
        /// </summary>
        public static string ManualScaleConfig = "0-0-0-0-0-0-0";
        /// <summary>
        /// 磅秤料桶
        /// </summary>
        public static bool MSBucket = false;
        /// <summary>
        /// 磅秤料桶数量
        /// </summary>
        public static int MSBucketNum = 0;
        /// <summary>
        /// 磅秤放料门互锁
        /// </summary>
        public static bool MSDischargeLock = false;
        /// <summary>
        /// 磅秤进料门互锁
        /// </summary>
        public static bool MSEntryLock = false;
        /// <summary>
        /// 磅秤称型
        /// </summary>
        public static int MSScaleType = 0;
        /// <summary>
        /// 磅秤通讯协议
        /// </summary>
        public static int MSCommunicationType = 0;
        //----------------------------------磅秤灯-----------------------------------------------
        /// <summary>
        /// 是是灯
        /// </summary>
        public static bool isMeteringLamp = false;
        //----------------------------------线上称配置-----------------------------------------------
        /// <summary>
        /// 线上手动称类型
        /// </summary>
        public static int OnLineManualScaleType = 0;
        /// <summary>
        /// Builds the file path by removing trailing backslashes from Path and appending the name
        /// with ".xml", so "C:\App\" and "C:\App" both give "C:\App\ManualScaleParam.xml". Returns
        /// the first table of the converted data set.
        /// </summary>
        public static DataTable GetXmlToDataTable(string Path, string xmlName)
        {
            try
            {
                string ParameterPath = Path.TrimEnd(new[] { '\\' });
                ParameterPath += string.Format("\\{0}.xml", xmlName);
                var doc = new XmlDocument();
                // With XmlResolver set to null, the document's external resources are not resolved
                // during Load.
                doc.XmlResolver = null;
                doc.Load(ParameterPath);
                return XMLHelper.ConvertXmlToDataSet(doc.InnerXml).Tables[0];
            }
            catch
            {
                // Load and conversion errors reach the caller unchanged; the static constructor
                // above catches and logs them.
                throw;
            }
        }
    }
}
