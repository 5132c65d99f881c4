/*
 * Wraps an AutoScaleEncrypt instance and reduces its events to one EncryptDogState flag. A login
 * failure ends the process, expiry failures clear the flag, and a pass or factory test sets it.
 * The timer event runs AppEncryptDogCheck with true, while WORunEncryptDogCheck runs the check
 * with false and then reads the flag the handlers left. Machines listed in NBCodes skip the dongle
 * call, and errors are shown in message boxes instead of being thrown.
 */
using System;
using System.Linq;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Windows;
using System.Collections;

namespace AutoScale
{
    public class EncryptDogMtd
    {
        public EncryptDogMtd()
        {
            // All six handlers are attached right after construction; apart from the NBCodes path
            // in WORunEncryptDogCheck, EncryptDogState changes only through them.
            autoScaleEncrypt = new AutoScaleEncryptDogMtd.AutoScaleEncrypt(30);
            autoScaleEncrypt.DogLoginFailEvent += AutoScaleEncrypt_DogLoginFailEvent;
            autoScaleEncrypt.FactoryTestEvent += AutoScaleEncrypt_FactoryTestEvent;
            autoScaleEncrypt.ExpDateCheckFailEvent += AutoScaleEncrypt_ExpDateCheckFailEvent;
            autoScaleEncrypt.ExpDataPastEvent += AutoScaleEncrypt_ExpDataPastEvent;
            autoScaleEncrypt.DogCheckPassEvent += AutoScaleEncrypt_DogCheckPassEvent;
            autoScaleEncrypt.DoTimerDogCheckEvent += AutoScaleEncrypt_DoTimerDogCheckEvent;
        }

        #region
        public void AutoScaleEncrypt_DogLoginFailEvent(object obj)
        {
            try
            {
                this.EncryptDogState = false;
                // FindResource throws when A0030 is missing, which jumps to the catch, shows the
                // exception text and skips the logging and exit.
                MessageBox.Show(System.Windows.Application.Current.FindResource("A0030").ToString(), "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
                
                #region 退出系统
                arrLog.Clear();
                arrLog.Add("加密狗登录验证失败,错误状态：" + obj.ToString());
                FilesOperation.Log.GetIns().WriteReadmeLog(arrLog, FilesOperation.Log.LogType.Normal, logFileName);
                System.Environment.Exit(0);
                #endregion  
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }

        }

        public void AutoScaleEncrypt_FactoryTestEvent(object obj)
        {
            try
            {
                this.EncryptDogState = true;
                var bo = Convert.ToBoolean(obj);//厂内试机
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Expiry check failure logs the reported status and clears the flag, without ending the
        /// process; ExpDataPast below does the same with a fixed text.
        /// </summary>
        public void AutoScaleEncrypt_ExpDateCheckFailEvent(object obj)
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("加密狗有效期验证失败,错误状态：" + obj.ToString());
                FilesOperation.Log.GetIns().WriteReadmeLog(arrLog, FilesOperation.Log.LogType.Normal, logFileName);
                this.EncryptDogState = false;//加密狗过期（已过期）
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        public void AutoScaleEncrypt_ExpDataPastEvent(object obj)
        {
            try
            {
                arrLog.Clear();
                arrLog.Add("加密狗有效期验证失败,已过期");
                FilesOperation.Log.GetIns().WriteReadmeLog(arrLog, FilesOperation.Log.LogType.Normal, logFileName);
                this.EncryptDogState = false;//加密狗过期（已过期）
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        public void AutoScaleEncrypt_DogCheckPassEvent(object obj)
        {
            try
            {
                this.EncryptDogState = true;//加密狗
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Raised by the encrypt object for periodic checks and reruns the check with true, which
        /// can in turn raise the events above.
        /// </summary>
        public void AutoScaleEncrypt_DoTimerDogCheckEvent(object obj)
        {
            try
            {
                AppEncryptDogCheck();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }
        #endregion

        /// <summary>
        /// False until a handler or WORunEncryptDogCheck sets it; callers read it after a check.
        /// </summary>
        public bool EncryptDogState { get; set; }

        #region        
        public void AppEncryptDogCheck()
        {
            try
            {
                // A listed UUID returns before the dongle call and leaves EncryptDogState
                // unchanged, unlike WORunEncryptDogCheck, which sets it true.
                if (NBCodes.Contains(Common.FingerPrint.GetUUID()))
                {
                    return;
                }
                autoScaleEncrypt.AutoScaleEncryptDogCheck(true);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public void WORunEncryptDogCheck()
        {
            try
            {
                if (NBCodes.Contains(Common.FingerPrint.GetUUID()))
                {
                    this.EncryptDogState = true;
                    return;
                }
                // The flag is read right after the call, so it shows what the handlers set during
                // it; if no event fires, the earlier value stays and decides whether the failure
                // line is logged.
                autoScaleEncrypt.AutoScaleEncryptDogCheck(false);
                if (!this.EncryptDogState)
                {
                    arrLog.Clear();
                    arrLog.Add("工单启动失败,加密狗已过期");
                    FilesOperation.Log.GetIns().WriteReadmeLog(arrLog, FilesOperation.Log.LogType.Normal, logFileName);
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
        }

        public string GetExpiryDate()
        {
            string date = string.Empty;
            try
            {
                // Stays an empty string when the read throws, after the error is shown.
                date = autoScaleEncrypt.GetExpiryDate();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return date;
        }

        public bool GetFactoryTest()
        {
            var bo = false;

            try
            {
                // False when the call throws.
                bo = autoScaleEncrypt.CheckFactoryTest();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, "", MessageBoxButton.OK, MessageBoxImage.Hand);
            }
            return bo;
        }


        /// <summary>
        /// Matched as exact strings against FingerPrint.GetUUID(); a match skips the dongle in both
        /// check methods above.
        /// </summary>
        public static string[] NBCodes = new string[] {
             "9E06C701-53C8-11CB-A96E-A19063A2AB9A",
        "9A7B-1C1D-BBF5-A91E-E30F-A924-A926-0735",
        "93BC-DFE2-EAEF-FBC3-E6FF-39D1-3B60-4F23",
        "DC01EC01-53C4-11CB-A8D0-F7974BA934DA",
        "EB3E-DBCB-8313-ED39-D323-793E-F1F5-9D78",
          "1777E581-54AD-11CB-B51C-B5A6F6E660BB",
        "4C4C4544-0034-5A10-8033-C6C04F5A5931",
        "39DE1481-5455-11CB-9F65-A979F9D5BEBE",
        "CD64CEE1-8F29-11DE-946C-818D8A02FDE3",
            "554C1E01-545B-11CB-B4D4-80903495553F"
        };
        #endregion        

        /// <summary>
        /// Cleared and refilled for each entry, so each write carries one message.
        /// </summary>
        private ArrayList arrLog = new ArrayList();
        private string logFileName = "EncryptDogLog";

        private AutoScaleEncryptDogMtd.AutoScaleEncrypt autoScaleEncrypt;
    }
}
