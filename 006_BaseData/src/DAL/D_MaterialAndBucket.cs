/*
 * Handles part rows of class '5' in t_BAS_Parts, machine buckets, bucket stock and a word-list
 * lookup, all by composing SQL text and passing it to DB methods. When Mtd.IntegratedDbMode is on,
 * parts and bucket stock are read from the LineInventory database, and stock queries are narrowed
 * to Mtd.BU_Code, Mtd.MachineID and AreaNo 1. GetMaterials and GetBuckets load tables whose
 * columns match the schema queries in SaveParts and SaveBuckets, so edited tables can be handed
 * back for saving. CanBeDelete reports whether a part is still referenced. uptBucketStocks zeroes
 * stock in a bucket that belongs to a part other than the one now assigned.
 */
using BaseData.dbHelper;
using BaseData.Model; using BaseData.Common;
using System;
using System.Text;
using System.Data;
using System.Windows.Forms;
using System.Linq;

namespace BaseData.DAL
{
    public class D_MaterialAndBucket
    {
        /// <summary>
        /// 转义SQL文本中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlText(object value)
        {
            // Doubles each single quote for use inside a quoted literal, e.g. O'Neil becomes
            // O''Neil. A null input returns null, which string.Format renders as an empty literal.
            return value == null ? null : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 获取物料信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetMaterials()
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendLine(" select id,PartNo,PartName,PartClass,Units,UnitBagWeight,UnitBarcodeWeight,BarcodeFormat,UsefulLife,Notes,ValidFlag");
                // Only parts with PartClass '5' are listed, ordered by part number. In integrated
                // mode, the table name gets the LineInventory.dbo. prefix so the query reaches
                // that database.
                sb.AppendLine(string.Format(" from {0}t_BAS_Parts where PartClass='5' order by PartNo", Mtd.IntegratedDbMode ? "LineInventory.dbo." : string.Empty));
                DB db = new DB();
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 判断物料编码是否已经存在
        /// </summary>
        /// <param name="pm"></param>
        /// <returns></returns>
        public bool isPartNoExisting(PartsModel pm)
        {
            try
            {
                DB db = new DB();
                // The check uses the part number alone, with no Corp or machine filter, so a
                // PartNo anywhere in the table counts. Any count above zero returns true.
                int num = Int32.Parse(db.ExecuteScalar(string.Format("select COUNT(PartNo) from {0}t_BAS_Parts where PartNo='{1}'", Mtd.IntegratedDbMode ? "LineInventory.dbo." : string.Empty, SqlText(pm.PartNo))).ToString());
                if (num > 0)
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 插入
        /// </summary>
        /// <param name="pm"></param>
        public void AddParts(PartsModel pm)
        {
            try
            {
                StringBuilder sbSQL = new StringBuilder();
                sbSQL.AppendLine(string.Format("INSERT INTO {0}t_BAS_Parts(PartNo,PartName,PartClass,Units,UnitBarcodeWeight,Notes,UnitBagWeight,BarcodeFormat,UsefulLife) VALUES(", Mtd.IntegratedDbMode ? "LineInventory.dbo." : string.Empty));
                // Text fields go through SqlText and are quoted. UnitBarcodeWeight, UnitBagWeight
                // and UsefulLife are written unquoted as their ToString output. ValidFlag is not
                // in the column list.
                sbSQL.AppendFormat("'{0}','{1}','{2}','{3}',{4},'{5}',{6},'{7}',{8})", SqlText(pm.PartNo), SqlText(pm.PartName), SqlText(pm.PartClass), SqlText(pm.Units), pm.UnitBarcodeWeight, SqlText(pm.Notes), pm.UnitBagWeight, SqlText(pm.BarcodeFormat), pm.UsefulLife);
                DB db = new DB();
                db.ExecuteNonQuery(sbSQL.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存物料数据源
        /// </summary>
        /// <param name="dt"></param>
        public void SaveParts(DataTable dt, DataGridView dgv)
        {
            try
            {
                DB db = new DB();
                // The where 1=0 query matches no rows, so it supplies only the column list, which
                // is the same list GetMaterials reads. dt and dgv are passed on to SaveDgvChg.
                db.SaveDgvChg(string.Format("select id,PartNo,PartName,PartClass,Units,UnitBagWeight,UnitBarcodeWeight,BarcodeFormat,UsefulLife,Notes,ValidFlag from {0}t_BAS_Parts where 1=0", Mtd.IntegratedDbMode ? "LineInventory.dbo." : string.Empty), dt, dgv);
            }
            catch
            {
                throw;
            }
        }
        public bool CanBeDelete(string PartNo)
        {
            try
            {
                bool isDelete;

                DB db = new DB();

                StringBuilder sql = new StringBuilder();
                // Counts formula entries that use the part as MaterialNo.
                sql.AppendFormat("select COUNT(MaterialNo) from t_MFG_FormulaEntry where MaterialNo='{0}'", SqlText(PartNo));
                int num1 = Int32.Parse(db.ExecuteScalar(sql.ToString()).ToString());

                sql.Clear();
                // Counts buckets assigned to the part. If either local count is above zero, the
                // part cannot be deleted.
                sql.AppendFormat("select COUNT(*) from t_BAS_Buckets where PartNo='{0}'", SqlText(PartNo));
                int num2 = Int32.Parse(db.ExecuteScalar(sql.ToString()).ToString());

                sql.Clear();

                isDelete = num1 <= 0 && num2 <= 0;

                // The integrated checks run only when the local ones passed. Overwriting isDelete
                // with their result therefore still gives the AND of all four counts.
                if (Mtd.IntegratedDbMode && isDelete)
                {
                    // AMMWS is referenced only if master.dbo.sysdatabases lists a database of that
                    // name. Otherwise the local result is returned unchanged.
                    if (Int32.Parse(db.ExecuteScalar("select COUNT(*) From master.dbo.sysdatabases where name='AMMWS'").ToString()) > 0)
                    {
                        sql.AppendFormat("select COUNT(MaterialNo) from AMMWS.dbo.t_MFG_FormulaEntry where MaterialNo='{0}'", SqlText(PartNo));
                        int num3 = Int32.Parse(db.ExecuteScalar(sql.ToString()).ToString());

                        sql.Clear();
                        // This bucket check in LineInventory has no Corp or MachineID filter.
                        sql.AppendFormat("select COUNT(*) from LineInventory.dbo.t_BAS_Buckets where PartNo='{0}'", SqlText(PartNo));
                        int num4 = Int32.Parse(db.ExecuteScalar(sql.ToString()).ToString());

                        sql.Clear();

                        isDelete = num3 <= 0 && num4 <= 0;
                    }


                }

                return isDelete;
            }
            catch
            {
                throw;
            }



        }
       
        /// <summary>
        /// 获取机台信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetMachines()
        {
            try
            {
                DB db = new DB();
                // Returns every machine; integrated mode does not narrow this list.
                return db.ExecuteDataTable("select MachineID,MachineName from t_BAS_Machines");
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取料仓信息
        /// </summary>
        /// <returns></returns>
        public DataTable GetBuckets(string MachineID)
        {
            try
            {
                StringBuilder sb = new StringBuilder();
                // RIGHT(BucketNo,2) turns the last two characters into an index, so B07 gives 7.
                // Only buckets with an index of at most Mtd.MachineNum() are kept, and buckets of
                // group MT are excluded here. PartNo is aliased cbPartNo, the same name as the
                // value column of GetPartNoList.
                sb.AppendFormat("select id,Corp,MachineID,BucketNo,PartNo cbPartNo,EditTime from t_BAS_Buckets where CAST(RIGHT(BucketNo,2) AS INT)<={0} and BucketGroup!='MT' and MachineID='{1}'", Mtd.MachineNum(), SqlText(MachineID));

                // MT buckets are added only when Mtd.OnLineManualScaleType is 2 or more and
                // Mtd.MSBucket is set, and they are limited by Mtd.MSBucketNum. The union takes
                // its column names from the first select, so PartNo still comes out as cbPartNo.
                if (Mtd.OnLineManualScaleType >= 2 && Mtd.MSBucket)
                {
                    sb.AppendLine(" union all");
                    sb.AppendFormat("select id,Corp,MachineID,BucketNo,PartNo,EditTime from t_BAS_Buckets where CAST(RIGHT(BucketNo,2) AS INT)<={0} and BucketGroup='MT' and MachineID='{1}' ", Mtd.MSBucketNum, SqlText(MachineID));
                }

                DB db = new DB();
                return db.ExecuteDataTable(sb.ToString());
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取物料编号列表和名称,填充料仓下拉框
        /// </summary>
        /// <returns></returns>
        public DataTable GetPartNoList()
        {
            try
            {
                DB db = new DB();
                // The leading row gives the list a blank entry, and since an empty string sorts
                // before any part number, it stays first. Other rows show PartNo-PartName text.
                // Only parts with ValidFlag 1 and PartClass '5' appear.
                return db.ExecuteDataTable(string.Format("select '' AS cbPartNo,'' AS PartName union all select PartNo cbPartNo,PartNo+'-'+PartName PartName from {0}t_BAS_Parts where ValidFlag=1 and PartClass='5' order by cbPartNo", Mtd.IntegratedDbMode ? "LineInventory.dbo." : string.Empty));
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 保存料仓数据源
        /// </summary>
        /// <param name="dt"></param>
        public void SaveBuckets(DataTable dt, DataGridView dgv)
        {
            try
            {
                DB bll = new DB();
                // Uses the same schema-only pattern as SaveParts, with the column list and
                // cbPartNo alias of GetBuckets.
                bll.SaveDgvChg("select id,Corp,MachineID,BucketNo,PartNo cbPartNo,EditTime from t_BAS_Buckets where 1=0", dt, dgv);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取料仓中物料的数量
        /// </summary>
        /// <returns></returns>
        public DataSet GetBucketsQty()
        {
            try
            {
                StringBuilder strSQL = new StringBuilder();

                if (!Mtd.IntegratedDbMode)
                {
                    // Starting from t_BAS_MachineChannels with a left join lists every channel,
                    // even one without stock, and ISNULL turns its missing sum into 0. Only stock
                    // rows with Validflag 1 are summed per bucket, and the sum is multiplied by
                    // 1000. Valid rows of 1.5 and 0.25 in one bucket give Qty 1750.
                    strSQL.AppendLine(" SELECT l.ChannelNo as [BucketNo],SUM(ISNULL(r.[SignedQty],0)) as Qty ");
                    strSQL.AppendLine(" FROM [dbo].[t_BAS_MachineChannels] l ");
                    strSQL.AppendLine(" left join  ");
                    strSQL.AppendLine(" (select [BucketNo],SUM(ISNULL([SignedQty],0))*1000 as [SignedQty]   ");
                    strSQL.AppendLine(" from [dbo].[t_BAS_BucketStock] where Validflag=1 group by [BucketNo]) r  ");
                    strSQL.AppendLine(" on l.ChannelNo=r.[BucketNo] ");
                    strSQL.AppendLine(" group by l.ChannelNo ");
                }
                else
                {
                    strSQL.AppendLine(" SELECT l.ChannelNo as [BucketNo],SUM(ISNULL(r.[SignedQty],0)) as Qty ");
                    strSQL.AppendLine(" FROM [dbo].[t_BAS_MachineChannels] l ");
                    strSQL.AppendLine(" left join  ");
                    // In integrated mode, the stock subquery keeps only AreaNo 1 rows of the
                    // current Corp and MachineID, grouped by all three keys.
                    strSQL.AppendLine(" (select Corp,MachineID,[BucketNo],SUM(ISNULL([SignedQty],0))*1000 as [SignedQty]  ");
                    strSQL.AppendLine(" from LineInventory.[dbo].[t_BAS_BucketStock]");
                    strSQL.AppendLine(string.Format(" where Validflag=1 and AreaNo=1 and Corp='{0}' and MachineID={1} group by Corp,MachineID,[BucketNo]) r  ", Mtd.BU_Code, Mtd.MachineID));
                    strSQL.AppendLine(" on l.ChannelNo=r.[BucketNo] ");

                    // The join also matches Corp and MachineID, so another machine's channel with
                    // the same number does not pick up this stock.
                    strSQL.AppendLine(" and r.Corp=l.Corp and r.MachineID=l.MachineID");
                    strSQL.AppendLine(string.Format(" where l.Corp='{0}' and l.MachineID={1} group by l.ChannelNo ", Mtd.BU_Code, Mtd.MachineID));
                }

                DB db = new DB();
                return db.Query(strSQL.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取物料料仓信息
        /// </summary>
        /// <param name="machineID"></param>
        /// <returns></returns>
        public DataSet GetMaterialBuckets(int machineID)
        {
            try
            {
                StringBuilder strSQL = new StringBuilder();
                strSQL.AppendLine(" SELECT ");
                strSQL.AppendLine(" \t l.[Corp] ");
                strSQL.AppendLine(" \t,l.[MachineID] ");
                strSQL.AppendLine(" \t,l.[MachineCode] ");
                strSQL.AppendLine(" \t,l.[BucketGroup] ");
                strSQL.AppendLine(" \t,l.[BucketNo] ");
                strSQL.AppendLine(" \t,l.[PartNo] ");
                // Each ISNULL gives a fixed default for buckets with no row in
                // t_BAS_MachineVATParameters. The left join therefore still yields a full
                // parameter set, e.g. BigMotorRPM 1400, FirstSpeed 200 and InchingInertia 0.
                strSQL.AppendLine(" \t,ISNULL(r.BigMotorRPM,1400) BigMotorRPM ");
                strSQL.AppendLine(" \t,ISNULL(r.BigMotorHighFreouency,75) BigMotorHighFreouency ");
                strSQL.AppendLine(" \t,ISNULL(r.BigMotorLowFreouency,15) BigMotorLowFreouency ");
                strSQL.AppendLine(" \t,ISNULL(r.BigMotorReductionRatio,20) BigMotorReductionRatio ");
                strSQL.AppendLine(" \t,ISNULL(r.SmallMotorRPM,1400) SmallMotorRPM ");
                strSQL.AppendLine(" \t,ISNULL(r.SmallMotorFreouency,50) SmallMotorFreouency ");
                strSQL.AppendLine(" \t,ISNULL(r.SmallMotorReductionRatio,90) SmallMotorReductionRatio ");
                strSQL.AppendLine(" \t,ISNULL(r.FirstSpeed,200) FirstSpeed ");
                strSQL.AppendLine(" \t,ISNULL(r.SecondTime,6) SecondTime ");
                strSQL.AppendLine(" \t,ISNULL(r.SecondSpeed,100) SecondSpeed ");
                strSQL.AppendLine(" \t,ISNULL(r.ThirdTime,3) ThirdTime ");
                strSQL.AppendLine(" \t,ISNULL(r.ThirdSpeed,20) ThirdSpeed ");
                strSQL.AppendLine(" \t,ISNULL(r.InchingTime,3) InchingTime ");
                strSQL.AppendLine(" \t,ISNULL(r.InchingSpeed,5) InchingSpeed ");
                strSQL.AppendLine(" \t,ISNULL(r.FirstInertia,200) FirstInertia ");
                strSQL.AppendLine(" \t,ISNULL(r.SecondInertia,100) SecondInertia ");
                strSQL.AppendLine(" \t,ISNULL(r.ThirdInertia,20) ThirdInertia ");
                strSQL.AppendLine(" \t,ISNULL(r.InchingInertia,0) InchingInertia ");
                strSQL.AppendLine(" \t,ISNULL(r.BigMotorAngle,1) BigMotorAngle ");
                strSQL.AppendLine(" \t,ISNULL(r.IntelligentFlag,1) IntelligentFlag");
                strSQL.AppendLine(" \t,ISNULL(r.FirstAngle,1) FirstAngle ");
                strSQL.AppendLine(" \t,ISNULL(r.SecondAngle,1) SecondAngle ");
                strSQL.AppendLine(" \t,ISNULL(r.ThirdAngle,1) ThirdAngle");
                strSQL.AppendLine(" FROM [dbo].[t_BAS_Buckets] l ");
                strSQL.AppendLine(" left join [dbo].[t_BAS_MachineVATParameters] r ");
                // Parameter rows are matched by machine and by bucket number against ChannelNo.
                strSQL.AppendLine(" on (l.MachineID=r.MachineID and l.BucketNo=r.ChannelNo) ");
                // machineID is an int, written inside quotes for the comparison with l.MachineID.
                strSQL.AppendLine(string.Format("   where l.[MachineID]='{0}' ", machineID));

                if (Mtd.IntegratedDbMode)
                {
                    // The Corp filter applies only in integrated mode.
                    strSQL.AppendLine(string.Format(" and Corp='{0}'",Mtd.BU_Code));
                }

                DB db = new DB();
                return db.Query(strSQL.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取料仓存量记录
        /// </summary>
        /// <returns></returns>
        public DataTable getBucketStocks()
        {
            try
            {
                StringBuilder sql = new StringBuilder();

                // Only stock rows with positive SignedQty and an assigned bucket are returned.
                // Integrated mode also limits them to AreaNo 1 and the current Corp and MachineID.
                if (!Mtd.IntegratedDbMode)
                {
                    sql.AppendLine(" select id,MaterialNo,BucketNo,Qty,SignedQty,Barcode");
                    sql.AppendLine(" from t_BAS_BucketStock");
                    sql.AppendLine(" where SignedQty > 0");
                    sql.AppendLine(" and BucketNo is not null");
                }
                else
                {
                    sql.AppendLine(" select id,MaterialNo,BucketNo,Qty,SignedQty,Barcode");
                    sql.AppendLine(" from LineInventory.dbo.t_BAS_BucketStock");
                    sql.AppendLine(" where SignedQty > 0 and BucketNo is not null");
                    sql.AppendLine(string.Format("  and AreaNo=1 and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }

                DB db = new DB();
                return db.ExecuteDataTable(sql.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        /// <summary>
        /// 将料仓中与当前物料不一致的存量清零并置为无效
        /// </summary>
        /// <param name="dtBucket"></param>
        public void uptBucketStocks(DataTable dtBucket)
        {
            try
            {
                string BucketNo = string.Empty;
                string PartNo = string.Empty;
                StringBuilder sql = new StringBuilder();
                System.Collections.ArrayList arraySql = new System.Collections.ArrayList();

                DB db = new DB();

                // A null or empty table leaves stock untouched and sends nothing.
                if (dtBucket != null && dtBucket.Rows.Count > 0)
                {
                    foreach (DataRow dr in dtBucket.Rows)
                    {
                        BucketNo = dr["BucketNo"].ToString();
                        // cbPartNo is the bucket's assigned part, under the alias used by
                        // GetBuckets. If bucket B03 now holds P002, its stock rows for P001 get
                        // SignedQty 0 and Validflag 0, while its P002 rows stay. An empty cbPartNo
                        // clears every row in the bucket with a non-empty MaterialNo.
                        PartNo = dr["cbPartNo"].ToString();

                        if (!Mtd.IntegratedDbMode)
                        {
                            sql.Clear();
                            sql.AppendLine(" update t_BAS_BucketStock");
                            sql.AppendLine(" set SignedQty=0 , Validflag =0");
                            sql.AppendLine(string.Format(" where BucketNo='{0}' and MaterialNo !='{1}'", SqlText(BucketNo), SqlText(PartNo)));
                        }
                        else
                        {
                            sql.Clear();
                            sql.AppendLine(" update LineInventory.dbo.t_BAS_BucketStock");
                            sql.AppendLine(" set SignedQty=0 , Validflag =0");
                            sql.AppendLine(string.Format(" where BucketNo='{0}' and MaterialNo !='{1}' ", SqlText(BucketNo), SqlText(PartNo)));
                            sql.AppendLine(string.Format(" and AreaNo=1 and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                        }

                        // sql is reused for every row, so ToString captures the current statement
                        // before the next Clear. All statements are sent in one ExecuteSqlTran_1
                        // call after the loop.
                        arraySql.Add(sql.ToString());
                    }
                    db.ExecuteSqlTran_1(arraySql);
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 获取下拉框数据源
        /// </summary>
        /// <param name="WordClassCode"></param>
        /// <param name="TypeCode"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public DataTable GetWordsXml(string WordClassCode, int TypeCode, string str)
        {
            try
            {
                DB db = new DB();

                StringBuilder sb = new StringBuilder();
                // Returns the word bank entries of the given group, ordered by SortID.
                sb.AppendFormat("select [WordCode] ,[SortID],LanguageWordCode from [t_SYS_WordBank] \r\n                                    where [WordGroup] = '{0}'order by SortID", SqlText(WordClassCode));

                DataTable dt = db.ExecuteDataTable(sb.ToString());
                DataTable dtRetval = new DataTable();
                dtRetval.Columns.Add("WordCode");
                dtRetval.Columns.Add("WordName");
                // Each row becomes a WordCode plus a WordName. SortID is dropped, but the SortID
                // order is kept. Field<string> gives null where a column holds DBNull.
                dt.AsEnumerable().Select(d => new
                {
                    WordName = d.Field<string>("LanguageWordCode"),
                    WordCode = d.Field<string>("WordCode"),
                }).ToList().ForEach(q => {
                    // WordName is whatever Mtd.GetWordByCode returns for the row's
                    // LanguageWordCode and WordCode.
                    dtRetval.Rows.Add(new object[] { q.WordCode, Mtd.GetWordByCode(q.WordName, q.WordCode) });
                });
                return dtRetval;
            }
            catch
            {
                throw;
            }
        }

    }
}
