/*
 * 机器码 (AutoScale.Common.FingerPrint): the machine's SMBIOS UUID (Win32_ComputerSystemProduct.UUID),
 * compared by the dongle checks with the list of exempt machines.
 */
using System;
using System.Management;
using FilesOperation;

namespace AutoScale.Common
{
    public class FingerPrint
    {
        public static string GetUUID()
        {
            try
            {
                using (var searcher = new ManagementObjectSearcher("SELECT UUID FROM Win32_ComputerSystemProduct"))
                {
                    foreach (ManagementObject mo in searcher.Get())
                    {
                        return Convert.ToString(mo["UUID"]);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Error);
            }
            return string.Empty;
        }
    }
}
