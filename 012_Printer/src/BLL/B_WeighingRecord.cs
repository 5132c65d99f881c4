/*
 * Wraps D_WeighingRecord's 2D barcode query for one work order and batch. Any exception is written
 * to the Printer error log and replaced by an empty DataTable, so callers cannot tell a failed
 * query from one that found no rows.
 */
using FilesOperation;
using FrmTemp;
using Printer.DAL;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Printer.BLL
{
    public class B_WeighingRecord
    {
        private D_WeighingRecord d_WeighingRecord;

        public B_WeighingRecord(string connStr, string dbIP)
        {
            d_WeighingRecord = new D_WeighingRecord(connStr, dbIP);
        }

        /// <summary>
        /// 获取2DBarcode
        /// </summary>
        /// <returns></returns>
        public DataTable GetPrint2DBarcode(string WorkOrderNo, int Batch)
        {
            try
            {
                return d_WeighingRecord.GetPrint2DBarcode(WorkOrderNo, Batch);
            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, Log.LogType.Printer);
                return new DataTable();
            }
        }
    }
}
