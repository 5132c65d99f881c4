/*
 * Holds process-wide settings that the static constructor reads once from the application's
 * appSettings the first time the class is used; the public setters let other code change them
 * afterwards.
 */
using System;
using System.Configuration;

namespace Reports.BarcodePrint.SystemClass
{
    public class SysteSetting
    {
        /// <summary>
        /// Used by Printer as the column name for the caption lookup in the BarcodeLanguage table.
        /// </summary>
        public static string Language { get; set; }
        public static string MachineType { get; set; }
        public static int MachineID { get; set; }
        public static bool PrintBarcode { get; set; }
        /// <summary>
        /// 工厂代码
        /// </summary>
        public static string FactoryCode { get; set; }
        /// <summary>
        /// 打印2D条码
        /// </summary>
        public static bool CreateBarcode { get; set; }
        /// <summary>
        /// 完成品2D条码的有效期加值
        /// </summary>
        public static int CompletedBarcodeExDateAddDays { get; set; }

        static SysteSetting()
        {
            //语言
            Language = ConfigurationManager.AppSettings["Language"] == null ? "zh-CN" : ConfigurationManager.AppSettings["Language"].ToString();
            FactoryCode = ConfigurationManager.AppSettings["FactoryCode"] == null ? "" : ConfigurationManager.AppSettings["FactoryCode"].ToString();
            // Both flags are true only when the setting is "Y" in any letter case; a missing or
            // other value gives false.
            PrintBarcode = ConfigurationManager.AppSettings["PrintBarcode"] != null && ConfigurationManager.AppSettings["PrintBarcode"].ToString().ToUpper() == "Y";
            CreateBarcode = ConfigurationManager.AppSettings["CreateBarcode"] != null && ConfigurationManager.AppSettings["CreateBarcode"].ToString().ToUpper() == "Y";
            MachineType = ConfigurationManager.AppSettings["MachineType"] == null ? "" : ConfigurationManager.AppSettings["MachineType"].ToString();
            // A missing MachineID gives 1 and a missing day count gives 3. A non-numeric value
            // makes int.Parse throw inside the static constructor, which surfaces as
            // TypeInitializationException and leaves the class unusable for the process.
            MachineID = ConfigurationManager.AppSettings["MachineID"] == null ? 1 : int.Parse(ConfigurationManager.AppSettings["MachineID"].ToString());
            CompletedBarcodeExDateAddDays = ConfigurationManager.AppSettings["CompletedBarcodeExDateAddDays"] == null ? 3 : int.Parse(ConfigurationManager.AppSettings["CompletedBarcodeExDateAddDays"].ToString());
        }
    }
}
