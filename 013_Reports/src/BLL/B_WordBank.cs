/*
 * Passes word-bank, alarm-log, per-form multi-language text and user queries straight to
 * D_WordBank, creating a new data-access object for each call and returning its DataTable as is.
 */
using System;
using System.Data;

using Reports.Common;
using Reports.Model;
using Reports.DAL;

namespace Reports.BLL
{
    public class B_WordBank
    {
        /// <summary>
        /// The optional str defaults to null and is forwarded unchanged along with the class and
        /// type codes.
        /// </summary>
        public DataTable GetWords(string WordClassCode, int TypeCode, string str = null)
        {
            try
            {
                return new D_WordBank().GetWordsXml(WordClassCode, TypeCode, str);
            }
            catch 
            {
                // The bare throw rethrows the data-layer exception with its original stack trace,
                // so callers see the failure unaltered.
                throw;
            }
        }

        public DataTable GetAlarmLog(DateTime DateFrom, DateTime DateTo, string AlarmGroup)
        {
            try
            {
                return new D_WordBank().GetAlarmLog(DateFrom, DateTo, AlarmGroup);
            }
            catch
            {
                throw;
            }
        }
        public DataTable GetMultiLanguageWords(string FormName)
        {
            try
            {
                return new D_WordBank().GetMultiLanguageWords(FormName);
            }
            catch
            {
                throw;
            }
        }
        public DataTable GetUser()
        {
            try
            {
                return new D_WordBank().GetUser();
            }
            catch
            {
                throw;
            }
        }
    }
}
