/*
 * Business layer for the flow monitor screens. Each query method passes its filters to
 * D_FlowRecord. If anything throws, it writes the exception to the error log with the PLCHAND_EX
 * type and returns an empty result instead, so callers always get a non-null table or tuple to
 * bind. GetFlowRecordH also returns the list of monthly databases it searched, and the caller
 * passes that list into GetFlowRecords so both queries read the same databases. GetTanks builds
 * the tank selector from Mtd.MachineNum without touching the database.
 */
using AutoScaleFlowMonitor.Common;
using AutoScaleFlowMonitor.DAL;
using FilesOperation;
using System;
using System.Collections.Generic;
using System.Data;
using static FilesOperation.Log;

namespace AutoScaleFlowMonitor.BLL
{
    public class B_FlowRecord
    {
        /// <summary>
        /// Every method here shares this data-access object.
        /// </summary>
        D_FlowRecord d_FlowRecord = new D_FlowRecord();

        /// <summary>
        /// 獲取流量記錄表
        /// </summary>
        public Tuple<DataTable,List<string>> GetFlowRecordH(DateTime dateTimeFrom, DateTime dateTimeTo, string workOrderNo, string batch, string tankNo)
        {
            try
            {
                return d_FlowRecord.GetFlowRecordH(dateTimeFrom, dateTimeTo, workOrderNo, batch, tankNo);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.PLCHAND_EX);
                // The empty list in Item2 makes a later GetFlowRecords call return an empty table
                // straight away.
                return new Tuple<DataTable, List<string>>(new DataTable(), new List<string>());
            }
        }

        /// <summary>
        /// 獲取流量表
        /// </summary>
        public DataTable GetFlowRecords(string workOrderNo, string batch, string tankNo,List<string> dbNameList)
        {
            try
            {
                return d_FlowRecord.GetFlowRecords(workOrderNo, batch, tankNo,dbNameList);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.PLCHAND_EX);
                return new DataTable();
            }
        }

        public DataTable GetFrequencySlopeHistorys(string workOrderNo,string batch,string tankNo)
        {
            try
            {
                return d_FlowRecord.GetFrequencySlopeHistorys(workOrderNo, batch, tankNo);

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.PLCHAND_EX);
                return new DataTable();
            }
        }

        public DataTable GetTanks()
        {
            try
            {
                DataTable dtTank = new DataTable();
                dtTank.Columns.Add("TankNo");
                dtTank.Columns.Add("TankName");

                // The first row has an empty TankNo and TankName. When it is selected, an empty
                // tankNo reaches the data layer, which then adds no TankNo filter, so this row
                // stands for every tank.
                DataRow drAll = dtTank.NewRow();
                drAll["TankNo"] = string.Empty;
                drAll["TankName"] = string.Empty;
                dtTank.Rows.Add(drAll);

                // Tanks are numbered from 1 to MachineNum, so MachineNum 18 gives rows 1 to 18
                // after the blank row. If MachineNum is zero or negative, only the blank row is
                // returned.
                for (int i = 0; i < Mtd.MachineNum(); i++)
                {
                    DataRow drTank = dtTank.NewRow();

                    drTank["TankNo"] = i + 1;
                    drTank["TankName"] = i + 1;

                    dtTank.Rows.Add(drTank);
                }

                return dtTank;

            }
            catch (Exception ex)
            {
                Log.GetIns().WriteErrorLog(ex, LogType.PLCHAND_EX);
                return new DataTable();
            }
        }
    }
}
