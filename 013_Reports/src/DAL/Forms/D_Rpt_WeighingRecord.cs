/*
 * Builds SQL text for each report of the weighing line, runs it, and returns the rows as a
 * DataTable or DataSet. Every method except the shift query branches on Mtd.IntegratedDbMode. In
 * standalone mode it queries one machine's tables. In shared mode it queries the shared tables and
 * adds filters on Corp = Mtd.BU_Code and MachineID = Mtd.MachineID. Text inputs pass through
 * EscapeSql before they are quoted into the SQL, and dates are formatted to strings first. The
 * class keeps no state: each method creates its own DB object, and its catch block rethrows.
 */
namespace Reports.DAL.Forms
{
    using System;

    using Reports.dbHelper;
    using System.Data;
    using System.Text;
    using System.Collections.Generic;
    using Reports.Common;

    /// <summary>
    /// 称量记录
    /// </summary>
    public class D_Rpt_WeighingRecord
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string EscapeSql(string value)
        {
            // Doubles each single quote so the value stays inside one '...' literal, e.g. O'Neil
            // becomes O''Neil. Null stays null, and AppendFormat or string.Format writes null as
            // empty text, so a null filter turns into like '%%'.
            return value == null ? null : value.Replace("'", "''");
        }

        /// <summary>
        /// 查询已完成的加料工单记录
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public DataTable GetWeighingRecord(string WorkOrderNo, string FromTime,string ToTime,ref DataTable dt)
        {
            // Runs two queries. The first finds which materials occur and writes them into the ref
            // dt, so the caller gets the material and channel list. The second uses that list as
            // pivot columns and returns one row per work order and batch.
            try
            {
                DB db = new DB();
                StringBuilder str = new StringBuilder();

                // Wraps each material number in brackets inside SQL, so dt holds the pivot column
                // names in that form. Rows with an empty MaterialNo are left out, which keeps an
                // empty column name out of the pivot.
                str.AppendFormat("select distinct '['+MaterialNo+']' as MaterialNo,ChannelNo from t_MFG_WeighingRecord where WorkOrderNo like '%{0}%' and MaterialNo<>''", EscapeSql(WorkOrderNo));

                // The time filter is added only when FromTime has text, and then both bounds are
                // inclusive. ToTime is inserted as given, with no check of its own.
                if (!string.IsNullOrWhiteSpace(FromTime))
                    str.AppendFormat(" and WeighTime>='{0}' and WeighTime<='{1}'", EscapeSql(FromTime), EscapeSql(ToTime));

                // Channel order fixes the left-to-right order of the material columns in the
                // pivoted result.
                str.Append(" order by ChannelNo");

                dt = db.ExecuteDataTable(str.ToString());

                List<string> lstMaterialNO = new List<string>();
                foreach (DataRow dr in dt.Rows)
                {
                    string strColumn = dr["MaterialNo"].ToString();
                    // Strips the brackets that the SQL added, to get the bare material number
                    // back.
                    string strName = strColumn.Substring(1, strColumn.Length - 2);
                    // Re-brackets the name and doubles any ], so that a name containing ] stays
                    // one quoted identifier. Example: material A]1 arrives as [A]1], is cut to
                    // A]1, and becomes [A]]1].
                    string strQuoted = "[" + strName.Replace("]", "]]") + "]";
                    if (!lstMaterialNO.Contains(strQuoted))
                        lstMaterialNO.Add(strQuoted);
                }
                if (lstMaterialNO.Count == 0)
                    return db.ExecuteDataTable("select WorkOrderNo,Batch from t_MFG_WeighingRecord where 1=0");
                // This comma list is used twice: in the outer select list and in the pivot's IN
                // clause. The two must match for the columns to line up.
                string strMoaterials = string.Join(",", lstMaterialNO);

                // The builder is reused, so the first query's text has to be cleared before the
                // second query is appended.
                str.Clear();
                str.AppendFormat("select WorkOrderNo,Batch,{0} from (select WorkOrderNo,Batch,MaterialNo, ", strMoaterials);
                // Each cell is the weight times 1000, rounded to one decimal, then '|' and the
                // IsError flag. Example: 0.12345 becomes 123.45, which is cast to 123.5, giving
                // "123.5|0". Readers of the table must split on '|'.
                str.AppendFormat(" CAST(CAST(WeighingValue*1000 AS DECIMAL(10,1)) AS VARCHAR)+'|'+CAST(IsError AS varchar) WeighingValue from t_MFG_WeighingRecord where WorkOrderNo like '%{0}%' and MaterialNo<>''", EscapeSql(WorkOrderNo));

                // Repeats the first query's filters, so the pivoted rows come from the same
                // records that produced the column list.
                if (!string.IsNullOrWhiteSpace(FromTime))
                    str.AppendFormat(" and WeighTime>='{0}' and WeighTime<='{1}'", EscapeSql(FromTime), EscapeSql(ToTime));

                // MAX over the text values picks a single entry per work order, batch and
                // material. If several records share those keys, the string that sorts highest
                // wins.
                str.AppendFormat(") p Pivot(MAX(WeighingValue) For MaterialNo in ({0})) AS pvt order by WorkOrderNo,Batch", strMoaterials);
                return db.ExecuteDataTable(str.ToString());
            }
            catch
            {
                // A bare throw passes the exception up with its stack trace unchanged.
                throw;
            }
        }

