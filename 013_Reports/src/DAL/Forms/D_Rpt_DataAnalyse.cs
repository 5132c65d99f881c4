/*
 * Builds and runs T-SQL report queries over production records: daily and hourly totals of
 * completed batch weight, and per-material weighing totals with each material's share. Each method
 * doubles the single quotes in its time strings with SqlEscape and picks a query variant by
 * Mtd.IntegratedDbMode. It then formats the values straight into the SQL text and returns the
 * table from the shared db field. In integrated mode the queries read PMS.dbo tables and also
 * filter on Corp and MachineID, taken from Mtd.BU_Code and Mtd.MachineID.
 */
using Reports.Common;
using Reports.dbHelper;
using System;
using System.Linq;
using System.Text;
using System.Data;

namespace Reports.DAL.Forms
{
    public class D_Rpt_DataAnalyse
    {
        /// <summary>
        /// Created with each instance and reused by all three query methods; no other state is kept
        /// between calls.
        /// </summary>
        DB db = new DB();

        /// <summary>
        /// Doubles each single quote so the value stays inside the quoted SQL literal it is
        /// formatted into, e.g. a'b becomes a''b; null passes through unchanged.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }

        /// <param name="IsAddVoidValueData">是否添加统计周期内的空数据列</param>
        public DataTable GetDayCrop(string StartTime, string FinishTime, Boolean IsAddVoidValueData = false)
        {
            // Returns one row per calendar day, with Date as yyyy-mm-dd (style 23) and Weight as
            // the summed BatchWeight of barcodes created strictly after StartTime and strictly
            // before FinishTime; the fixed-width text makes ordering by Date match date order.
            try
            {
                StartTime = SqlEscape(StartTime);
                FinishTime = SqlEscape(FinishTime);
                StringBuilder sb = new StringBuilder();
                // With IsAddVoidValueData, the batch first fills #TMP with one zero-weight row per
                // day, stepping a day at a time from StartTime while still within FinishTime, and
                // unions it with the real rows before grouping. Empty days then appear with Weight
                // 0 and days with data keep their sum; e.g. midnight to midnight two days later
                // inserts three days, and barcodes only on the middle one give 0, its total, 0.
                if (IsAddVoidValueData)
                {
                    if (!Mtd.IntegratedDbMode)
                    {
                        sb.AppendLine(string.Format(@"
declare @StartTime DateTime,@EndTime DateTime,@TempTime DATETIME
 set @StartTime = '{0}'
 set @EndTime = '{1}'
 SET @TempTime = @StartTime
    --创建字临时表#TMP
    CREATE TABLE #TMP    (
        [Date] varchar(100),
		[Weight] decimal(15,4)    )
    --将给时间段内的日期插入临时表#TMP
    WHILE(@TempTime BETWEEN @StartTime AND @EndTime)
        BEGIN
            INSERT INTO #TMP VALUES(
                CONVERT(varchar(100), @TempTime,23),0
            )
            SET @TempTime = DATEADD(DAY,1,@TempTime)
        END
    
select [Date],sum(BatchWeight) Weight from ( 
 (select CONVERT(varchar(100), CreateTime,23) [Date],BatchWeight from t_MFG_WorkOrderCompletionBarcode 
 where CreateTime > @StartTime and CreateTime < @EndTime )
 union all
  (SELECT [Date],[Weight] FROM #TMP)
 ) t1 group by [Date] 
 order by [Date] 

DROP TABLE #TMP 
", StartTime, FinishTime));
                    }
                    else
                    {
                        // Same batch as above, but reading PMS.dbo and limited to one Corp and
                        // MachineID; {3} is written without quotes because it sets the int
                        // variable @MachineID.
                        sb.AppendLine(string.Format(@"
declare @StartTime DateTime,@EndTime DateTime,@TempTime DATETIME
declare @Corp varchar(50),@MachineID int 
set @StartTime = '{0}'
set @EndTime = '{1}'
SET @TempTime = @StartTime
set @Corp='{2}'
set @MachineID ={3}
--创建字临时表#TMP
CREATE TABLE #TMP    (
[Date] varchar(100),
[Weight] decimal(15,4)    )
--将给时间段内的日期插入临时表#TMP
WHILE(@TempTime BETWEEN @StartTime AND @EndTime)
BEGIN
    INSERT INTO #TMP VALUES(
        CONVERT(varchar(100), @TempTime,23),0
    )
    SET @TempTime = DATEADD(DAY,1,@TempTime)
END
    
select [Date],sum(BatchWeight) Weight from 
( 
    select CONVERT(varchar(100), CreateTime,23) [Date],BatchWeight 
    from PMS.dbo.t_MFG_WorkOrderCompletionBarcode 
    where CreateTime > @StartTime and CreateTime < @EndTime
    and Corp=@Corp and MachineID= @MachineID 
    union all
    SELECT [Date],[Weight] FROM #TMP 
) t1 group by [Date] 
order by [Date] 

DROP TABLE #TMP 
", StartTime, FinishTime,Mtd.BU_Code,Mtd.MachineID));
                    }
                }
                else
                {
                    // Without filler rows, only days that have at least one barcode in the range
                    // are returned.
                    if (!Mtd.IntegratedDbMode)
                    {
                        sb.AppendLine(" select [Date],sum(BatchWeight) Weight from ( ");
                        sb.AppendLine(" select BatchWeight, CONVERT(varchar(100), CreateTime,23) [Date] from t_MFG_WorkOrderCompletionBarcode ");
                        sb.AppendLine(string.Format(" where CreateTime > '{0}' and CreateTime < '{1}' ", StartTime, FinishTime));
                        sb.AppendLine(" ) t1 group by [Date] ");
                        sb.AppendLine(" order by [Date] ");
                    }
                    else
                    {
                        sb.AppendLine(" select [Date],sum(BatchWeight) Weight from ( ");
                        sb.AppendLine(" select BatchWeight, CONVERT(varchar(100), CreateTime,23) [Date]  ");
                        sb.AppendLine(" from PMS.dbo.t_MFG_WorkOrderCompletionBarcode");
                        sb.AppendLine(string.Format(" where CreateTime > '{0}' and CreateTime < '{1}' ", StartTime, FinishTime));
                        sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                        sb.AppendLine(" ) t1 group by [Date] ");
                        sb.AppendLine(" order by [Date] ");
                    }
                }

                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                // Rethrows the exception unchanged with its original stack trace; the catch adds
                // no handling.
                throw;
            }
        }

        /// <param name="IsAddVoidValueData">是否添加统计周期内的空数据列</param>
        public DataTable GetHourCrop(string StartTime, string FinishTime, Boolean IsAddVoidValueData = false)
        {
            // Hourly counterpart of GetDayCrop with the same bounds and branches, but each key is
            // the first 13 characters of style 120 (yyyy-mm-dd hh) with ':00:00' appended, so a
            // barcode at 14:37:05 counts in the 14:00:00 row.
            try
            {
                StartTime = SqlEscape(StartTime);
                FinishTime = SqlEscape(FinishTime);
                StringBuilder sb = new StringBuilder();
                if (IsAddVoidValueData)
                {
                    if (!Mtd.IntegratedDbMode)
                    {
                        // #TMP gets one zero row per hour from StartTime while within FinishTime,
                        // keyed exactly like the data rows so both sides of the union group
                        // together; a StartTime that is not on the hour still truncates to its
                        // hour.
                        sb.AppendLine(string.Format(@"
declare @StartTime DateTime,@EndTime DateTime,@TempTime DATETIME
set @StartTime = '{0}'
set @EndTime = '{1}'
SET @TempTime = @StartTime
--创建字临时表#TMP
CREATE TABLE #TMP    (
[Date] varchar(100),
[Weight] decimal(15,4)    )
--将给时间段内的日期插入临时表#TMP
WHILE(@TempTime BETWEEN @StartTime AND @EndTime)
BEGIN
    INSERT INTO #TMP VALUES(
        CONVERT(varchar(13), @TempTime,120) + ':00:00' ,0
    )
    SET @TempTime = DATEADD(Hour,1,@TempTime)
END
    
select [Date],sum(BatchWeight) Weight from ( 
 (select CONVERT(varchar(13), CreateTime,120) + ':00:00'  [Date],BatchWeight from t_MFG_WorkOrderCompletionBarcode 
 where CreateTime > @StartTime and CreateTime < @EndTime )
 union all
  (SELECT [Date],[Weight] FROM #TMP)
 ) t1 group by [Date] 
 order by [Date] 

DROP TABLE #TMP 
", StartTime, FinishTime));
                    }
                    else
                    {
                        sb.AppendLine(string.Format(@"
declare @StartTime DateTime,@EndTime DateTime,@TempTime DATETIME
declare @Corp varchar(50),@MachineID int 
set @StartTime = '{0}'
set @EndTime = '{1}'
SET @TempTime = @StartTime
set @Corp='{2}'
set @MachineID ={3}
--创建字临时表#TMP
CREATE TABLE #TMP    (
[Date] varchar(100),
[Weight] decimal(15,4)    )
--将给时间段内的日期插入临时表#TMP
WHILE(@TempTime BETWEEN @StartTime AND @EndTime)
BEGIN
    INSERT INTO #TMP VALUES(
        CONVERT(varchar(13), @TempTime,120) + ':00:00' ,0
    )
    SET @TempTime = DATEADD(Hour,1,@TempTime)
END
    
select [Date],sum(BatchWeight) Weight from 
( 
    select CONVERT(varchar(13), CreateTime,120) + ':00:00'  [Date],BatchWeight 
    from PMS.dbo.t_MFG_WorkOrderCompletionBarcode 
    where CreateTime > @StartTime and CreateTime < @EndTime 
    and Corp=@Corp and MachineID= @MachineID 
    union all
    SELECT [Date],[Weight] FROM #TMP
) t1 group by [Date] 
order by [Date] 

DROP TABLE #TMP 
", StartTime, FinishTime, Mtd.BU_Code, Mtd.MachineID));
                    }
                }
                else
                {
                    if (!Mtd.IntegratedDbMode)
                    {
                        // Groups on the 13-character hour prefix and appends ':00:00' only in the
                        // outer select, so Date has the same text as in the filler branch.
                        sb.AppendLine(" select [Date] + ':00:00' [Date],sum(BatchWeight) Weight from ( ");
                        sb.AppendLine(" select BatchWeight,CONVERT(varchar(13), CreateTime,120) [Date] from t_MFG_WorkOrderCompletionBarcode ");
                        sb.AppendLine(string.Format(" where CreateTime > '{0}' and CreateTime < '{1}' ", StartTime, FinishTime));
                        sb.AppendLine(" ) t1 group by [Date] ");
                        sb.AppendLine(" order by [Date] ");
                    }
                    else
                    {
                        sb.AppendLine(" select [Date] + ':00:00' [Date],sum(BatchWeight) Weight from ( ");
                        sb.AppendLine(" select BatchWeight,CONVERT(varchar(13), CreateTime,120) [Date]  ");
                        sb.AppendLine(" from PMS.dbo.t_MFG_WorkOrderCompletionBarcode");
                        sb.AppendLine(string.Format(" where CreateTime > '{0}' and CreateTime < '{1}' ", StartTime, FinishTime));
                        sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                        sb.AppendLine(" ) t1 group by [Date] ");
                        sb.AppendLine(" order by [Date] ");
                    }
                }
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 物料使用统计
        /// </summary>
        public DataTable GetMaterialUseAnalyse(string StartTime, string FinishTime,bool SortByPercent = true)
        {
            // Sums valid (IsValid=1) WeighingValue per MaterialNo, counting null as 0, over
            // WeighTime from StartTime to FinishTime inclusive, unlike the strict bounds of the
            // crop queries. @sum is the total over all materials, and Percent is Weight*100/@sum
            // rounded to two places, e.g. 25 of 200 gives 12.50 and text 'MaterialNo     12.50%'.
            try
            {
                StartTime = SqlEscape(StartTime);
                FinishTime = SqlEscape(FinishTime);
                StringBuilder sb = new StringBuilder();
                // Appended after the derived table; ordering by Weight ascending equals ordering
                // by Percent because every row shares the same @sum, with MaterialNo breaking
                // ties.
                string sort = SortByPercent ? " order by Weight,MaterialNo" : " order by MaterialNo";
                if (!Mtd.IntegratedDbMode)
                {
                    // When @sum is 0, text is just the material number followed by five spaces,
                    // and nullif makes the divisor NULL, so Percent is NULL rather than raising a
                    // divide-by-zero error.
                    sb.AppendFormat(@"
declare @startTime DateTime,@finishTime DateTime
declare @sum decimal(18,4)
set @startTime='{0}'
set @finishTime='{1}'
select @sum = sum(isnull(WeighingValue,0)) from t_MFG_WeighingRecord
 where IsValid=1 
 and WeighTime>=@startTime and WeighTime<=@finishTime

 -- select MaterialNo,Weight,'[Material NO.]' +MaterialNo + '-[weight]' + convert(varchar(100),Weight) + '-[percent]' + (case @sum when 0 then '' else 
select MaterialNo,Weight,MaterialNo + '     ' + (case @sum when 0 then '' else 
	convert(varchar(100),Convert(decimal(18,2),Weight * 100.0/@sum)) + '%' end) [text] 
    ,Convert(decimal(18,2),Weight * 100.0/nullif(@sum,0)) [Percent]
from (
select MaterialNo ,sum(isnull(WeighingValue,0)) Weight from t_MFG_WeighingRecord
 where IsValid=1 
 and WeighTime>=@startTime and WeighTime<=@finishTime
 group by MaterialNo
 ) t
 {2}", StartTime, FinishTime, sort);
                }
                else
                {
                    // Corp and MachineID take {2} and {3} here, so the sort clause moves to {4};
                    // the total and the per-material sums share that filter, keeping percentages
                    // relative to the one machine.
                    sb.AppendFormat(@"
declare @startTime DateTime,@finishTime DateTime
declare @sum decimal(18,4)
declare @Corp varchar(50),@MachineID int 
set @startTime='{0}'
set @finishTime='{1}'
set @Corp='{2}'
set @MachineID ={3}

select @sum = sum(isnull(WeighingValue,0)) 
from PMS.dbo.t_MFG_WeighingRecord
where IsValid=1
and WeighTime>=@startTime and WeighTime<=@finishTime
and Corp=@Corp and MachineID= @MachineID
  
select MaterialNo,Weight,MaterialNo + '     ' + (case @sum when 0 then '' else 
convert(varchar(100),Convert(decimal(18,2),Weight * 100.0/@sum)) + '%' end) [text] 
,Convert(decimal(18,2),Weight * 100.0/nullif(@sum,0)) [Percent]
from (
    select MaterialNo ,sum(isnull(WeighingValue,0)) Weight 
    from PMS.dbo.t_MFG_WeighingRecord
    where IsValid=1
    and WeighTime>=@startTime and WeighTime<=@finishTime
    and Corp=@Corp and MachineID= @MachineID
    group by MaterialNo
 ) t
 {4}", StartTime, FinishTime, Mtd.BU_Code, Mtd.MachineID, sort);
                }

                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }


    }
}
