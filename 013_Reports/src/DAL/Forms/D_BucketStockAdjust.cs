/*
 * Returns the bucket stock adjustments made between two times, with Qty multiplied by AdjustFlag
 * and by 1000; Qty 0.25 with AdjustFlag -1 comes out as -250. In integrated mode it reads the
 * LineInventory table and keeps only AreaNo 1 and the current Mtd.BU_Code and Mtd.MachineID.
 */
using Reports.Common;
using Reports.dbHelper;
using System;
using System.Data;
using System.Text;

namespace Reports.DAL.Forms
{
    public class D_BucketStockAdjust
    {
        //获取备料下料调整的记录
        public DataTable GetAdjustmentRecord(DateTime dtFrom, DateTime dtTo)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // Both bounds are written as yyyy-MM-dd HH:mm:ss text and both are inclusive,
                    // so a record stamped exactly at dtTo is returned.
                    sb.AppendFormat("select MaterialNo,BucketNo,Qty*AdjustFlag*1000 Qty,AdjustTime from t_BAS_BucketStockAdjustment where AdjustTime>='{0}' and AdjustTime<='{1}'",
                                    dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss"));
                }
                else
                {
                    sb.AppendLine(" select MaterialNo,BucketNo,Qty*AdjustFlag*1000 Qty,AdjustTime from LineInventory.dbo.t_BAS_BucketStockAdjustment");
                    sb.AppendLine(string.Format(" where AdjustTime>='{0}' and AdjustTime<='{1}'", dtFrom.ToString("yyyy-MM-dd HH:mm:ss"), dtTo.ToString("yyyy-MM-dd HH:mm:ss")));
                    sb.AppendFormat("  and AreaNo=1 and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID);
                }
                DB db = new DB();
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