        /// <summary>
        /// 查询已完成的加料工单记录，更改返回数据格式
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public DataSet GetWeighingRecord2(string WorkOrderNo, DateTime FromTime, DateTime ToTime,string FormulaCode)
        {
            try
            {
                // Fixed value passed as the fourth argument of either stored procedure.
                int intUHF = 1;

                DB db = new DB();
                StringBuilder str = new StringBuilder();

                // Standalone mode calls p_GetWeighingRecord with five arguments. Shared mode calls
                // p_IGetWeighingRecord and adds BU_Code (quoted) and MachineID (unquoted). Both
                // send times formatted to the minute, so 10:30:45 is sent as 10:30.
                if (!Mtd.IntegratedDbMode)
                    str.AppendFormat(@"EXEC p_GetWeighingRecord '{0}','{1}','{2}',{3},'{4}'",
                        EscapeSql(WorkOrderNo), FromTime.ToString("yyyy-MM-dd HH:mm"), ToTime.ToString("yyyy-MM-dd HH:mm"), intUHF, EscapeSql(FormulaCode));
                else
                    str.AppendFormat(@"EXEC p_IGetWeighingRecord '{0}','{1}','{2}',{3},'{4}','{5}',{6}",
                        EscapeSql(WorkOrderNo), FromTime.ToString("yyyy-MM-dd HH:mm"), ToTime.ToString("yyyy-MM-dd HH:mm"), intUHF, EscapeSql(FormulaCode), Mtd.BU_Code, Mtd.MachineID);

                return db.Query(str.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 人工称量记录
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <returns></returns>
        public DataTable GetManualWeighingRecord(DateTime From, DateTime To)
        {
            try
            {
                StringBuilder str = new StringBuilder();

                // Both bounds use the shared DBDateTimeFormat, and both are inclusive in the where
                // clause.
                string strFrom = From.ToString(DateFormatConst.DBDateTimeFormat);
                string strTo = To.ToString(DateFormatConst.DBDateTimeFormat);

                if (!Mtd.IntegratedDbMode)
                {
                    // Manual weighings are the records whose WorkOrderNo holds the marker
                    // 'ManualWeighed'. A null weight reads as 0, and the value is scaled by 1000
                    // like the other reports.
                    str.AppendLine(" SELECT [MaterialNo],isnull([WeighingValue],0)*1000 WeighingValue,[WeighTime] ");
                    str.AppendLine(" FROM [AWS_V5].[dbo].[t_MFG_WeighingRecord] where WorkOrderNo = 'ManualWeighed'");
                    str.AppendLine(string.Format(" and WeighTime>='{0}' and WeighTime<='{1}'", strFrom, strTo));
                }
                else 
                {
                    str.AppendLine(" SELECT [MaterialNo],isnull([WeighingValue],0)*1000 WeighingValue,[WeighTime] ");
                    str.AppendLine(" FROM [PMS].[dbo].[t_MFG_WeighingRecord] where WorkOrderNo = 'ManualWeighed'");
                    str.AppendLine(string.Format(" and WeighTime>='{0}' and WeighTime<='{1}'", strFrom, strTo));
                    // Shared mode limits the rows to this site and machine.
                    str.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }

                return new DB().ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 工单成本
        /// </summary>
        /// <param name="WorkOrderNo"></param>
        /// <returns></returns>
        public DataTable GetWordOrderCost(string WorkOrderNo)
        {
            try
            {
                StringBuilder str = new StringBuilder();
                // Calls the stored procedure with the escaped work order number in quotes,
                // followed by Mtd.MachineNum() as an unquoted argument.
                if (!Mtd.IntegratedDbMode)
                    str.AppendFormat(@"exec p_GetWeighingRecordAndStock '" + EscapeSql(WorkOrderNo) + @"'," + Mtd.MachineNum() + "");

                return new DB().ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 生成物料标签
        /// </summary>
        /// <param name="batchBarcode"></param>
        /// <returns></returns>
        public DataSet GetWeighingBarcode(string batchBarcode)
        {
            try
            {
                // Factor applied to both BatchWeight and WeighingValue, so the two columns use the
                // same unit as the other reports.
                decimal m = 1000;
                StringBuilder str = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // The inner query w lists every completion barcode that starts with
                    // batchBarcode. It joins each one to the weighing records of the same work
                    // order and batch, giving one row per weighed channel. The outer join then
                    // adds the valid material barcode recorded for that work order, batch and
                    // channel. Because both joins are left joins, a completion barcode with no
                    // weighings still appears, with null material fields.
                    str.AppendLine(string.Format(" select w.WorkOrderNo,w.Batch,w.BatchWeight*{0} BatchWeight,w.Barcode,w.MaterialNo,b.WeighingValue*{0} WeighingValue", m));
                    str.AppendLine(" ,b.Barcode as MaterialBarcode,w.CreateTime from ");
                    str.AppendLine(" 	(SELECT l.[id] ");
                    str.AppendLine("       ,l.[WorkOrderNo] ");
                    str.AppendLine("       ,l.[Batch] ");
                    str.AppendLine("       ,l.[BatchWeight] ");
                    str.AppendLine("       ,l.[Barcode] ");
                    str.AppendLine("       ,l.[CreateTime] ");
                    str.AppendLine(" 	  ,r2.ChannelNo ");
                    str.AppendLine(" 	  ,r2.MaterialNo ");
                    str.AppendLine(" 	  ,r2.WeighingValue ");
                    str.AppendLine("    FROM [dbo].[t_MFG_WorkOrderCompletionBarcode] l ");
                    str.AppendLine("   left join [dbo].[t_MFG_WeighingRecord]  r2 ");
                    str.AppendLine("   on l.WorkOrderNo=r2.WorkOrderNo ");
                    str.AppendLine("   and l.Batch=r2.Batch ");
                    // Prefix match: only the end of the pattern gets %, so the given text must be
                    // the start of the barcode.
                    str.AppendLine(string.Format("   where l.Barcode like '{0}%') w ", EscapeSql(batchBarcode)));
                    str.AppendLine("   left join [dbo].[t_MFG_WeighingRecordBarcode] b ");
                    str.AppendLine("   on w.WorkOrderNo=b.WorkOrderNo ");
                    str.AppendLine("   and w.Batch=b.Batch ");
                    str.AppendLine("   and w.ChannelNo=b.ChannelNo ");
                    str.AppendLine("   and b.IsValid=1");
                    str.AppendLine("   order by w.WorkOrderNo,w.MaterialNo,w.Batch ");
                }
                else 
                {
                    // Same shape as the standalone query. Every join also matches on Corp and
                    // MachineID, and the weighing join keeps only IsValid=1 records.
                    str.AppendLine(string.Format(" select w.WorkOrderNo,w.Batch,w.BatchWeight*{0} BatchWeight,w.Barcode,w.MaterialNo,b.WeighingValue*{0} WeighingValue", m));
                    str.AppendLine(" ,b.Barcode as MaterialBarcode,w.CreateTime from ");
                    str.AppendLine(" 	(SELECT l.[id] ");
                    str.AppendLine("       ,l.[WorkOrderNo] ");
                    str.AppendLine("       ,l.[Batch] ");
                    str.AppendLine("       ,l.[BatchWeight] ");
                    str.AppendLine("       ,l.[Barcode] ");
                    str.AppendLine("       ,l.[CreateTime] ");
                    str.AppendLine(" 	  ,r2.ChannelNo ");
                    str.AppendLine(" 	  ,r2.MaterialNo ");
                    str.AppendLine(" 	  ,r2.WeighingValue ");
                    str.AppendLine(" 	  ,l.Corp,l.MachineID");
                    str.AppendLine("   FROM PMS.[dbo].[t_MFG_WorkOrderCompletionBarcode] l ");
                    str.AppendLine("   left join PMS.[dbo].[t_MFG_WeighingRecord]  r2 ");
                    str.AppendLine("   on l.WorkOrderNo=r2.WorkOrderNo ");
                    str.AppendLine("   and l.Batch=r2.Batch ");
                    str.AppendLine("   and r2.Corp = l.Corp and r2.MachineID = l.MachineID and r2.IsValid=1");
                    str.AppendLine(string.Format("   where l.Barcode like '{0}%' ", EscapeSql(batchBarcode)));
                    // The site filter sits on the completion barcodes, and the joins carry the
                    // same Corp and MachineID down to the weighing and barcode rows.
                    str.AppendLine(string.Format(" 	and l.Corp='{0}' and l.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    str.AppendLine("   ) w");
                    str.AppendLine("   left join PMS.[dbo].[t_MFG_WeighingRecordBarcode] b ");
                    str.AppendLine("   on w.WorkOrderNo=b.WorkOrderNo ");
                    str.AppendLine("   and w.Batch=b.Batch ");
                    str.AppendLine("   and w.ChannelNo=b.ChannelNo ");
                    str.AppendLine("   and b.IsValid=1");
                    str.AppendLine("   and b.Corp= w.Corp and b.MachineID=w.MachineID");
                    str.AppendLine("   order by w.WorkOrderNo,w.MaterialNo,w.Batch ");
                }
                return (new DB()).Query(str.ToString());

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 入库记录查询
        /// </summary>
        /// <param name="MaterialNo"></param>
        /// <param name="FromTime"></param>
        /// <param name="ToTime"></param>
        /// <returns></returns>
        public DataTable GetStockInRecord(string MaterialNo, DateTime FromTime, DateTime ToTime)
        {
            try
            {
                StringBuilder str = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // The unit weight comes from the barcode master. When no barcode row matches,
                    // the left join leaves it null and the stock row's Qty is used instead.
                    str.AppendLine("select BucketNo,t1.MaterialNo,ISNULL(t2.UnitBarcodeWeight,t1.Qty) UnitBarcodeWeight,t1.Barcode,t1.CreateTime,t2.ExpirationDate,t2.LotNo  ");
                    str.AppendLine(" from t_BAS_BucketStock t1 left join t_BAS_MaterialBarcode t2 on t1.Barcode=t2.Barcode");
                    // Both time bounds are inclusive to the second, and the material number is
                    // matched as a substring. AppendLine ended the previous line, so "where"
                    // starts on a fresh line.
                    str.AppendFormat("where t1.CreateTime>='{0}' and t1.CreateTime<='{1}' and t1.MaterialNo like '%{2}%'", FromTime.ToString("yyyy-MM-dd HH:mm:ss"), ToTime.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(MaterialNo));
                }
                else 
                {
                    str.AppendLine("select BucketNo,t1.MaterialNo,ISNULL(t2.UnitBarcodeWeight,t1.Qty) UnitBarcodeWeight,t1.Barcode,t1.CreateTime,t2.ExpirationDate,t2.LotNo  ");
                    str.AppendLine(" from LineInventory.dbo.t_BAS_BucketStock t1 left join LineInventory.dbo.t_BAS_MaterialBarcode t2 on t1.Barcode=t2.Barcode");
                    str.AppendFormat("where t1.CreateTime>='{0}' and t1.CreateTime<='{1}' and t1.MaterialNo like '%{2}%'", FromTime.ToString("yyyy-MM-dd HH:mm:ss"), ToTime.ToString("yyyy-MM-dd HH:mm:ss"), EscapeSql(MaterialNo));
                    // Shared mode adds the site filter after the where clause. The leading space
                    // separates it from the LIKE pattern.
                    str.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }

                return new DB().ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 查询消耗记录
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <returns></returns>
        public DataTable GetMicroMaterialRecord(DateTime From, DateTime To, int iType, string MaterialNo)
        {
            try
            {
                DB db = new DB();

                // Widens the range to whole days. It starts at midnight of From's day and runs up
                // to, but not including, midnight after To's day, since the SQL uses < on @dtTo. A
                // From at 10:15 therefore still counts that morning.
                string strFrom = From.ToString("yyyy-MM-dd 00:00:00");
                string strTo = To.AddDays(1).ToString("yyyy-MM-dd 00:00:00");
                string strII = "";
                // iType picks the period key: 0 gives the year, 1 gives year-month, and any other
                // value gives year-month-day. Month and day are not zero-padded. The quotes are
                // doubled because this text ends up inside the @selectSQL string literal.
                if (iType == 0)
                {
                    strII = " convert(nvarchar(4),year([WeighTime])) ";
                }
                else if (iType == 1)
                {
                    strII = " convert(nvarchar(4),year([WeighTime]))+''-''+convert(nvarchar(2),month([WeighTime])) ";
                }
                else
                {
                    strII = " convert(nvarchar(4),year([WeighTime]))+''-''+convert(nvarchar(2),month([WeighTime]))+''-''+convert(nvarchar(2),day([WeighTime])) ";
                }

                StringBuilder str = new StringBuilder();
                // Everything below is sent as one T-SQL batch. It declares the working variables,
                // then builds a pivot query as text and runs it with sp_executesql.
                str.AppendLine(" DECLARE @ColName varchar(4000) ");
                str.AppendLine(" DECLARE @ColNames varchar(4000) ");
                str.AppendLine(" DECLARE @ColNameAdd varchar(4000) ");
                str.AppendLine(" DECLARE @selectSQL nvarchar(4000) ");
                str.AppendLine(" DECLARE @dtFrom varchar(20) ");
                str.AppendLine(" DECLARE @dtTo varchar(20) ");
                str.AppendLine(" DECLARE @MaterialNo nvarchar(50) ");
                str.AppendLine(" BEGIN ");
                str.AppendLine("     SET NOCOUNT ON; ");
                // With XACT_ABORT ON, a runtime error inside the transaction rolls back the whole
                // batch instead of leaving it open.
                str.AppendLine("     SET XACT_ABORT ON; ");
                str.AppendLine("     SET @ColName='' ");
                str.AppendLine("     SET @ColNames='' ");
                str.AppendLine("     SET @ColNameAdd='' ");
                str.AppendLine("     SET @selectSQL='' ");
                str.AppendLine(string.Format(" set @dtFrom='{0}' ", strFrom));
                str.AppendLine(string.Format(" set @dtTo='{0}' ", strTo));
                // The material filter is escaped once in C# for this literal. The dynamic query
                // later applies REPLACE again, because there the value is spliced into a second
                // string literal.
                str.AppendLine(string.Format(" set @MaterialNo='{0}' ", EscapeSql(MaterialNo)));
                str.AppendLine("     BEGIN TRAN ");
                if (!Mtd.IntegratedDbMode)
                {
                    str.AppendLine("         BEGIN ");
                    // Collects the distinct column labels, each being MaterialNo-PartName with
                    // 'NULL' when no part matches. The range is [@dtFrom, @dtTo), and the labels
                    // go into a temp table that is dropped after use.
                    str.AppendLine("             select distinct t1.MaterialNo+'-'+ISNULL(t2.PartName,'NULL') AS MaterialNo into #T1 from [AWS_V5].[dbo].[t_MFG_WeighingRecord] t1 left join [AWS_V5].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo  ");
                    str.AppendLine("             where [MaterialNo] like '%'+ @MaterialNo +'%' and [WeighTime]>=@dtFrom and [WeighTime]<@dtTo ");
                    // These three selects build the column strings by concatenating across the
                    // rows in MaterialNo order, with ] doubled. For labels A-x and B-y: @ColName
                    // becomes "[A-x],[B-y],", @ColNames becomes "ISNULL([A-x],0)
                    // [A-x],ISNULL([B-y],0) [B-y],", and @ColNameAdd becomes
                    // "ISNULL([A-x],0)+ISNULL([B-y],0)+".
                    str.AppendLine("             select @ColName=@ColName+'['+REPLACE(MaterialNo,']',']]')+'],' from #T1 order by [MaterialNo] ");
                    str.AppendLine("             select @ColNames=@ColNames+'ISNULL('+'['+REPLACE(MaterialNo,']',']]')+'],'+'0) '+'['+REPLACE(MaterialNo,']',']]')+']'+',' from #T1 order by [MaterialNo] ");
                    str.AppendLine("             select @ColNameAdd=@ColNameAdd+'ISNULL('+'['+REPLACE(MaterialNo,']',']]')+'],'+'0)'+'+' from #T1 order by [MaterialNo] ");
                    str.AppendLine("             truncate table #T1 ");
                    str.AppendLine("             drop table #T1 ");
                    str.AppendLine("         END ");
                    // Cuts the trailing comma or plus sign. The <> '' guard skips the cut when
                    // nothing was found, so LEFT is never given a length of -1.
                    str.AppendLine("         if(@ColName<>'') set @ColName=LEFT(@ColName,LEN(@ColName)-1) ");
                    str.AppendLine("         if(@ColNames<>'') set @ColNames=LEFT(@ColNames,LEN(@ColNames)-1) ");
                    str.AppendLine("         if(@ColNameAdd<>'') set @ColNameAdd=left(@ColNameAdd,LEN(@ColNameAdd)-1) ");
                    str.AppendLine("         BEGIN ");
                    // The dynamic query sums weight×1000 per period and label, pivots the labels
                    // into columns with nulls shown as 0, and adds a Total column that is the sum
                    // of all material columns.
                    str.AppendLine("             set @selectSQL='select ConsumptionTime,'+@ColNames+', '+@ColNameAdd+' Total from   ");
                    str.AppendLine("             ( ");
                    // Same label expression as the temp table, with quotes doubled for the
                    // literal, so the pivot values match the names in @ColName exactly.
                    str.AppendLine(string.Format(" SELECT {0} as ConsumptionTime,MaterialNo+''-''+ISNULL(PartName,''NULL'') as MaterialNo,sum(cast([WeighingValue]*1000 as float)) as ConsumptionWeight FROM [AWS_V5].[dbo].[t_MFG_WeighingRecord] t1 ", strII));
                    str.AppendLine("             left join [AWS_V5].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo   ");
                    str.AppendLine(string.Format(" where [MaterialNo] like ''%'+REPLACE(@MaterialNo,'''','''''')+'%'' and [WeighTime]>='''+@dtFrom+''' and [WeighTime]<'''+@dtTo+''' group by {0},MaterialNo+''-''+ISNULL(PartName,''NULL'')  ", strII));
                    str.AppendLine("             ) p ");
                    str.AppendLine("             Pivot(SUM([ConsumptionWeight]) For [MaterialNo] in ('+@ColName+')) AS pvt ");
                    str.AppendLine("             order by [ConsumptionTime]' ");
                    str.AppendLine("         END ");
                    // When no material matched, the column lists are empty and the pivot would be
                    // invalid. So @selectSQL is replaced with a plain select filtered on [id]<0,
                    // which yields a MaterialNo column.
                    str.AppendLine("         if @ColName='' or @ColNameAdd='' ");
                    str.AppendLine("             BEGIN ");
                    str.AppendLine("                 set @selectSQL='select MaterialNo from [AWS_V5].[dbo].[t_MFG_WeighingRecord] where [id]<0' ");
                    str.AppendLine("             END ");

                    str.AppendLine("         EXEC sp_executesql @selectSQL ");
                }
                else
                {
                    // Shared mode carries the site as variables. It also keeps only IsValid=1
                    // records and reads part names from the inventory database.
                    str.AppendLine(" DECLARE @Corp varchar(50) ");
                    str.AppendLine(" DECLARE @MachineID int ");
                    str.AppendLine(string.Format(" set @Corp='{0}' ", Mtd.BU_Code));
                    str.AppendLine(string.Format(" set @MachineID={0} ", Mtd.MachineID));

                    str.AppendLine("         BEGIN ");
                    str.AppendLine("             select distinct t1.MaterialNo+'-'+ISNULL(t2.PartName,'NULL') AS MaterialNo into #T1   ");
                    str.AppendLine("             from [PMS].[dbo].[t_MFG_WeighingRecord] t1 ");
                    str.AppendLine("             left join [LineInventory].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo");
                    str.AppendLine("             where [MaterialNo] like '%'+ @MaterialNo +'%' and [WeighTime]>=@dtFrom and [WeighTime]<@dtTo ");
                    str.AppendLine("             and t1.IsValid=1");
                    str.AppendLine("             and t1.Corp=@Corp and t1.MachineID=@MachineID");
                    str.AppendLine("             select @ColName=@ColName+'['+REPLACE(MaterialNo,']',']]')+'],' from #T1 order by [MaterialNo] ");
                    str.AppendLine("             select @ColNames=@ColNames+'ISNULL('+'['+REPLACE(MaterialNo,']',']]')+'],'+'0) '+'['+REPLACE(MaterialNo,']',']]')+']'+',' from #T1 order by [MaterialNo] ");
                    str.AppendLine("             select @ColNameAdd=@ColNameAdd+'ISNULL('+'['+REPLACE(MaterialNo,']',']]')+'],'+'0)'+'+' from #T1 order by [MaterialNo] ");
                    str.AppendLine("             truncate table #T1 ");
                    str.AppendLine("             drop table #T1 ");
                    str.AppendLine("         END ");
                    str.AppendLine("         if(@ColName<>'') set @ColName=LEFT(@ColName,LEN(@ColName)-1) ");
                    str.AppendLine("         if(@ColNames<>'') set @ColNames=LEFT(@ColNames,LEN(@ColNames)-1) ");
                    str.AppendLine("         if(@ColNameAdd<>'') set @ColNameAdd=left(@ColNameAdd,LEN(@ColNameAdd)-1) ");
                    str.AppendLine("         BEGIN ");
                    str.AppendLine("             set @selectSQL='select ConsumptionTime,'+@ColNames+', '+@ColNameAdd+' Total from   ");
                    str.AppendLine("             ( ");
                    str.AppendLine(string.Format("           SELECT {0} as ConsumptionTime,MaterialNo+''-''+ISNULL(PartName,''NULL'') as MaterialNo,sum(cast([WeighingValue]*1000 as float)) as ConsumptionWeight  ",strII));
                    str.AppendLine("             FROM [PMS].[dbo].[t_MFG_WeighingRecord] t1");
                    str.AppendLine("             left join [LineInventory].[dbo].[t_BAS_Parts] t2 on t1.MaterialNo=t2.PartNo   ");
                    str.AppendLine("             where [MaterialNo] like ''%'+REPLACE(@MaterialNo,'''','''''')+'%'' and [WeighTime]>='''+@dtFrom+''' and [WeighTime]<'''+@dtTo+'''   ");
                    str.AppendLine("             and t1.IsValid=1");
                    // The site values are spliced into the dynamic text: Corp is quoted, and
                    // MachineID is cast to varchar.
                    str.AppendLine("             and t1.Corp=''' + @Corp + ''' and t1.MachineID=' + cast(@MachineID as varchar(10)) +'");
                    str.AppendLine(string.Format("             group by {0},MaterialNo+''-''+ISNULL(PartName,''NULL'')",strII));
                    str.AppendLine("             ) p ");
                    str.AppendLine("             Pivot(SUM([ConsumptionWeight]) For [MaterialNo] in ('+@ColName+')) AS pvt ");
                    str.AppendLine("             order by [ConsumptionTime]' ");
                    str.AppendLine("         END ");
                    str.AppendLine("         if @ColName='' or @ColNameAdd='' ");
                    str.AppendLine("             BEGIN ");
                    // The fallback query in shared mode has the same filters as the main query,
                    // apart from the impossible id condition.
                    str.AppendLine("                 set @selectSQL='select MaterialNo from [PMS].[dbo].[t_MFG_WeighingRecord] where [id]<0 ");
                    str.AppendLine("                 and IsValid=1 ");
                    str.AppendLine("                 and Corp=''' + @Corp + ''' and MachineID=' + cast(@MachineID as varchar(10)) +''");
                    str.AppendLine("             END ");

                    str.AppendLine("         EXEC sp_executesql @selectSQL ");
                }
                // Commits the transaction opened before the dynamic query, after its result set
                // has been produced.
                str.AppendLine("     COMMIT TRAN ");
                str.AppendLine(" END ");

                return db.ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 手动空斗校准记录
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <returns></returns>
        public DataTable GetScaleCheckRecord(DateTime From, DateTime To)
        {
            try
            {
                DB db = new DB();
                StringBuilder str = new StringBuilder();


                // Both bounds are exclusive here (> and < on EndTime), unlike the inclusive bounds
                // in the other reports.
                string strFrom = From.ToString(DateFormatConst.DBDateTimeFormat);
                string strTo = To.ToString(DateFormatConst.DBDateTimeFormat);

                if (!Mtd.IntegratedDbMode)
                {
                    // IsError is 'Y' only when RealValue lies outside StandardValue±Tolerance, and
                    // the edges count as in range. With standard 100 and tolerance 2, 97.9 gives Y
                    // while 98 and 102 give N. DENSE_RANK over EndTime gives scales that ended at
                    // the same moment one shared RecordNo, with no gaps.
                    str.AppendLine(" select*,(case when [RealValue]<[StandardValue]-[Tolerance] or  [RealValue]>[StandardValue]+[Tolerance] then 'Y' else 'N' end) IsError from ");
                    str.AppendLine(" (select DENSE_RANK() OVER (ORDER BY [EndTime]) AS RecordNo,[ScaleNo],[Tolerance],[StandardValue],[RealValue],[StartTime],[EndTime] ");
                    str.AppendLine(string.Format(" FROM [AWS_V5].[dbo].[t_MFG_EmptyBucketCheckScale] where [EndTime]>'{0}' and [EndTime]<'{1}') tb ", strFrom.ToString(), strTo.ToString()));
                }
                else
                {
                    str.AppendLine(" select*,(case when [RealValue]<[StandardValue]-[Tolerance] or  [RealValue]>[StandardValue]+[Tolerance] then 'Y' else 'N' end) IsError from ");
                    // Corp and MachineID lead the ranking. Because the filter keeps a single site
                    // and machine, the numbering is the same as in standalone mode.
                    str.AppendLine(" (select DENSE_RANK() OVER (ORDER BY [Corp],[MachineID],[EndTime]) AS RecordNo,[Corp],[MachineID],[ScaleNo],[Tolerance],[StandardValue],[RealValue],[StartTime],[EndTime] ");
                    str.AppendLine(string.Format(" FROM [PMS].[dbo].[t_MFG_EmptyBucketCheckScale] where [Corp]='{0}' and [MachineID]={1} and [EndTime]>'{2}' and [EndTime]<'{3}') tb ", Mtd.BU_Code, Mtd.MachineID, strFrom.ToString(), strTo.ToString()));
                }

                return db.ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 自动空斗校准记录
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <returns></returns>
        public DataTable GetAutoCheckScaleRecord(DateTime From, DateTime To)
        {
            try
            {
                DB db = new DB();
                StringBuilder str = new StringBuilder();

                string strFrom = From.ToString(DateFormatConst.DBDateTimeFormat);
                string strTo = To.ToString(DateFormatConst.DBDateTimeFormat);

                if (!Mtd.IntegratedDbMode)
                {
                    // Same tolerance check and RecordNo numbering as the manual check report, run
                    // against the automatic check table.
                    str.AppendLine(" select*,(case when [RealValue]<[StandardValue]-[Tolerance] or  [RealValue]>[StandardValue]+[Tolerance] then 'Y' else 'N' end) IsError from ");
                    str.AppendLine(" (select DENSE_RANK() OVER (ORDER BY [EndTime]) AS RecordNo,[ScaleNo],[Tolerance],[StandardValue],[RealValue],[StartTime],[EndTime] ");
                    str.AppendLine(string.Format(" FROM [AWS_V5].[dbo].[t_MFG_AutoCheckScaleRecord] where [EndTime]>'{0}' and [EndTime]<'{1}') tb ", strFrom.ToString(), strTo.ToString()));
                }
                else
                {
                    str.AppendLine(" select*,(case when [RealValue]<[StandardValue]-[Tolerance] or  [RealValue]>[StandardValue]+[Tolerance] then 'Y' else 'N' end) IsError from ");
                    str.AppendLine(" (select DENSE_RANK() OVER (ORDER BY [Corp],[MachineID],[EndTime]) AS RecordNo,[Corp],[MachineID],[ScaleNo],[Tolerance],[StandardValue],[RealValue],[StartTime],[EndTime] ");
                    // Shared mode filters to this site and machine, with exclusive EndTime bounds.
                    str.AppendLine(string.Format(" FROM [PMS].[dbo].[t_MFG_AutoCheckScaleRecord] where [Corp]='{0}' and [MachineID]={1} and [EndTime]>'{2}' and [EndTime]<'{3}') tb ", Mtd.BU_Code, Mtd.MachineID, strFrom.ToString(), strTo.ToString()));
                }

                return db.ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 查询需打印条码
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <returns></returns>
        public DataTable GetPrintBarcode(string WorkOrderNo, DateTime? From, DateTime? To, string FormulaCode)
        {
            try
            {
                DB db = new DB();
                StringBuilder str = new StringBuilder();

                // Convert.ToDateTime on a null DateTime? returns DateTime.MinValue, so a missing
                // bound is formatted as that value.
                string strFrom = Convert.ToDateTime(From).ToString(DateFormatConst.DBDateTimeFormat);
                string strTo = Convert.ToDateTime(To).ToString(DateFormatConst.DBDateTimeFormat);


                if (!Mtd.IntegratedDbMode)
                {
                    // One row per completion barcode. Batch weight is the sum of valid weighings
                    // ×1000, cast to one decimal; the formula is found through the work order.
                    // ISNULL replaces missing values with '', 0 or 2000-1-1 so the label fields
                    // are never null.
                    str.AppendLine(" select isnull(t1.[Barcode],'') Barcode,isnull(t1.[WorkOrderNo],'') WorkOrderNo,isnull(t1.[Batch],0) Batch,isnull(t2.BatchWeight,0) BatchWeight ");
                    str.AppendLine(" ,isnull(t1.CreateTime,'2000-1-1') WeighingTime ,isnull(t4.FormulaCode,'') FormulaNo,isnull(t4.FormulaName,'') FormulaName,isnull(t4.ProductNo,'') ProductNo ");
                    str.AppendLine(" from [AWS_V5].[dbo].[t_MFG_WorkOrderCompletionBarcode] t1 ");
                    str.AppendLine(" left join ");
                    str.AppendLine(" ( ");
                    str.AppendLine("   select [WorkOrderNo],[Batch],cast(sum(isnull([WeighingValue],0))*1000 as decimal(10,1)) BatchWeight ");
                    str.AppendLine("   from [AWS_V5].[dbo].[t_MFG_WeighingRecord] ");
                    str.AppendLine("   where [IsValid]=1 group by [WorkOrderNo],[Batch] ");
                    str.AppendLine("  ) t2 ");
                    str.AppendLine("  on t1.WorkOrderNo=t2.WorkOrderNo and t1.Batch=t2.Batch ");
                    str.AppendLine("  left join [AWS_V5].[dbo].[t_MFG_WorkOrder] t3 ");
                    str.AppendLine("  on t1.WorkOrderNo=t3.WorkOrderNo ");
                    str.AppendLine("  left join [AWS_V5].[dbo].[t_MFG_Formula] t4 ");
                    str.AppendLine("  on t3.FormulaGUID=t4.GUID ");
                    // BETWEEN includes both ends of the range.
                    str.AppendLine(string.Format("  where (t1.[CreateTime] between '{0}' and '{1}')  ", strFrom, strTo));
                    str.AppendLine(string.Format("  and t1.[WorkOrderNo] like '%{0}%' ", EscapeSql(WorkOrderNo)));
                    // Because the formula filter is in the where clause, rows without a matching
                    // formula are dropped: LIKE on a null FormulaCode is never true.
                    str.AppendLine(string.Format("  and t4.FormulaCode like '%{0}%' ", EscapeSql(FormulaCode)));
                }
                else
                {
                    str.AppendLine(" select isnull(t1.[Barcode],'') Barcode,isnull(t1.[WorkOrderNo],'') WorkOrderNo,isnull(t1.[Batch],0) Batch,isnull(t2.BatchWeight,0) BatchWeight ");
                    str.AppendLine(" ,isnull(t1.CreateTime,'2000-1-1') WeighingTime ,isnull(t4.FormulaCode,'') FormulaNo,isnull(t4.FormulaName,'') FormulaName,isnull(t4.ProductNo,'') ProductNo ");
                    str.AppendLine(" from [PMS].[dbo].[t_MFG_WorkOrderCompletionBarcode] t1 ");
                    str.AppendLine(" left join ");
                    str.AppendLine(" ( ");
                    str.AppendLine("   select [WorkOrderNo],[Batch],cast(sum(isnull([WeighingValue],0))*1000 as decimal(10,1)) BatchWeight ");
                    str.AppendLine("   from [PMS].[dbo].[t_MFG_WeighingRecord] ");
                    str.AppendLine("   where [IsValid]=1 group by [WorkOrderNo],[Batch] ");
                    str.AppendLine("  ) t2 ");
                    str.AppendLine("  on t1.WorkOrderNo=t2.WorkOrderNo and t1.Batch=t2.Batch ");
                    str.AppendLine("  left join [AWS_V5].[dbo].[t_MFG_WorkOrder] t3 ");
                    str.AppendLine("  on t1.WorkOrderNo=t3.WorkOrderNo ");
                    str.AppendLine("  left join [AWS_V5].[dbo].[t_MFG_Formula] t4 ");
                    str.AppendLine("  on t3.FormulaGUID=t4.GUID ");
                    str.AppendLine(string.Format("  where (t1.[CreateTime] between '{0}' and '{1}')  ", strFrom, strTo));
                    str.AppendLine(string.Format("  and t1.[WorkOrderNo] like '%{0}%' ", EscapeSql(WorkOrderNo)));
                    // The work order and formula filters match substrings, as in standalone mode.
                    str.AppendLine(string.Format("  and t4.FormulaCode like '%{0}%' ", EscapeSql(FormulaCode)));

                }

                return db.ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 生产统计
        /// </summary>
        /// <param name="From"></param>
        /// <param name="To"></param>
        /// <returns></returns>
        public DataTable GetProductionStatistics(DateTime From, DateTime To)
        {
            try
            {
                // From is formatted with the current culture's ToString. To is moved to 23:59:59
                // of its own day, so a To at 14:00 covers that whole day.
                string strFrom = From.ToString();
                string strTo = To.AddDays(1.0).Date.AddSeconds(-1.0).ToString();
                DB db = new DB();
                StringBuilder str = new StringBuilder();
                str.AppendLine("select FormulaCode,FormulaName, TotalBatch ,NGBatch,");
                // NGRate is the percentage of error batches, rounded to two decimals. For example,
                // 3 error batches out of 40 give 7.50. ISNULL turns a null ratio into 0.
                str.AppendLine("cast(ISNULL( (Cast(CAST(NGBatch*100 AS FLOAT)/TotalBatch As decimal(16,2))),0 ) as real) as NGRate,");
                // Echoes the covered day range as text columns for the report header, using the
                // same end-of-day rule as strTo.
                str.AppendFormat("'{0}' as FromTime,'{1}' as ToTime ", From.ToString("yyyy-MM-dd"), To.AddDays(1.0).Date.AddSeconds(-1.0).ToString("yyyy-MM-dd"));
                str.AppendLine("from( ");
                str.AppendLine("select  tt.FormulaCode, tt.FormulaName,SUM(tt.Batch) as TotalBatch ,SUM(tt.NGBatch) as NGBatch ");
                str.AppendLine("from (select t3.FormulaCode ,t3.FormulaName,COUNT(Batch) as Batch,isnull (t6.NGBatch,0) as NGBatch ");
                // t1 holds the distinct work order and batch pairs with a valid weighing in range.
                // t6 counts, per work order, the batches that have at least one valid record with
                // IsError set. Work orders with no errors get 0 through ISNULL.
                str.AppendFormat("from (select distinct WorkOrderNo,Batch from [dbo].[t_MFG_WeighingRecord] where [WeighTime] >='{0}' and [WeighTime]<='{1}' and IsValid=1) t1 ", strFrom, strTo);
                str.AppendLine("left join (select WorkOrderNo,count(Batch) as NGBatch from ");
                str.AppendFormat("(select distinct WorkOrderNo,Batch from [dbo].[t_MFG_WeighingRecord] where [WeighTime] >='{0}' and [WeighTime]<='{1}' and IsError!=0 and IsValid=1  ) A ", strFrom, strTo);
                str.AppendLine("group by WorkOrderNo)  t6 on  t6.WorkOrderNo =  t1.WorkOrderNo ");
                // The formula is found through the work order's FormulaGUID. Work orders without a
                // formula group under a null code and name.
                str.AppendLine("left join  t_MFG_WorkOrder t2 on t2.WorkOrderNo = t1.WorkOrderNo ");
                str.AppendLine("left join t_MFG_Formula t3 on t3.GUID = t2.FormulaGUID ");
                // The inner grouping also splits by work order and the NGBatch value. The outer query sums those
                // rows per formula, giving TotalBatch and NGBatch.
                str.AppendLine("group by t3.FormulaCode,t3.FormulaName ,t1.WorkOrderNo,t6.NGBatch ");
                str.AppendLine(") tt group by  FormulaCode,FormulaName)tn ");
                return db.ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 班次班次段
        /// </summary>
        /// <returns></returns>
        public DataTable GetShiftEntryByDate()
        {
            try
            {
                StringBuilder str = new StringBuilder();
                str.AppendLine(" select * from ");
                str.AppendLine(" (");
                // The first select adds a blank row with empty text and zero values to the union.
                // UNION also removes duplicate rows.
                str.AppendLine("	 select '' ShiftGuid,0 ShiftID,'' ShiftNo, 0 id,'' ShiftName,'' StartTime,'' EndTime,0 StartTimeMinutes,0 EndTimeMinutes");
                str.AppendLine("	 union");
                // Each effective shift is joined to its entries, and the label is built as
                // ShiftNo-ShiftName. A shift with no entries still yields a row, with null entry
                // fields.
                str.AppendLine("	 select t2.ShiftGuid,t1.id ShiftID,t1.ShiftNo,t2.id, (t1.ShiftNo + '-' + t2.ShiftName) ShiftName,t2.StartTime,t2.EndTime,t2.StartTimeMinutes,t2.EndTimeMinutes ");
                str.AppendLine("	 from t_BAS_Shifts t1");
                str.AppendLine("	 left join t_BAS_ShiftsEntry t2");
                str.AppendLine("	 on t2.ShiftGuid=t1.[Guid]");
                str.AppendLine("	 where t1.IsEffect=1");
                if (Mtd.IntegratedDbMode)
                    str.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                str.AppendLine(" ) a");
                // Sorting by ShiftID and then entry id keeps each shift's entries together, with
                // the zero-valued placeholder ordered by its 0 keys.
                str.AppendLine(" order by ShiftID, id");
                return new DB().ExecuteDataTable(str.ToString());
            }
            catch
            {
                throw;
            }
        }
    }
}
