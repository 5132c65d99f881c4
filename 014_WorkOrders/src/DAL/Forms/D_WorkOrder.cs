/*
 * Builds SQL text for work orders and runs it: creating them by hand or from an imported table,
 * listing and filtering them, fetching the order at the head of the queue with its per-channel
 * dosing values, changing targets, sort positions and states, and exporting completion, stock and
 * alarm data. Each query is assembled in a StringBuilder, with caller-supplied strings passed
 * through SqlText before they go inside quotes, and then run on a newly created DB. Statements
 * that must go together are collected in a list and handed to ExecuteSqlTran. Mtd.IntegratedDbMode
 * picks between two query shapes: in integrated mode statements are also limited to Mtd.BU_Code
 * and Mtd.MachineID, and some tables are read through database-qualified names. A work order row
 * is followed by a SortID update and a t_MFG_WorkOrderFormula snapshot built by joining formula,
 * parameter, bucket and channel tables; state changes are also sent to UpdateWorkOrderStateToMES
 * when Mtd.MESExist is set.
 */
namespace WorkOrders.DAL.Forms
{
    using FilesOperation;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Text;
    using System.Windows.Forms;
    using WorkOrders.Common;
    using WorkOrders.dbHelper;
    using WorkOrders.DAL.CommonClass;

    /// <summary>
    /// Has no fields, so calls share no state; every method builds its own StringBuilder and DB,
    /// and the only context they all read is the static Mtd settings (IntegratedDbMode, BU_Code,
    /// MachineID, MESExist).
    /// </summary>
    public class D_WorkOrder
    {
        /// <summary>
        /// Returns the entry lines of one formula, looked up by its GUID, with each line's weight
        /// scaled and the bucket and machine it is assigned to. Both joins are LEFT joins, so an
        /// entry whose material has no part or bucket row still comes back, with null part name and
        /// machine columns and BucketNo '0'.
        /// </summary>
        public DataTable GetFormulaEntry(string FGUID)
        {
            try
            {
                // Scale factor placed into the SQL as the literal 1000, so a stored MaterialWeight
                // of 0.125 is returned as 125.
                decimal num = 1000M;
                StringBuilder builder = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    // isnull turns a missing bucket into the text '0', so callers get '0' rather
                    // than DBNull when no bucket matches.
                    builder.AppendLine(string.Format(" select MaterialNo,PartName,MaterialWeight*{0} MaterialWeight,isnull(t3.BucketNo,'0') BucketNo,t3.MachineID,t3.MachineCode", num));
                    builder.AppendLine(" from t_MFG_FormulaEntry t1 ");
                    builder.AppendLine(" left join t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo ");
                    builder.AppendLine(" left join t_BAS_Buckets t3 on t2.PartNo=t3.PartNo");
                    builder.AppendLine(string.Format(" where MFormulaGUID='{0}'", SqlText(FGUID)));
                }
                else
                {
                    builder.AppendLine(string.Format(" select MaterialNo,PartName,MaterialWeight*{0} MaterialWeight,isnull(t3.BucketNo,'0') BucketNo,t3.MachineID,t3.MachineCode", num));
                    builder.AppendLine(" from t_MFG_FormulaEntry t1 ");
                    // In integrated mode the part table is read through a database-qualified name
                    // instead of the local one.
                    builder.AppendLine(" left join [LineInventory].[dbo].t_BAS_Parts t2 on t1.MaterialNo=t2.PartNo ");
                    builder.AppendLine(" left join t_BAS_Buckets t3 on t2.PartNo=t3.PartNo");
                    // The corp and machine filter is part of the bucket join's ON clause, not the
                    // WHERE clause, so buckets of other machines are simply not joined and the
                    // entry row itself is kept.
                    builder.AppendLine(string.Format(" and t3.Corp='{0}' and t3.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    builder.AppendLine(string.Format(" where MFormulaGUID='{0}'", SqlText(FGUID)));
                }
                DB db = new DB();
                return db.ExecuteDataTable(builder.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Creates one work order from a model: an insert of the header row followed by a stored
        /// procedure call, both handed to ExecuteSqlTran together. WorkOrderNo is not among the
        /// inserted columns; the only link the procedure is given to the new row is the WOGUID
        /// created here.
        /// </summary>
        public void AddWorkOrder(Model.WorkOrderModel wom)
        {
            try
            {
                List<string> cmds = new List<string>();
                // The "N" format gives 32 hex digits with no hyphens; this value is written as
                // WOGUID and then passed to the procedure, so both statements must use the same
                // string.
                string str = Guid.NewGuid().ToString("N");
                StringBuilder builder = new StringBuilder();
                string str2 = "";
                // When FormDate2 has no value the current local time is used; either way the text
                // is "yyyy-MM-dd HH:mm:ss" with a 24-hour clock, so 2:05 PM becomes 14:05:00.
                str2 = !wom.FormDate2.HasValue ? DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") : wom.FormDate2.Value.ToString("yyyy-MM-dd HH:mm:ss");
                builder.Append("insert into t_MFG_WorkOrder(BU_Code,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,MachineID,TargetBatchNum,WOGUID,MachineCode) VALUES(");
                // OrderBatchNum is written to both OrderBatchNum and TargetBatchNum, so a new
                // order starts with its target equal to the ordered batch count. MachineID is
                // quoted while the numeric values and MachineCode go in unquoted, formatted with
                // their default ToString.
                builder.AppendFormat("'{0}','{1}','{2}','{3}',{4},{5},'{6}',{7},'{8}',{9})", new object[] { Mtd.BU_Code, str2, SqlText(wom.ProductNo), SqlText(wom.FormulaGUID), wom.OrderBatchNum, wom.OrderWeight, wom.MachineID, wom.OrderBatchNum, str, wom.MachineCode });
                cmds.Add(builder.ToString());
                builder.Clear();
                // The mode picks which procedure receives the new WOGUID: p_CreateWorkOrderNo in
                // standalone mode, p_ICreateWorkOrderNo in integrated mode.
                if (!Mtd.IntegratedDbMode)
                {
                    builder.AppendFormat("exec p_CreateWorkOrderNo '{0}'", str);
                }
                else
                {
                    builder.AppendFormat("exec p_ICreateWorkOrderNo '{0}'", str);
                }
                cmds.Add(builder.ToString());
                builder.Clear();
                DB db = new DB();
                // The insert comes first in the list because the procedure is handed only the
                // WOGUID and needs the row to exist when it runs.
                db.ExecuteSqlTran(cmds);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the first WorkOrderNo when sorted descending, across the whole table with no
        /// corp or machine filter in either mode. Convert.ToString turns a null or DBNull result
        /// from an empty table into an empty string instead of throwing.
        /// </summary>
        public string GetWorkOrderNo()
        {
            DB db = new DB();
            return Convert.ToString(db.ExecuteScalar("select WorkOrderNo from t_MFG_WorkOrder  order by WorkOrderNo desc"));
        }

        /// <summary>
        /// Imports work orders from a table whose columns are read by position: 0 work order
        /// number, 1 date, 2 product, 3 formula code, 4 batch count. Rows that fail validation,
        /// whose number already exists or whose formula code is not found are skipped without
        /// error; the return value counts only the rows actually written. Each accepted row gets
        /// its own ExecuteSqlTran call, so an exception on a later row stops the loop and is
        /// rethrown, while rows already executed stay written.
        /// </summary>
        public int ImportWorkOrder(DataTable dt)
        {
            try
            {
                // An instance is needed because IsDate and isPosNum are instance methods, unlike
                // the static Mtd settings used elsewhere.
                Mtd mtd = new Mtd();
                int num = 0;
                DB db = new DB();
                StringBuilder builder = new StringBuilder();
                List<string> lt = new List<string>();
                foreach (DataRow row in dt.Rows)
                {
                    // A row passes only if columns 0, 2 and 3 are non-blank, column 1 is non-blank
                    // and accepted by IsDate, and column 4 is non-blank, accepted by isPosNum and
                    // not the literal text "0". For example a row whose column 4 is "0" or whose
                    // column 3 is empty is skipped and not counted.
                    if ((((!string.IsNullOrWhiteSpace(row[0].ToString()) && mtd.IsDate(row[1].ToString())) && (!string.IsNullOrWhiteSpace(row[1].ToString()) && !string.IsNullOrWhiteSpace(row[2].ToString()))) && (!string.IsNullOrWhiteSpace(row[3].ToString()) && mtd.isPosNum(row[4].ToString()))) && (!string.IsNullOrWhiteSpace(row[4].ToString()) && (row[4].ToString() != "0")))
                    {
                        builder.Clear();
                        // Duplicate check on WorkOrderNo over the whole table; it is not narrowed
                        // to the current corp or machine even in integrated mode.
                        builder.AppendLine("select COUNT(id) from t_MFG_WorkOrder where WorkOrderNo='" + SqlText(row[0]) + "'");
                        // A count above zero means the number is already used, so the row is
                        // skipped; only a count of zero goes on to the formula lookup.
                        if (int.Parse(db.ExecuteScalar(builder.ToString()).ToString()) <= 0)
                        {
                            builder.Clear();
                            // Finds the formula by code; ISNULL makes a missing
                            // MaterialTotalWeight read as 0, so the order weight becomes 0 rather
                            // than the parse failing on an empty value.
                            builder.AppendLine("select [GUID],ISNULL(MaterialTotalWeight,0) wt from t_MFG_Formula where FormulaCode='" + SqlText(row[3]) + "'");
                            if (Mtd.IntegratedDbMode)
                            {
                                builder.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                            }
                            DataTable table = db.ExecuteDataTable(builder.ToString());
                            string fguid = string.Empty;
                            decimal dwt = 0M;
                            // If no formula has this code the row is skipped and not counted; if
                            // several match, the first row returned is used.
                            if (table.Rows.Count > 0)
                            {
                                fguid = table.Rows[0]["GUID"].ToString();
                                // Order weight is the formula's total weight times the batch
                                // count, e.g. a total of 2.5 and a count of 4 gives 10.
                                dwt = decimal.Parse(table.Rows[0]["wt"].ToString()) * decimal.Parse(row[4].ToString());
                                // ImportWorkOrder1 only appends statements to lt; nothing is
                                // written until ExecuteSqlTran runs them on the next line.
                                this.ImportWorkOrder1(lt, row, fguid, dwt);
                                db.ExecuteSqlTran(lt);
                                // Clearing after each row keeps one row's statements from being
                                // run again with the next row.
                                lt.Clear();
                                num++;
                            }
                        }
                    }
                }
                return num;
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// Appends, without running anything, the three statements that create one imported work
        /// order: the header insert, the SortID update and the insert of its per-channel formula
        /// snapshot. The caller must execute lt in list order, because the update and the snapshot
        /// select both find the header row that the first statement creates. The row values come
        /// from dr by the same column positions ImportWorkOrder validates.
        /// </summary>
        public void ImportWorkOrder1(List<string> lt, DataRow dr, string Fguid, decimal dwt)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                // This GUID is written as WOGUID and is the only key the snapshot statement below
                // uses to find the header row, so both must see the same value.
                string str = Guid.NewGuid().ToString("N");
                builder.AppendLine("insert into t_MFG_WorkOrder(BU_Code,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,MachineID,TargetBatchNum,WOGUID,WorkOrderNo,MachineCode) VALUES(");
                // FormDate takes column 1's text as it stands; OrderBatchNum and TargetBatchNum
                // both take column 4's raw text unquoted, and the MachineCode column is given
                // Mtd.MachineID, the same value written to MachineID.
                builder.AppendFormat("'{0}','{1}','{2}','{3}',{4},{5},'{6}',{7},'{8}','{9}',{10})", new object[] { Mtd.BU_Code, SqlText(dr[1]), SqlText(dr[2]), SqlText(Fguid), dr[4].ToString(), dwt, Mtd.MachineID, dr[4].ToString(), str, SqlText(dr[0]), Mtd.MachineID });
                lt.Add(builder.ToString());
                builder.Clear();
                // Setting SortID to the row's own identity id gives each new order a sort position
                // after earlier ones, since listings order by SortID. The update matches by
                // WorkOrderNo, which ImportWorkOrder has checked was unused before this row.
                builder.AppendFormat("update t_MFG_WorkOrder set SortID=id where WorkOrderNo='{0}'", SqlText(dr[0]));
                if (Mtd.IntegratedDbMode)
                {
                    // AppendLine adds the scope filter to the end of the same line, so it extends
                    // the WHERE clause of the update just built.
                    builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                lt.Add(builder.ToString());
                // The snapshot copies every entry of the order's formula into
                // t_MFG_WorkOrderFormula as type 'formula_D', taking the channel from the bucket
                // and machine-channel tables and the speed, tolerance, drop and inching values
                // from the formula's parameter row for that material and machine.
                if (!Mtd.IntegratedDbMode)
                {
                    builder.Clear();
                    builder.Append("INSERT INTO t_MFG_WorkOrderFormula([WorkOrderNo],[ChannelNo],[ChannelType],[FormulaType],[MaterialNo],[MaterialWeight],[Speed2],[Speed3],[Tolerance],[DropDiff],[Inching]) ");
                    builder.AppendLine(" select WorkOrderNo,t6.ChannelNo,t6.ChannelType,'formula_D',t2.MaterialNo,t2.MaterialWeight,t4.Speed2,t4.Speed3,t4.Tolerance,t4.DropDiff,t4.Inching from t_MFG_WorkOrder t1 ");
                    builder.AppendLine(" left join t_MFG_FormulaEntry t2 on t1.FormulaGUID=t2.MFormulaGUID ");
                    builder.AppendLine(" left join t_MFG_Formula t3 on t1.FormulaGUID=t3.[GUID] ");
                    // ISNULL on both sides lets a formula with no version match parameter rows
                    // that also have no version; a plain equality would never be true between two
                    // NULLs.
                    builder.AppendLine(" left join t_MFG_FormulaParameter t4 on t3.FormulaCode=t4.FormulaCode and ISNULL(t3.FormulaVersion,'')=ISNULL(t4.FormulaVersion,'') and t1.MachineID=t4.MachineID and t2.MaterialNo=t4.MaterialNo ");
                    builder.AppendLine(" left join t_BAS_Buckets t5 on t2.MaterialNo=t5.PartNo and t1.MachineID=t5.MachineID ");
                    builder.AppendLine(" left join t_BAS_MachineChannels t6 on t5.MachineID=t6.MachineID and t5.id=t6.BucketID ");
                    // The WHERE test on t4.MachineCode is false when no parameter row joined,
                    // since t4 columns are then NULL, so entries without a matching parameter row
                    // are left out of the snapshot even though t4 is a LEFT join.
                    builder.AppendFormat(" where t1.WOGUID='{0}' and t4.MachineCode=t1.MachineCode", str);
                    lt.Add(builder.ToString());
                    builder.Clear();
                }
                else
                {
                    builder.Clear();
                    // Integrated mode also writes Corp and MachineID, copied from the header row,
                    // and every join below also matches on corp so rows from another corp are
                    // never combined.
                    builder.AppendLine("INSERT INTO t_MFG_WorkOrderFormula([Corp],[MachineID],[WorkOrderNo],[ChannelNo],[ChannelType],[FormulaType],[MaterialNo],[MaterialWeight],[Speed2],[Speed3],[Tolerance],[DropDiff],[Inching]) ");
                    builder.AppendLine(" select t1.BU_Code,t1.MachineID,WorkOrderNo,t6.ChannelNo,t6.ChannelType,'formula_D',t2.MaterialNo,t2.MaterialWeight,t4.Speed2,t4.Speed3,t4.Tolerance,t4.DropDiff,t4.Inching ");
                    builder.AppendLine(" from t_MFG_WorkOrder t1");
                    builder.AppendLine(" left join t_MFG_FormulaEntry t2 on t1.FormulaGUID=t2.MFormulaGUID ");
                    builder.AppendLine(" left join t_MFG_Formula t3 on t1.FormulaGUID=t3.[GUID] ");
                    builder.AppendLine(" left join t_MFG_FormulaParameter t4 on t3.FormulaCode=t4.FormulaCode and ISNULL(t3.FormulaVersion,'')=ISNULL(t4.FormulaVersion,'')  ");
                    builder.AppendLine(" and t1.MachineID=t4.MachineID and t2.MaterialNo=t4.MaterialNo and t4.Corp=t1.BU_Code");
                    builder.AppendLine(" left join t_BAS_Buckets t5 on t2.MaterialNo=t5.PartNo and t1.MachineID=t5.MachineID and t5.Corp=t1.BU_Code");
                    builder.AppendLine(" left join t_BAS_MachineChannels t6 on t5.MachineID=t6.MachineID and t5.id=t6.BucketID and t6.Corp=t1.BU_Code");
                    builder.AppendFormat(" where t1.WOGUID='{0}' and t4.MachineCode=t1.MachineCode", str);
                    lt.Add(builder.ToString());
                    builder.Clear();
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Splits one imported row into one work order per formula entry and appends the statements
        /// for them to lt without running them. It first reads the formula's entries together with
        /// the MachineCode of each entry's parameter row; each entry then gets its own number,
        /// GUID, header insert, SortID update and snapshot insert, in the same order
        /// ImportWorkOrder1 uses. When the query returns no rows nothing is appended.
        /// </summary>
        public void ImportWorkOrder2(List<string> lt, DataRow dr, string Fguid)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(" select t2.MaterialNo,t2.MaterialWeight,t3.MachineCode");
                    builder.AppendLine(" from t_MFG_Formula t1");
                    builder.AppendLine(" left join t_MFG_FormulaEntry t2");
                    builder.AppendLine(" on t2.MFormulaGUID=t1.[GUID]");
                    builder.AppendLine(" left join t_MFG_FormulaParameter t3");
                    // In this branch FormulaVersion is compared with plain equality, so a NULL
                    // version on either side leaves t3 unmatched and MachineCode comes back as
                    // DBNull for that entry.
                    builder.AppendLine(" on t3.FormulaCode=t1.FormulaCode and t3.FormulaVersion=t1.FormulaVersion and t3.MaterialNo=t2.MaterialNo");
                    // Filtering on the entry table's MFormulaGUID in WHERE drops the formula row
                    // when it has no entries, so such a formula yields an empty table.
                    builder.AppendLine(string.Format(" where  MFormulaGUID='{0}'", SqlText(Fguid)));
                }
                else
                {
                    builder.AppendLine(" select t2.MaterialNo,t2.MaterialWeight,t3.MachineCode");
                    builder.AppendLine(" from t_MFG_Formula t1");
                    builder.AppendLine(" left join t_MFG_FormulaEntry t2");
                    builder.AppendLine(" on t2.MFormulaGUID=t1.[GUID]");
                    builder.AppendLine(" left join t_MFG_FormulaParameter t3");
                    builder.AppendLine(" on t3.FormulaCode=t1.FormulaCode and t3.FormulaVersion=t1.FormulaVersion and t3.MaterialNo=t2.MaterialNo");
                    builder.AppendLine(" and t3.Corp=t1.Corp and t3.MachineID=t1.MachineID");
                    builder.AppendLine(string.Format(" where  MFormulaGUID='{0}'", SqlText(Fguid)));
                    builder.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                DB db = new DB();
                DataTable table = db.ExecuteDataTable(builder.ToString());
                if (table.Rows.Count != 0)
                {
                    string str = string.Empty;
                    decimal num  = 0M;
                    int num2 = 0;
                    // Sequence number for the generated order numbers, starting at 1 for the first
                    // entry returned.
                    int num3 = 1;
                    foreach (DataRow row in table.Rows)
                    {
                        // Numbers below 10 get a leading zero, so base "WO100" gives "WO10001" up
                        // to "WO10009", then "WO10010"; from 100 on the suffix has three digits.
                        if (num3 < 10)
                        {
                            str = dr[0].ToString() + "0" + num3.ToString();
                        }
                        else
                        {
                            str = dr[0].ToString() + num3.ToString();
                        }
                        // Each generated order's weight is the entry's own weight times the batch
                        // count, e.g. 0.4 times 5 gives 2. Convert.ToInt32 of column 4 throws
                        // FormatException for text such as "1.5".
                        num = Convert.ToDecimal(row["MaterialWeight"]) * Convert.ToInt32(dr[4].ToString());
                        // DBNull.ToString() is an empty string, which Convert.ToInt32 rejects with
                        // FormatException, so an entry whose parameter row did not join makes the
                        // whole call throw.
                        num2 = Convert.ToInt32(row["MachineCode"].ToString());
                        string str2 = Guid.NewGuid().ToString("N");
                        builder.Clear();
                        builder.Append("insert into t_MFG_WorkOrder(BU_Code,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,MachineID,TargetBatchNum,WOGUID,WorkOrderNo,MachineCode) VALUES(");
                        // Every generated order keeps the same FormulaGUID; the snapshot for each
                        // one is narrowed by the t4.MachineCode=t1.MachineCode test, so it holds
                        // the formula's entries whose parameter row has this order's MachineCode.
                        builder.AppendFormat("'{0}','{1}','{2}','{3}',{4},{5},'{6}',{7},'{8}','{9}',{10})", new object[] { Mtd.BU_Code, SqlText(dr[1]), SqlText(dr[2]), SqlText(Fguid), dr[4].ToString(), num, Mtd.MachineID, dr[4].ToString(), str2, SqlText(str), num2 });
                        lt.Add(builder.ToString());
                        builder.Clear();
                        // The SortID update targets the generated number str, not the base number
                        // in column 0.
                        builder.AppendFormat("update t_MFG_WorkOrder set SortID=id where WorkOrderNo='{0}'", SqlText(str));
                        if (Mtd.IntegratedDbMode)
                        {
                            builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                        }
                        lt.Add(builder.ToString());
                        if (!Mtd.IntegratedDbMode)
                        {
                            builder.Clear();
                            builder.Append("INSERT INTO t_MFG_WorkOrderFormula([WorkOrderNo],[ChannelNo],[ChannelType],[FormulaType],[MaterialNo],[MaterialWeight],[Speed2],[Speed3],[Tolerance],[DropDiff],[Inching]) ");
                            builder.AppendLine(" select WorkOrderNo,t6.ChannelNo,t6.ChannelType,'formula_D',t2.MaterialNo,t2.MaterialWeight,t4.Speed2,t4.Speed3,t4.Tolerance,t4.DropDiff,t4.Inching from t_MFG_WorkOrder t1 ");
                            builder.AppendLine(" left join t_MFG_FormulaEntry t2 on t1.FormulaGUID=t2.MFormulaGUID ");
                            builder.AppendLine(" left join t_MFG_Formula t3 on t1.FormulaGUID=t3.[GUID] ");
                            builder.AppendLine(" left join t_MFG_FormulaParameter t4 on t3.FormulaCode=t4.FormulaCode and ISNULL(t3.FormulaVersion,'')=ISNULL(t4.FormulaVersion,'') and t1.MachineID=t4.MachineID and t2.MaterialNo=t4.MaterialNo ");
                            builder.AppendLine(" left join t_BAS_Buckets t5 on t2.MaterialNo=t5.PartNo and t1.MachineID=t5.MachineID ");
                            builder.AppendLine(" left join t_BAS_MachineChannels t6 on t5.MachineID=t6.MachineID and t5.id=t6.BucketID ");
                            builder.AppendFormat(" where t1.WOGUID='{0}' and t4.MachineCode=t1.MachineCode", str2);
                            lt.Add(builder.ToString());
                            builder.Clear();
                        }
                        else
                        {
                            builder.Clear();
                            builder.Append("INSERT INTO t_MFG_WorkOrderFormula([Corp],[MachineID],[WorkOrderNo],[ChannelNo],[ChannelType],[FormulaType],[MaterialNo],[MaterialWeight],[Speed2],[Speed3],[Tolerance],[DropDiff],[Inching]) ");
                            builder.AppendLine(" select t1.BU_Code,t1.MachineID,WorkOrderNo,t6.ChannelNo,t6.ChannelType,'formula_D',t2.MaterialNo,t2.MaterialWeight,t4.Speed2,t4.Speed3,t4.Tolerance,t4.DropDiff,t4.Inching ");
                            builder.AppendLine(" from t_MFG_WorkOrder t1 ");
                            builder.AppendLine(" left join t_MFG_FormulaEntry t2 on t1.FormulaGUID=t2.MFormulaGUID ");
                            builder.AppendLine(" left join t_MFG_Formula t3 on t1.FormulaGUID=t3.[GUID] ");
                            builder.AppendLine(" left join t_MFG_FormulaParameter t4 on t3.FormulaCode=t4.FormulaCode and ISNULL(t3.FormulaVersion,'')=ISNULL(t4.FormulaVersion,'') ");
                            builder.AppendLine(" and t1.MachineID=t4.MachineID and t2.MaterialNo=t4.MaterialNo and t4.Corp=t1.BU_Code");
                            builder.AppendLine(" left join t_BAS_Buckets t5 on t2.MaterialNo=t5.PartNo and t1.MachineID=t5.MachineID and t5.Corp=t1.BU_Code");
                            builder.AppendLine(" left join t_BAS_MachineChannels t6 on t5.MachineID=t6.MachineID and t5.id=t6.BucketID and t6.Corp=t1.BU_Code");
                            builder.AppendFormat(" where t1.WOGUID='{0}' and t4.MachineCode=t1.MachineCode", str2);
                            lt.Add(builder.ToString());
                            builder.Clear();
                        }
                        num3++;
                    }
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Lists work orders for display with scaled order and finished weights. With isDefault
        /// set, the filter arguments are not used: the result is orders dated today plus older
        /// orders whose OrderState is below 3. Otherwise the list is filtered by a product
        /// substring, an optional date range and an optional set of states. Both modes sort by
        /// OrderState descending, then SortID.
        /// </summary>
        public DataTable GetWorkOrder(string ProductNo, DateTime? DateF, DateTime? dateT, List<string> ltState, bool isDefault)
        {
            try
            {
                string str = string.Empty;
                // Each state is escaped and quoted and the list is joined with commas, e.g.
                // ["1","2"] becomes '1','2'. A null list leaves the string empty, and the IN
                // clause below is only added when the list has entries.
                if (ltState != null)
                {
                    str = string.Join(",", ltState.Select(s => "'" + SqlText(s) + "'"));
                }
                StringBuilder builder = new StringBuilder();
                // Scale factor written into the SQL as 1000 for OrderWeight and FinishWeight.
                decimal num = 1000M;
                if (isDefault)
                {
                    if (!Mtd.IntegratedDbMode)
                    {
                        builder.AppendLine(string.Format("select tb.id,tb.WorkOrderNo,tb.MachineCode,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight*{0} OrderWeight,tb.MachineID,TargetBatchNum", num));
                        builder.AppendLine(string.Format(" ,FinishBatchNum,SUM(ISNULL(BatchWeight*{0},0)) FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID ", num));
                        builder.AppendLine(" from (");
                        // Order weight is rebuilt from the snapshot rather than read from the
                        // stored column: the sum of matched snapshot weights times TargetBatchNum,
                        // with ISNULL turning no match into 0. Weights 0.2 and 0.3 with a target
                        // of 10 give 5, which the outer select scales to 5000.
                        builder.AppendLine("     select t1.*, sum(isnull(t4.MaterialWeight,0))*t1.TargetBatchNum OrderWeight ");
                        builder.AppendLine("     from");
                        builder.AppendLine("     (");
                        builder.AppendLine("         select id,WorkOrderNo,MachineCode,FormDate,ProductNo,FormulaGUID,OrderBatchNum,MachineID,TargetBatchNum,FinishBatchNum");
                        builder.AppendLine("         ,FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID,BU_Code ");
                        // CONVERT with style 120 into varchar(10) gives the server's current date
                        // as yyyy-mm-dd, so this half selects orders whose FormDate equals today.
                        builder.AppendLine("         from t_MFG_WorkOrder where FormDate=CONVERT(varchar(10),GETDATE(),120)");
                        builder.AppendLine("         union all");
                        builder.AppendLine("         select id,WorkOrderNo,MachineCode,FormDate,ProductNo,FormulaGUID,OrderBatchNum,MachineID,TargetBatchNum,FinishBatchNum,FinishWeight ");
                        builder.AppendLine("         ,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID,BU_Code");
                        // The second half adds older orders still below state 3; UNION ALL is used
                        // because the two date conditions cannot select the same row.
                        builder.AppendLine("         from t_MFG_WorkOrder where FormDate<CONVERT(varchar(10),GETDATE(),120) and OrderState<3  ");
                        builder.AppendLine("     ) t1 ");
                        // Snapshot rows are matched through a bucket with the same MachineCode as
                        // the order, so only materials held in that machine code's buckets add to
                        // the order weight.
                        builder.AppendLine("     left join t_BAS_Buckets t3 on t3.MachineCode = t1.MachineCode");
                        builder.AppendLine("     left join t_MFG_WorkOrderFormula t4 on t4.WorkOrderNo = t1.WorkOrderNo and t4.MaterialNo = t3.PartNo");
                        builder.AppendLine(" group by t1.id,t1.WorkOrderNo,t1.MachineCode,t1.FormDate,t1.ProductNo,t1.FormulaGUID,t1.OrderBatchNum,t1.MachineID,t1.TargetBatchNum,t1.FinishBatchNum");
                        builder.AppendLine(" , t1.FinishWeight, t1.StartTime, t1.FinishTime, t1.OrderState, t1.RejectsWeight, t1.CreateTime, t1.UpdateTime, t1.SortID, t1.BU_Code ");
                        // Order weight is totalled in this inner query before the completion
                        // barcodes are joined, so the snapshot rows and the barcode rows are never
                        // joined against each other.
                        builder.AppendLine(" ) tb");
                        builder.AppendLine(" left join t_MFG_WorkOrderCompletionBarcode tb2 on tb.WorkOrderNo=tb2.WorkOrderNo");
                        builder.AppendLine(" group by tb.id,tb.WorkOrderNo,tb.MachineCode,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,tb.MachineID");
                        builder.AppendLine(" ,TargetBatchNum,FinishBatchNum,StartTime,FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID ");
                        builder.AppendLine(" order by OrderState desc,SortID");
                    }
                    else
                    {
                        builder.AppendLine(string.Format("select tb.id,tb.WorkOrderNo,tb.MachineCode,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight*{0} OrderWeight,tb.MachineID,TargetBatchNum", num));
                        builder.AppendLine(string.Format(" ,FinishBatchNum,SUM(ISNULL(BatchWeight*{0},0)) FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID ", num));
                        builder.AppendLine(" from (");
                        builder.AppendLine("     select t1.*, sum(isnull(t4.MaterialWeight,0))*t1.TargetBatchNum OrderWeight ");
                        builder.AppendLine("     from (");
                        builder.AppendLine("         select id,WorkOrderNo,MachineCode,FormDate,ProductNo,FormulaGUID,OrderBatchNum,MachineID,TargetBatchNum,FinishBatchNum");
                        builder.AppendLine("         ,FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID,BU_Code ");
                        builder.AppendLine("         from t_MFG_WorkOrder where FormDate=CONVERT(varchar(10),GETDATE(),120)");
                        builder.AppendLine(string.Format("       and BU_Code='{0}' and MachineID={1}  ", Mtd.BU_Code, Mtd.MachineID));
                        builder.AppendLine("         union all");
                        builder.AppendLine("         select id,WorkOrderNo,MachineCode,FormDate,ProductNo,FormulaGUID,OrderBatchNum,MachineID,TargetBatchNum,FinishBatchNum,FinishWeight ");
                        builder.AppendLine("         ,StartTime,FinishTime,OrderState,RejectsWeight,CreateTime,UpdateTime,SortID,BU_Code");
                        builder.AppendLine("         from t_MFG_WorkOrder where FormDate<CONVERT(varchar(10),GETDATE(),120) and OrderState<3  ");
                        builder.AppendLine(string.Format("       and BU_Code='{0}' and MachineID={1} ", Mtd.BU_Code, Mtd.MachineID));
                        builder.AppendLine("     ) t1");
                        builder.AppendLine("     left join t_BAS_Buckets t3 on t3.MachineCode = t1.MachineCode and t3.Corp=t1.BU_Code and t3.MachineID= t1.MachineID");
                        builder.AppendLine("     left join t_MFG_WorkOrderFormula t4 on t4.WorkOrderNo = t1.WorkOrderNo and t4.MaterialNo = t3.PartNo");
                        builder.AppendLine(" group by t1.id,t1.WorkOrderNo,t1.MachineCode,t1.FormDate,t1.ProductNo,t1.FormulaGUID,t1.OrderBatchNum,t1.MachineID,t1.TargetBatchNum,t1.FinishBatchNum");
                        builder.AppendLine(" , t1.FinishWeight, t1.StartTime, t1.FinishTime, t1.OrderState, t1.RejectsWeight, t1.CreateTime, t1.UpdateTime, t1.SortID, t1.BU_Code ");
                        builder.AppendLine(" ) tb");
                        builder.AppendLine(" left join PMS.dbo.t_MFG_WorkOrderCompletionBarcode tb2 on tb.WorkOrderNo=tb2.WorkOrderNo");
                        builder.AppendLine(" and tb2.Corp = tb.BU_Code and tb2.MachineID = tb.MachineID");
                        builder.AppendLine(" group by tb.id,tb.WorkOrderNo,tb.MachineCode,FormDate,ProductNo,FormulaGUID,OrderBatchNum,OrderWeight,tb.MachineID");
                        builder.AppendLine(" ,TargetBatchNum,FinishBatchNum,StartTime,FinishTime,OrderState,RejectsWeight,tb.CreateTime,UpdateTime,SortID ");
                        builder.AppendLine(" order by OrderState desc,SortID");
                    }
                }
                else if (!Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(" select t1.id,t1.WorkOrderNo,t1.MachineCode,FormDate,t1.ProductNo,FormulaGUID,OrderBatchNum");
                    // Without ISNULL around it, this sum is NULL when no snapshot row matches,
                    // where the default branch gives 0.
                    builder.AppendLine(string.Format(" ,sum(t4.MaterialWeight *t1.TargetBatchNum)*{0} OrderWeight,t1.MachineID,TargetBatchNum  ", num));
                    builder.AppendLine(string.Format(" ,FinishBatchNum,SUM(ISNULL(BatchWeight*{0},0)) FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID", num));
                    builder.AppendLine(" from t_MFG_WorkOrder t1 ");
                    builder.AppendLine(" left join t_MFG_WorkOrderCompletionBarcode t2  on t1.WorkOrderNo=t2.WorkOrderNo");
                    builder.AppendLine("     left join t_BAS_Buckets t33 on t33.MachineCode = t1.MachineCode ");
                    builder.AppendLine("     left join t_MFG_WorkOrderFormula t4 on t4.WorkOrderNo = t1.WorkOrderNo and t4.MaterialNo = t33.PartNo ");
                    // LIKE with '%…%' matches anywhere in ProductNo; an empty or null ProductNo
                    // becomes '%%' and matches every non-null product. SqlText only doubles
                    // quotes, so % and _ typed by the user still act as wildcards.
                    builder.AppendLine(string.Format(" where t1.ProductNo like '%{0}%' ", SqlText(ProductNo)));
                    if (DateF.HasValue)
                    {
                        // The range is added only when DateF has a value; both DateF and dateT are
                        // written with string.Format's default DateTime formatting for the current
                        // culture.
                        builder.AppendLine(string.Format(" and FormDate>='{0}' and FormDate<='{1}' ", DateF, dateT));
                    }
                    if (ltState != null && ltState.Count > 0)
                    {
                        builder.AppendLine(string.Format(" and OrderState in ({0}) ", str));
                    }
                    builder.AppendLine(" group by t1.id,t1.WorkOrderNo,t1.MachineCode,FormDate,t1.ProductNo,FormulaGUID,OrderBatchNum");
                    builder.AppendLine(" ,t1.MachineID,TargetBatchNum");
                    builder.AppendLine(" ,FinishBatchNum,StartTime,FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID order by OrderState desc,SortID");
                }
                else
                {
                    builder.AppendLine(" select t1.id,t1.WorkOrderNo,t1.MachineCode,FormDate,t1.ProductNo,FormulaGUID,OrderBatchNum");
                    builder.AppendLine(string.Format(" ,sum(t4.MaterialWeight *t1.TargetBatchNum)*{0} OrderWeight,t1.MachineID,TargetBatchNum  ", num));
                    builder.AppendLine(string.Format(" ,FinishBatchNum,SUM(ISNULL(BatchWeight*{0},0)) FinishWeight,StartTime,FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID", num));
                    builder.AppendLine(" from t_MFG_WorkOrder t1 ");
                    builder.AppendLine(" left join PMS.dbo.t_MFG_WorkOrderCompletionBarcode t2 on t1.WorkOrderNo=t2.WorkOrderNo");
                    builder.AppendLine(" and t2.Corp = t1.BU_Code and t2.MachineID = t1.MachineID");
                    builder.AppendLine("     left join t_BAS_Buckets t33 on t33.MachineCode = t1.MachineCode and t33.Corp=t1.BU_Code and t33.MachineID= t1.MachineID ");
                    builder.AppendLine("     left join t_MFG_WorkOrderFormula t4 on t4.WorkOrderNo = t1.WorkOrderNo and t4.MaterialNo = t33.PartNo ");
                    builder.AppendLine(string.Format(" where t1.ProductNo like '%{0}%' ", SqlText(ProductNo)));
                    if (DateF.HasValue)
                    {
                        builder.AppendLine(string.Format(" and FormDate>='{0}' and FormDate<='{1}' ", DateF, dateT));
                    }
                    if (ltState != null && ltState.Count > 0)
                    {
                        builder.AppendLine(string.Format(" and OrderState in ({0}) ", str));
                    }
                    // In this branch the corp and machine scope goes into the WHERE clause after
                    // the optional filters, so it applies in every case.
                    builder.AppendLine(string.Format(" and t1.BU_Code='{0}' and t1.MachineID={1} ", Mtd.BU_Code, Mtd.MachineID));
                    builder.AppendLine(" group by t1.id,t1.WorkOrderNo,t1.MachineCode,FormDate,t1.ProductNo,FormulaGUID,OrderBatchNum");
                    builder.AppendLine(" ,t1.MachineID,TargetBatchNum");
                    builder.AppendLine(" ,FinishBatchNum,StartTime,FinishTime,OrderState,RejectsWeight,t1.CreateTime,t1.UpdateTime,SortID order by OrderState desc,SortID");
                }
                DB db = new DB();
                return db.ExecuteDataTable(builder.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns, as a DataSet, every formula row of the single work order at the head of the
        /// queue: among orders with OrderState 1 whose FinishBatchNum is below TargetBatchNum, the
        /// one with the lowest SortID, then lowest WorkOrderNo. Speed, tolerance, drop and inching
        /// values are returned as stored, with NULL turned into 0; the parameterless overload
        /// returns thresholds derived from them.
        /// </summary>
        public DataSet GetWorkOrder(object obj)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(" select* from    ");
                    builder.AppendLine(" (select    ");
                    // DENSE_RANK gives every row of the same order the same rank, so DenseRank=1
                    // keeps all channels of the first order. For example order A with SortID 5 and
                    // three channels ranks 1,1,1 and order B with SortID 7 ranks 2, whereas
                    // ROW_NUMBER would keep just one channel.
                    builder.AppendLine(" DENSE_RANK() OVER (ORDER BY l.SortID,l.WorkOrderNo) AS DenseRank    ");
                    builder.AppendLine(" ,l.WorkOrderNo as WorkOrderNo    ");
                    builder.AppendLine(" ,l.ProductNo as ProductNo   ");
                    builder.AppendLine(" ,rf.FormulaCode as FormulaNo");
                    builder.AppendLine(" ,l.[TargetBatchNum] as  Batch  ");
                    // The batch being worked is one past the finished count, so 3 finished batches
                    // give CurrentBatch 4.
                    builder.AppendLine(" ,l.FinishBatchNum+1 as CurrentBatch  ");
                    builder.AppendLine(" ,l.OrderState as OrderState    ");
                    builder.AppendLine(" ,l.[IsJump] as IsJump    ");
                    builder.AppendLine(" ,l.SortID as SortID ");
                    builder.AppendLine(" ,r.ChannelNo as ConduitNo    ");
                    builder.AppendLine(" ,r.Section as Section    ");
                    builder.AppendLine(" ,r.FormulaType as FormulaType    ");
                    builder.AppendLine(" ,r.MaterialNo as MaterialNo ");
                    builder.AppendLine(" ,rm.PartName as MaterialName ");
                    builder.AppendLine(" ,r.MaterialWeight as SetValue    ");
                    builder.AppendLine(" ,r.Speed1 as Speed1    ");
                    builder.AppendLine(" ,ISNULL(r.Speed2,0) as Speed2    ");
                    builder.AppendLine(" ,ISNULL(r.Speed3,0) as Speed3    ");
                    builder.AppendLine(" ,ISNULL(r.Tolerance,0) as Tolerance   ");
                    builder.AppendLine(" ,ISNULL(r.DropDiff,0) as [Drop]    ");
                    builder.AppendLine(" ,ISNULL(r.Inching,0) as [Inch]    ");
                    builder.AppendLine(" from [dbo].[t_MFG_WorkOrder] l    ");
                    builder.AppendLine(" left join [dbo].[t_MFG_WorkOrderFormula] r    ");
                    builder.AppendLine(" on l.WorkOrderNo=r.WorkOrderNo ");
                    builder.AppendLine(" left join [dbo].[t_BAS_Parts] rm ");
                    // The PartClass test sits in the join's ON clause, so a material of another
                    // class still returns its row, with MaterialName NULL.
                    builder.AppendLine(" on (r.MaterialNo=rm.PartNo and rm.PartClass=5) ");
                    builder.AppendLine(" left join [dbo].[t_MFG_Formula] rf ");
                    builder.AppendLine(" on l.FormulaGUID=rf.[GUID] ");
                    // Finished orders are removed before ranking, so an order that has reached its
                    // target never takes rank 1.
                    builder.AppendLine(" where l.OrderState=1 and FinishBatchNum<TargetBatchNum");
                    builder.AppendLine(" ) wo  ");
                    builder.AppendLine(" where DenseRank=1   ");
                }
                else
                {
                    builder.AppendLine(" select* from    ");
                    builder.AppendLine(" (select    ");
                    builder.AppendLine(" DENSE_RANK() OVER (ORDER BY l.SortID,l.WorkOrderNo) AS DenseRank    ");
                    builder.AppendLine(" ,l.WorkOrderNo as WorkOrderNo    ");
                    builder.AppendLine(" ,l.ProductNo as ProductNo   ");
                    builder.AppendLine(" ,rf.FormulaCode as FormulaNo");
                    builder.AppendLine(" ,l.[TargetBatchNum] as  Batch  ");
                    builder.AppendLine(" ,l.FinishBatchNum+1 as CurrentBatch  ");
                    builder.AppendLine(" ,l.OrderState as OrderState    ");
                    builder.AppendLine(" ,l.[IsJump] as IsJump    ");
                    builder.AppendLine(" ,l.SortID as SortID ");
                    builder.AppendLine(" ,r.ChannelNo as ConduitNo    ");
                    builder.AppendLine(" ,r.Section as Section    ");
                    builder.AppendLine(" ,r.FormulaType as FormulaType    ");
                    builder.AppendLine(" ,r.MaterialNo as MaterialNo ");
                    builder.AppendLine(" ,rm.PartName as MaterialName ");
                    builder.AppendLine(" ,r.MaterialWeight as SetValue    ");
                    builder.AppendLine(" ,r.Speed1 as Speed1    ");
                    builder.AppendLine(" ,ISNULL(r.Speed2,0) as Speed2    ");
                    builder.AppendLine(" ,ISNULL(r.Speed3,0) as Speed3    ");
                    builder.AppendLine(" ,ISNULL(r.Tolerance,0) as Tolerance   ");
                    builder.AppendLine(" ,ISNULL(r.DropDiff,0) as [Drop]    ");
                    builder.AppendLine(" ,ISNULL(r.Inching,0) as [Inch]    ");
                    builder.AppendLine(" from [dbo].[t_MFG_WorkOrder] l    ");
                    builder.AppendLine(" left join [dbo].[t_MFG_WorkOrderFormula] r    ");
                    builder.AppendLine(" on l.WorkOrderNo=r.WorkOrderNo ");
                    builder.AppendLine(" and r.Corp=l.BU_Code and r.MachineID = l.MachineID ");
                    // In integrated mode part names are read through a database-qualified name,
                    // and the formula rows must also match the order's corp and machine.
                    builder.AppendLine(" left join [LineInventory].[dbo].[t_BAS_Parts] rm ");
                    builder.AppendLine(" on (r.MaterialNo=rm.PartNo and rm.PartClass=5) ");
                    builder.AppendLine(" left join [dbo].[t_MFG_Formula] rf ");
                    builder.AppendLine(" on l.FormulaGUID=rf.[GUID] ");
                    builder.AppendLine(" where l.OrderState=1 and FinishBatchNum<TargetBatchNum");
                    builder.AppendLine(string.Format(" and l.BU_Code='{0}' and l.MachineID={1} ", Mtd.BU_Code, Mtd.MachineID));
                    builder.AppendLine(" ) wo  ");
                    builder.AppendLine(" where DenseRank=1 ");
                }
                DB db = new DB();
                return db.Query(builder.ToString());
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// True when a row with this number has OrderState below 2 and no finished batches, with
        /// NULL FinishBatchNum counted as 0; any other state, or a number that is not found, gives
        /// false.
        /// </summary>
        public bool CanBeDeleteWorkOrder(string ID)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("select COUNT(id) from t_MFG_WorkOrder where ( OrderState<2 and ISNULL(FinishBatchNum,0)=0 ) and WorkOrderNo='" + SqlText(ID) + "'");
                if (Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                DB db = new DB();
                return (int.Parse(db.ExecuteScalar(builder.ToString()).ToString()) > 0);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Deletes an order's header row and its formula snapshot rows in one ExecuteSqlTran call.
        /// No state check is made here; CanBeDeleteWorkOrder holds that rule.
        /// </summary>
        public void DeleteWorkOrder(string ID)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                List<string> cmds = new List<string>();
                builder.AppendFormat("DELETE FROM t_MFG_WorkOrder WHERE WorkOrderNo='{0}'", SqlText(ID));
                if (Mtd.IntegratedDbMode)
                {
                    // The header table is scoped by BU_Code while the snapshot table below uses
                    // Corp for the same value.
                    builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                cmds.Add(builder.ToString());
                builder.Clear();
                builder.AppendFormat("DELETE FROM t_MFG_WorkOrderFormula WHERE WorkOrderNo='{0}'", SqlText(ID));
                if (Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                cmds.Add(builder.ToString());
                builder.Clear();
                DB db = new DB();
                db.ExecuteSqlTran(cmds);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the OrderState of the order with wom.id, or -1 when no row has that id. The
        /// lookup is by id only, with no corp or machine scope, and int.Parse throws if the state
        /// is NULL.
        /// </summary>
        public int CanBeModifyTargetBatchNum(Model.WorkOrderModel wom)
        {
            int num = -1;
            try
            {
                DB db = new DB();
                DataTable table = db.ExecuteDataTable("select OrderState from t_MFG_WorkOrder WHERE id=" + wom.id);
                if (table.Rows.Count > 0)
                {
                    num = int.Parse(table.Rows[0]["OrderState"].ToString());
                }
            }
            catch
            {
                throw;
            }
            return num;
        }

        /// <summary>
        /// True when the order with wom.id has FinishBatchNum below the proposed TargetBatchNum:
        /// with 5 finished, a target of 5 gives false and 6 gives true. A NULL FinishBatchNum makes
        /// the comparison unknown, so the count is 0 and the result false.
        /// </summary>
        public bool isTargetBatchNumOK(Model.WorkOrderModel wom)
        {
            try
            {
                DB db = new DB();
                return (int.Parse(db.ExecuteScalar("select COUNT(id) from t_MFG_WorkOrder WHERE id=" + wom.id + " and FinishBatchNum<" + wom.TargetBatchNum).ToString()) > 0);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Writes a new TargetBatchNum and stamps UpdateTime. The id-based statement is used only
        /// when WorkOrderNo is null or empty; otherwise it is discarded and the row is matched by
        /// number, with the corp and machine scope added in integrated mode.
        /// </summary>
        public void UpdateWorkOrder(Model.WorkOrderModel wom)
        {
            try
            {
                DB db = new DB();
                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("UPDATE t_MFG_WorkOrder SET TargetBatchNum={0},UpdateTime=getdate() WHERE id={1}", wom.TargetBatchNum, wom.id);
                if (!string.IsNullOrEmpty(wom.WorkOrderNo))
                {
                    builder.Clear();
                    builder.AppendFormat("UPDATE t_MFG_WorkOrder SET TargetBatchNum={0},UpdateTime=getdate() WHERE WorkOrderNo='{1}'", wom.TargetBatchNum, SqlText(wom.WorkOrderNo));
                    if (Mtd.IntegratedDbMode)
                    {
                        builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    }
                }
                db.ExecuteNonQuery(builder.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Same pattern as UpdateWorkOrder for FinishBatchNum: match by id unless WorkOrderNo is
        /// set, and do nothing at all when FinishBatchNum has no value.
        /// </summary>
        public void UpdateFinishBatchNum(Model.WorkOrderModel wom)
        {
            try
            {
                if (wom.FinishBatchNum.HasValue)
                {
                    DB db = new DB();
                    StringBuilder builder = new StringBuilder();
                    builder.AppendFormat("UPDATE t_MFG_WorkOrder SET [FinishBatchNum]={0},UpdateTime=getdate() WHERE id={1}", wom.FinishBatchNum, wom.id);
                    if (!string.IsNullOrEmpty(wom.WorkOrderNo))
                    {
                        builder.Clear();
                        builder.AppendFormat("UPDATE t_MFG_WorkOrder SET [FinishBatchNum]={0},UpdateTime=getdate() WHERE WorkOrderNo='{1}'", wom.FinishBatchNum, SqlText(wom.WorkOrderNo));
                        if (Mtd.IntegratedDbMode)
                        {
                            builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                        }
                    }
                    db.ExecuteNonQuery(builder.ToString());
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Swaps two orders' positions: id1 gets SortID2 and id2 gets SortID1. For rows 10 (sort 3)
        /// and 11 (sort 4) the result is 10 with sort 4 and 11 with sort 3. The method does not
        /// read the current values, so the caller must pass the SortIDs the rows hold now.
        /// </summary>
        public void UpdateWorkOrderSort(int id1, int id2, int SortID1, int SortID2)
        {
            try
            {
                List<string> cmds = new List<string>();
                cmds.Add("UPDATE t_MFG_WorkOrder SET SortID=" + SortID2 + ",UpdateTime=getdate() WHERE id=" + id1);
                cmds.Add("UPDATE t_MFG_WorkOrder SET SortID=" + SortID1 + ",UpdateTime=getdate() WHERE id=" + id2);
                DB db = new DB();
                db.ExecuteSqlTran(cmds);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the formula rows of the head-of-queue work order, like the object overload, but
        /// with weight-based thresholds and with MachineID applied in both modes. Here finished
        /// orders are not removed before ranking; the Batch&gt;=CurrentBatch test is applied after
        /// DenseRank=1, so when the lowest-sorted state-1 order has reached its target the result
        /// is empty rather than the next order.
        /// </summary>
        public DataSet GetWorkOrder()
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(" select* from    ");
                    builder.AppendLine(" (select    ");
                    builder.AppendLine(" DENSE_RANK() OVER (ORDER BY l.SortID,l.WorkOrderNo) AS DenseRank    ");
                    builder.AppendLine(" ,l.WorkOrderNo as WorkOrderNo    ");
                    // Aliases differ from the object overload: the order's ProductNo is returned
                    // as FormulaCode and the formula's FormulaCode as ProductNo.
                    builder.AppendLine(" ,l.ProductNo as FormulaCode   ");
                    builder.AppendLine(" ,isnull(rf.FormulaName,'') as  FormulaName ");
                    builder.AppendLine(" ,rf.FormulaCode as  ProductNo ");
                    builder.AppendLine(" ,l.[TargetBatchNum] as  Batch  ");
                    builder.AppendLine(" ,l.FinishBatchNum+1 as CurrentBatch  ");
                    builder.AppendLine(" ,l.OrderState as OrderState    ");
                    builder.AppendLine(" ,l.[IsJump] as IsJump    ");
                    builder.AppendLine(" ,l.SortID as Sort    ");
                    builder.AppendLine(" ,r.ChannelNo as ChannelNo    ");
                    builder.AppendLine(" ,r.ChannelType as ChannelType    ");
                    builder.AppendLine(" ,r.Section as Section    ");
                    builder.AppendLine(" ,r.FormulaType as FormulaType    ");
                    builder.AppendLine(" ,r.MaterialNo as MaterialNo ");
                    builder.AppendLine(" ,rm.PartName as MaterialName ");
                    builder.AppendLine(" ,r.MaterialWeight as SetValue    ");
                    builder.AppendLine(" ,r.Speed1 as Speed1    ");
                    // Thresholds are the target weight minus each stored value, floored at 0:
                    // weight 10 with Speed2 2 gives 8, while weight 1 with Speed2 2 gives 0.
                    // Speed3, Drop and Inch use the same rule.
                    builder.AppendLine(" ,case when (ISNULL(r.MaterialWeight,0)-ISNULL(r.Speed2,0))>0 then ISNULL(r.MaterialWeight,0)-ISNULL(r.Speed2,0) else  0 end   as Speed2    ");
                    builder.AppendLine(" ,case when (ISNULL(r.MaterialWeight,0)-ISNULL(r.Speed3,0))>0 then ISNULL(r.MaterialWeight,0)-ISNULL(r.Speed3,0) else  0 end   as Speed3    ");
                    // Overproof is the target weight plus tolerance, e.g. 10 plus 0.5 gives 10.5.
                    builder.AppendLine(" ,ISNULL(r.MaterialWeight,0)+ISNULL(r.Tolerance,0) as Overproof   ");
                    builder.AppendLine(" ,case when (ISNULL(r.MaterialWeight,0)-ISNULL(r.DropDiff,0))>0 then ISNULL(r.MaterialWeight,0)-ISNULL(r.DropDiff,0) else  0 end   as [Drop]    ");
                    builder.AppendLine(" ,case when (ISNULL(r.MaterialWeight,0)-ISNULL(r.Inching,0))>0 then ISNULL(r.MaterialWeight,0)-ISNULL(r.Inching,0) else  0 end   as [Inch]    ");
                    builder.AppendLine(" from [dbo].[t_MFG_WorkOrder] l    ");
                    builder.AppendLine(" left join [dbo].[t_MFG_WorkOrderFormula] r    ");
                    builder.AppendLine(" on l.WorkOrderNo=r.WorkOrderNo ");
                    builder.AppendLine(" left join [dbo].[t_BAS_Parts] rm ");
                    builder.AppendLine(" on (r.MaterialNo=rm.PartNo and rm.PartClass=5) ");
                    builder.AppendLine(" left join [dbo].[t_MFG_Formula] rf ");
                    builder.AppendLine(" on l.FormulaGUID=rf.[GUID] ");
                    builder.AppendLine(string.Format(" where l.OrderState=1 and l.MachineID={0}) wo    ", Mtd.MachineID));
                    builder.AppendLine(" where DenseRank=1   ");
                    // CurrentBatch is FinishBatchNum+1, so this keeps the order while finished
                    // batches are fewer than the target.
                    builder.AppendLine(" and Batch>=CurrentBatch  ");
                }
                else
                {
                    builder.AppendLine(" select* from    ");
                    builder.AppendLine(" (select    ");
                    builder.AppendLine(" DENSE_RANK() OVER (ORDER BY l.SortID,l.WorkOrderNo) AS DenseRank    ");
                    builder.AppendLine(" ,l.WorkOrderNo as WorkOrderNo    ");
                    builder.AppendLine(" ,l.ProductNo as FormulaCode   ");
                    builder.AppendLine(" ,isnull(rf.FormulaName,'') as  FormulaName ");
                    builder.AppendLine(" ,rf.FormulaCode as  ProductNo ");
                    builder.AppendLine(" ,l.[TargetBatchNum] as  Batch  ");
                    builder.AppendLine(" ,l.FinishBatchNum+1 as CurrentBatch  ");
                    builder.AppendLine(" ,l.OrderState as OrderState    ");
                    builder.AppendLine(" ,l.[IsJump] as IsJump    ");
                    builder.AppendLine(" ,l.SortID as Sort    ");
                    builder.AppendLine(" ,r.ChannelNo as ChannelNo    ");
                    builder.AppendLine(" ,r.ChannelType as ChannelType    ");
                    builder.AppendLine(" ,r.Section as Section    ");
                    builder.AppendLine(" ,r.FormulaType as FormulaType    ");
                    builder.AppendLine(" ,r.MaterialNo as MaterialNo ");
                    builder.AppendLine(" ,rm.PartName as MaterialName ");
                    builder.AppendLine(" ,r.MaterialWeight as SetValue    ");
                    builder.AppendLine(" ,r.Speed1 as Speed1    ");
                    builder.AppendLine(" ,case when (ISNULL(r.MaterialWeight,0)-ISNULL(r.Speed2,0))>0 then ISNULL(r.MaterialWeight,0)-ISNULL(r.Speed2,0) else  0 end   as Speed2    ");
                    builder.AppendLine(" ,case when (ISNULL(r.MaterialWeight,0)-ISNULL(r.Speed3,0))>0 then ISNULL(r.MaterialWeight,0)-ISNULL(r.Speed3,0) else  0 end   as Speed3    ");
                    builder.AppendLine(" ,ISNULL(r.MaterialWeight,0)+ISNULL(r.Tolerance,0) as Overproof   ");
                    builder.AppendLine(" ,case when (ISNULL(r.MaterialWeight,0)-ISNULL(r.DropDiff,0))>0 then ISNULL(r.MaterialWeight,0)-ISNULL(r.DropDiff,0) else  0 end   as [Drop]    ");
                    builder.AppendLine(" ,case when (ISNULL(r.MaterialWeight,0)-ISNULL(r.Inching,0))>0 then ISNULL(r.MaterialWeight,0)-ISNULL(r.Inching,0) else  0 end   as [Inch]    ");
                    builder.AppendLine(" from [dbo].[t_MFG_WorkOrder] l    ");
                    builder.AppendLine(" left join [dbo].[t_MFG_WorkOrderFormula] r  ");
                    builder.AppendLine(" on l.WorkOrderNo=r.WorkOrderNo ");
                    builder.AppendLine(" and r.Corp=l.BU_Code and r.MachineID = l.MachineID ");
                    builder.AppendLine(" left join [LineInventory].[dbo].[t_BAS_Parts] rm ");
                    builder.AppendLine(" on (r.MaterialNo=rm.PartNo and rm.PartClass=5) ");
                    builder.AppendLine(" left join [dbo].[t_MFG_Formula] rf ");
                    builder.AppendLine(" on l.FormulaGUID=rf.[GUID] ");
                    builder.AppendLine(" where l.OrderState=1");
                    builder.AppendLine(string.Format(" and l.BU_Code='{0}' and l.MachineID={1} ", Mtd.BU_Code, Mtd.MachineID));
                    builder.AppendLine(" ) wo");
                    builder.AppendLine(" where DenseRank=1 ");
                    builder.AppendLine(" and Batch>=CurrentBatch ");
                }
                DB db = new DB();
                return db.Query(builder.ToString());
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Returns the snapshot rows of one order with thresholds derived the same way as the
        /// parameterless GetWorkOrder (weight minus each value, floored at 0, and weight plus
        /// tolerance), scoped by Corp and MachineID in integrated mode.
        /// </summary>
        public DataSet GetWorkOrderUpdateParameter(string strWorkOrderNo)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine(" SELECT  ");
                builder.AppendLine(" 	[WorkOrderNo] ");
                builder.AppendLine(" 	,[ChannelNo]      ");
                builder.AppendLine(" 	,[MaterialWeight] as SetValue ");
                builder.AppendLine(" 	,case when (ISNULL(MaterialWeight,0)-ISNULL(Speed2,0))>0 then ISNULL(MaterialWeight,0)-ISNULL(Speed2,0) else  0 end   as Speed2    ");
                builder.AppendLine(" 	,case when (ISNULL(MaterialWeight,0)-ISNULL(Speed3,0))>0 then ISNULL(MaterialWeight,0)-ISNULL(Speed3,0) else  0 end   as Speed3    ");
                builder.AppendLine(" 	,ISNULL(MaterialWeight,0)+ISNULL(Tolerance,0) as Overproof   ");
                builder.AppendLine(" 	,case when (ISNULL(MaterialWeight,0)-ISNULL(DropDiff,0))>0 then ISNULL(MaterialWeight,0)-ISNULL(DropDiff,0) else  0 end   as [Drop]    ");
                builder.AppendLine(" 	,case when (ISNULL(MaterialWeight,0)-ISNULL(Inching,0))>0 then ISNULL(MaterialWeight,0)-ISNULL(Inching,0) else  0 end   as [Inch]    ");
                builder.AppendLine(" FROM [dbo].[t_MFG_WorkOrderFormula] ");
                builder.AppendLine(string.Format(" where [WorkOrderNo]='{0}' ", SqlText(strWorkOrderNo)));
                if (Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                DB db = new DB();
                return db.Query(builder.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Same rows as the one-argument overload, but with Speed2, Speed3, Tolerance, DropDiff and
        /// Inching returned as stored, with NULL turned into 0.
        /// </summary>
        public DataSet GetWorkOrderUpdateParameter(string strWorkOrderNo, object obj)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine(" SELECT  ");
                builder.AppendLine(" 	[WorkOrderNo] ");
                builder.AppendLine(" 	,[ChannelNo]      ");
                builder.AppendLine(" 	,[MaterialWeight] as SetValue ");
                builder.AppendLine(" 	,ISNULL(Speed2,0) as Speed2    ");
                builder.AppendLine(" 	,ISNULL(Speed3,0) as Speed3    ");
                builder.AppendLine(" 	,ISNULL(Tolerance,0) as Tolerance   ");
                builder.AppendLine(" 	,ISNULL(DropDiff,0) as [Drop]    ");
                builder.AppendLine(" 	,ISNULL(Inching,0) as [Inch]    ");
                builder.AppendLine(" FROM [dbo].[t_MFG_WorkOrderFormula] ");
                builder.AppendLine(string.Format(" where [WorkOrderNo]='{0}' ", SqlText(strWorkOrderNo)));
                if (Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                DB db = new DB();
                return db.Query(builder.ToString());
            }
            catch (Exception)
            {
                throw;
            }
        }

        /// <summary>
        /// Sets OrderState for one order or, when the number is an empty string, for every order
        /// currently in state 2, then runs the statements through ExecuteSqlTran_1 and returns its
        /// result. A new state of 2 stamps StartTime; any other value stamps FinishTime. When
        /// Mtd.MESExist is set the change is also passed to UpdateWorkOrderStateToMES, whose
        /// exception propagates out of this method after the local update has already been run.
        /// </summary>
        public bool UpdateWorkOrderState(string strWorkOrderNo, int OrderState)
        {
            try
            {
                ArrayList cmds = new ArrayList();
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("   update [dbo].[t_MFG_WorkOrder] ");
                builder.AppendLine(string.Format("   set [OrderState]={0} ", OrderState));
                builder.AppendLine(string.Format("   ,{0}=getdate()", (OrderState == 2) ? "StartTime" : "FinishTime"));
                // Only the empty string takes the bulk branch; a null number goes this way and is
                // escaped to '', so it matches orders whose WorkOrderNo is an empty string.
                if (strWorkOrderNo != "")
                {
                    builder.AppendLine(string.Format("   where [WorkOrderNo]='{0}' ", SqlText(strWorkOrderNo)));
                    if (Mtd.IntegratedDbMode)
                    {
                        builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    }
                    cmds.Add(builder.ToString());
                }
                else
                {
                    // Bulk branch: the state is compared with the quoted literal '2', which SQL
                    // Server converts to match the numeric OrderState.
                    builder.AppendLine(string.Format("   where [OrderState]='{0}' ", 2));
                    if (Mtd.IntegratedDbMode)
                    {
                        builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    }
                    cmds.Add(builder.ToString());
                    // The bulk branch also sets IsValid=0 on weighing barcodes of state-2 orders
                    // whose Batch is beyond the order's FinishBatchNum, e.g. batches 6 and 7 when
                    // 5 are finished.
                    builder = new StringBuilder();
                    if (!Mtd.IntegratedDbMode)
                    {
                        builder.AppendLine("   update [dbo].[t_MFG_WeighingRecordBarcode]  ");
                        builder.AppendLine("   set [IsValid]=0 ");
                        builder.AppendLine("   FROM [dbo].[t_MFG_WeighingRecordBarcode] l ");
                        builder.AppendLine("   left join [dbo].[t_MFG_WorkOrder] r ");
                        builder.AppendLine("   on l.WorkOrderNo=r.WorkOrderNo ");
                        builder.AppendLine("   where r.OrderState=2 ");
                        builder.AppendLine("   and l.Batch>r.FinishBatchNum ");
                    }
                    else
                    {
                        builder.AppendLine("   update PMS.[dbo].[t_MFG_WeighingRecordBarcode]  ");
                        builder.AppendLine("   set [IsValid]=0 ");
                        builder.AppendLine("   FROM PMS.[dbo].[t_MFG_WeighingRecordBarcode] l ");
                        builder.AppendLine("   left join [dbo].[t_MFG_WorkOrder] r ");
                        // Integrated mode writes to a database-qualified barcode table and also
                        // matches corp and machine in the join and in the filter.
                        builder.AppendLine("   on l.WorkOrderNo=r.WorkOrderNo and l.Corp = r.BU_Code and l.MachineID = r.MachineID");
                        builder.AppendLine("   where r.OrderState=2 ");
                        builder.AppendLine("   and l.Batch>r.FinishBatchNum ");
                        builder.AppendLine(string.Format(" and l.Corp='{0}' and l.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    }
                    cmds.Add(builder.ToString());
                }
                DB db = new DB();
                // ExecuteSqlTran_1 takes an ArrayList, unlike ExecuteSqlTran used elsewhere; its
                // result is returned unchanged and does not decide whether the state is sent on.
                bool flag1 = db.ExecuteSqlTran_1(cmds);
                if (Mtd.MESExist)
                {
                    UpdateWorkOrderStateToMES(strWorkOrderNo, OrderState);
                }
                return flag1;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// True when the order is in state 2, or has finished batches while its state is still
        /// below 2.
        /// </summary>
        public bool CanBeEndWorkOrder(string strWorkOrderNo)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("select COUNT(id) from t_MFG_WorkOrder where WorkOrderNo='" + SqlText(strWorkOrderNo) + "' and (OrderState=2 or (ISNULL(FinishBatchNum,0)>0 and OrderState<2))");
                if (Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                DB db = new DB();
                return (int.Parse(db.ExecuteScalar(builder.ToString()).ToString()) > 0);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Narrower than CanBeEndWorkOrder: true only when the order has finished batches and its
        /// state is exactly 1.
        /// </summary>
        public bool CanBeEndSWSWorkOrder(string strWorkOrderNo)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("select COUNT(id) from t_MFG_WorkOrder where WorkOrderNo='" + SqlText(strWorkOrderNo) + "' and (ISNULL(FinishBatchNum,0)>0 and OrderState=1)");
                if (Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                DB db = new DB();
                return (int.Parse(db.ExecuteScalar(builder.ToString()).ToString()) > 0);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sets OrderState to 3 directly, without the StartTime or FinishTime stamp
        /// UpdateWorkOrderState writes, then passes state 3 on when Mtd.MESExist is set.
        /// </summary>
        public void EndWorkOrder(string strWorkOrderNo)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                builder.AppendLine("Update t_MFG_WorkOrder set OrderState=3 where WorkOrderNo='" + SqlText(strWorkOrderNo) + "'");
                if (Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                DB db = new DB();
                db.ExecuteNonQuery(builder.ToString());
                if (Mtd.MESExist)
                {
                    UpdateWorkOrderStateToMES(strWorkOrderNo, 3);
                }
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Sends a state change on by running p_UpdateWorkOrderStateToMES with the number, state
        /// and Mtd.MachineID, writing progress entries to the errorlog before and after, and then
        /// calls D_Mtd.ExecuteUploadTasks for that task code. On any failure it logs the exception,
        /// stores the same three values as a row in t_SYS_UploadTasks, calls ExecuteUploadTasks and
        /// rethrows. If the task insert itself fails, that new exception is the one the caller
        /// sees.
        /// </summary>
        public void UpdateWorkOrderStateToMES(string WorkOrderNo, int OrderState)
        {
            try
            {
                List<string> lt = new List<string>();
                lt.Clear();
                lt.Add("1.更新MES系统上的工单完工状态(p_UpdateWorkOrderStateToMES)执行开始……");
                Log.GetIns().WriteReadmeLog(lt, Log.LogType.errorlog);
                lt.Clear();
                lt.Add(string.Format("2.工单编号:{0},状态:{1},MachineID:{2}", WorkOrderNo, OrderState, Mtd.MachineID));
                Log.GetIns().WriteReadmeLog(lt, Log.LogType.errorlog);
                lt.Clear();
                lt.Add("3.更新MES系统上的工单完工状态(p_UpdateWorkOrderStateToMES)执行中……");
                Log.GetIns().WriteReadmeLog(lt, Log.LogType.errorlog);
                DB db = new DB();
                StringBuilder builder = new StringBuilder();
                // The number is quoted and escaped; the state and machine id go in as bare
                // numbers.
                builder.AppendFormat("exec p_UpdateWorkOrderStateToMES '{0}',{1},{2}", SqlText(WorkOrderNo), OrderState, Mtd.MachineID);
                db.ExecuteNonQuery(builder.ToString());
                lt.Clear();
                lt.Add("4.更新MES系统上的工单完工状态(p_UpdateWorkOrderStateToMES)执行结束……");
                Log.GetIns().WriteReadmeLog(lt, Log.LogType.errorlog);
                D_Mtd.ExecuteUploadTasks("p_UpdateWorkOrderStateToMES");
            }
            catch (Exception exception)
            {
                Log.GetIns().WriteErrorLog(exception, Log.LogType.errorlog);
                DB db2 = new DB();
                StringBuilder builder2 = new StringBuilder();
                // The stored parameters match the procedure call above, so a queued task carries
                // the same values as the failed call.
                builder2.AppendFormat("INSERT INTO t_SYS_UploadTasks(TaskCode,Parameter1,Parameter2,Parameter3) VALUES('p_UpdateWorkOrderStateToMES','{0}',{1},{2})", SqlText(WorkOrderNo), OrderState, Mtd.MachineID);
                db2.ExecuteNonQuery(builder2.ToString());
                D_Mtd.ExecuteUploadTasks("p_UpdateWorkOrderStateToMES");
                throw exception;
            }
        }

        /// <summary>
        /// Returns one order's snapshot rows sorted by ChannelNo, with the weight, speeds, inching,
        /// drop and tolerance each multiplied by 1000 (0.05 becomes 50). A NULL channel reads as 0,
        /// while the scaled parameters have no ISNULL and stay NULL when unset.
        /// </summary>
        public DataTable GetWorkOrderFormula(string WorkOrderNo)
        {
            try
            {
                decimal num = 1000M;
                StringBuilder builder = new StringBuilder();
                builder.AppendLine(string.Format(" select ISNULL(ChannelNo,0) ChannelNo,MaterialNo,MaterialWeight*{0} MaterialWeight", num));
                builder.AppendLine(string.Format(" ,Speed2*{0} Speed2,Speed3*{0} Speed3,Inching*{0} Inching,DropDiff*{0} DropDiff,Tolerance*{0} Tolerance ", num));
                builder.AppendLine(" from t_MFG_WorkOrderFormula");
                builder.AppendLine(" where WorkOrderNo='" + SqlText(WorkOrderNo) + "' ");
                if (Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                builder.AppendLine(" order by ChannelNo");
                DB db = new DB();
                return db.ExecuteDataTable(builder.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Records stock figures for a work order in t_BAS_BucketStockWorkOrder: one row per
        /// material with the summed SignedQty of valid bucket stock, tagged Flag, and one row per
        /// material with the summed weight of unused barcodes, tagged Flag+2. Flag 0 therefore also
        /// writes barcode rows tagged 2, and Flag 1 writes rows tagged 3.
        /// GetWorkOrderForExport_Stock reads the Flag 0 and Flag 1 rows as stock at start and at
        /// finish. Returns true when at least one row was inserted.
        /// </summary>
        public bool BucketStockWorkOrder(string WorkOrderNo, int Flag)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    builder.Clear();
                    builder.AppendLine("   insert into [dbo].[t_BAS_BucketStockWorkOrder] ");
                    builder.AppendLine("   ( ");
                    builder.AppendLine(" 	[WorkOrderNo] ");
                    builder.AppendLine(" 	,[Flag] ");
                    builder.AppendLine(" 	,[MaterialNo] ");
                    builder.AppendLine(" 	,[Qty] ");
                    builder.AppendLine("   ) ");
                    builder.AppendLine("   select  ");
                    builder.AppendLine(string.Format("   '{0}' ", SqlText(WorkOrderNo)));
                    builder.AppendLine(string.Format("   ,{0} ", Flag));
                    builder.AppendLine("   ,[MaterialNo] ");
                    builder.AppendLine("   ,SUM(ISNULL( [SignedQty],0)) ");
                    builder.AppendLine("    from [dbo].[t_BAS_BucketStock] ");
                    builder.AppendLine("    where [Validflag]=1 ");
                    builder.AppendLine("   group by [MaterialNo] ");
                    builder.AppendLine(" union ");
                    builder.AppendLine(" all ");
                    builder.AppendLine(" SELECT  ");
                    builder.AppendLine(string.Format("   '{0}' ", SqlText(WorkOrderNo)));
                    builder.AppendLine(string.Format("   ,{0} ", Flag + 2));
                    builder.AppendLine(" ,l.[MaterialNo] ");
                    builder.AppendLine(" ,SUM(ISNULL(l.[UnitBarcodeWeight],0))  as  BarcodeWeight   ");
                    builder.AppendLine(" FROM [dbo].[t_BAS_MaterialBarcode] l ");
                    builder.AppendLine(" left join [dbo].[t_BAS_BucketStock] r ");
                    builder.AppendLine(" on l.MaterialNo=r.MaterialNo ");
                    // Testing r.BucketNo in the WHERE clause keeps only barcodes whose material
                    // has a bucket stock row; materials with no row are dropped.
                    builder.AppendLine(" where r.BucketNo is not null ");
                    builder.AppendLine(" and l.BeUsed=0 ");
                    builder.AppendLine(" group by l.[MaterialNo] ");
                }
                else
                {
                    builder.Clear();
                    builder.AppendLine("   insert into [dbo].[t_BAS_BucketStockWorkOrder] ");
                    builder.AppendLine("   ( ");
                    builder.AppendLine(" 	[WorkOrderNo] ");
                    builder.AppendLine(" 	,[Flag] ");
                    builder.AppendLine(" 	,[MaterialNo] ");
                    builder.AppendLine(" 	,[Qty] ");
                    builder.AppendLine("     ,MachineID");
                    builder.AppendLine("     ,Corp");
                    builder.AppendLine("   ) ");
                    builder.AppendLine("   select  ");
                    builder.AppendLine(string.Format("   '{0}' ", SqlText(WorkOrderNo)));
                    builder.AppendLine(string.Format("   ,{0} ", Flag));
                    builder.AppendLine("   ,[MaterialNo] ");
                    builder.AppendLine("   ,SUM(ISNULL( [SignedQty],0)) ");
                    builder.AppendLine("   ,MachineID");
                    builder.AppendLine("   ,Corp");
                    builder.AppendLine("    from LineInventory.[dbo].[t_BAS_BucketStock]  ");
                    builder.AppendLine("    where [Validflag]=1 ");
                    builder.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    builder.AppendLine("   group by Corp,MachineID,[MaterialNo] ");
                    builder.AppendLine(" union all ");
                    builder.AppendLine(" SELECT  ");
                    builder.AppendLine(string.Format("   '{0}' ", SqlText(WorkOrderNo)));
                    builder.AppendLine(string.Format("   ,{0} ", Flag + 2));
                    builder.AppendLine(" ,l.[MaterialNo] ");
                    builder.AppendLine(" ,SUM(ISNULL(l.[UnitBarcodeWeight],0))  as  BarcodeWeight   ");
                    builder.AppendLine(" ,r.MachineID");
                    builder.AppendLine(" ,r.Corp");
                    builder.AppendLine(" FROM LineInventory.[dbo].[t_BAS_MaterialBarcode] l ");
                    builder.AppendLine(" left join LineInventory.[dbo].[t_BAS_BucketStock] r ");
                    builder.AppendLine(" on l.MaterialNo=r.MaterialNo ");
                    // The scope filter sits in the ON clause of the LEFT join, and the BucketNo
                    // test then removes barcodes that found no bucket stock row for this corp and
                    // machine.
                    builder.AppendLine(string.Format("and r.Corp='{0}' and r.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    builder.AppendLine(" where r.BucketNo is not null ");
                    builder.AppendLine(" and l.BeUsed=0 ");
                    builder.AppendLine(" group by r.Corp,r.MachineID,l.[MaterialNo]  ");
                }
                DB db = new DB();
                // ExecuteNonQuery's affected-row count is 0 when there is no valid stock and no
                // unused barcode, which gives false.
                if (db.ExecuteNonQuery(builder.ToString()) > 0)
                {
                    return true;
                }
                return false;
            }
            catch (Exception exception)
            {
                throw exception;
            }
        }

        /// <summary>
        /// Lists orders in state 3 whose FormDate falls inside the range, with a finished weight in
        /// proportion to the batches done, scaled by 1000: OrderWeight 20 over 10 ordered batches
        /// with 8 finished gives 16, returned as 16000. An OrderBatchNum of 0 makes the division
        /// fail on the server.
        /// </summary>
        public DataTable GetFinishedWorkOrder(DateTime DtFrom, DateTime DtTo)
        {
            try
            {
                decimal num = 1000M;
                StringBuilder builder = new StringBuilder();
                builder.AppendLine(" select id,WorkOrderNo,ProductNo,TargetBatchNum,FinishBatchNum");
                // The string has no placeholders left after string.Format, so AppendFormat adds it
                // unchanged and with no line break; the leading space of the next line keeps "
                // from" apart from it.
                builder.AppendFormat(string.Format(",(OrderWeight/OrderBatchNum*FinishBatchNum)*{0} OrderWeight,RejectsWeight*{0} RejectsWeight ", num));
                builder.AppendLine(" from t_MFG_WorkOrder");
                // Both bounds are written to the minute as "yyyy-MM-dd HH:mm" and are inclusive.
                builder.AppendLine(string.Format(" where FormDate>='{0}' and FormDate<='{1}' and OrderState=3 ", DtFrom.ToString("yyyy-MM-dd HH:mm"), DtTo.ToString("yyyy-MM-dd HH:mm")));
                if (Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(string.Format(" and BU_Code='{0}' and MachineID={1} ", Mtd.BU_Code, Mtd.MachineID));
                }
                builder.AppendLine(" order by WorkOrderNo");
                DB db = new DB();
                return db.ExecuteDataTable(builder.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Hands the table and grid to DB.SaveDgvChg with a select whose WHERE 1=0 returns no rows,
        /// so the statement supplies only the column layout of t_MFG_WorkOrder for the columns
        /// listed.
        /// </summary>
        public void SaveRejectsWeight(DataTable dt, DataGridView dgv)
        {
            try
            {
                DB db = new DB();
                db.SaveDgvChg("select id,WorkOrderNo,ProductNo,TargetBatchNum,FinishBatchNum,OrderWeight,RejectsWeight from t_MFG_WorkOrder where 1=0", dt, dgv);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns one line per completed batch and material for export: batch barcode and weight,
        /// material code, weighed value and material barcode. The weighed value comes from the
        /// valid barcode record when one matched, and from the weighing record otherwise.
        /// </summary>
        public DataTable GetWorkOrderForExport(string WorkOrderNo)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    builder.Append("select t1.WorkOrderNo WorkOrderNo,t1.Batch Batch,BatchWeight BatchWeight,t1.Barcode BatchBarcode,t2.MaterialNo MaterialCode, ");
                    builder.AppendLine(" ISNULL(t3.WeighingValue,t4.WeighingValue) WeighingWeight,ISNULL(t3.Barcode,'') MaterialBarcode  ");
                    builder.AppendLine(" from t_MFG_WorkOrderCompletionBarcode t1");
                    // Standalone mode takes materials from the snapshot and matches weighing
                    // records by batch and channel, so a material with no weighing record still
                    // appears with a NULL weight.
                    builder.AppendLine(" left join t_MFG_WorkOrderFormula t2 on t1.WorkOrderNo=t2.WorkOrderNo ");
                    builder.AppendLine(" left join t_MFG_WeighingRecord t4 on t2.WorkOrderNo=t4.WorkOrderNo and t1.Batch=t4.Batch and t2.ChannelNo=t4.ChannelNo ");
                    builder.AppendLine(" left join t_MFG_WeighingRecordBarcode t3 on t4.WorkOrderNo=t3.WorkOrderNo and t4.Batch=t3.Batch and t4.ChannelNo=t3.ChannelNo ");
                    builder.AppendLine(" and t3.IsValid=1");
                    builder.AppendFormat(" where t1.WorkOrderNo='{0}' order by t1.Batch,t2.MaterialNo", SqlText(WorkOrderNo));
                }
                else
                {
                    // Integrated mode takes the material from the valid weighing records instead
                    // and does not join the snapshot, so only weighed materials appear.
                    builder.Append("select t1.WorkOrderNo WorkOrderNo,t1.Batch Batch,BatchWeight BatchWeight,t1.Barcode BatchBarcode,t4.MaterialNo MaterialCode ");
                    builder.AppendLine(" ,ISNULL(t3.WeighingValue,t4.WeighingValue) WeighingWeight,ISNULL(t3.Barcode,'') MaterialBarcode  ");
                    builder.AppendLine(" from PMS.dbo.t_MFG_WorkOrderCompletionBarcode t1");
                    builder.AppendLine(" left join PMS.dbo.t_MFG_WeighingRecord t4 ");
                    builder.AppendLine(" on t1.WorkOrderNo=t4.WorkOrderNo and t1.Batch=t4.Batch and t4.IsValid=1 and t4.Corp=t1.Corp and t4.MachineID = t1.MachineID");
                    builder.AppendLine(" left join PMS.dbo.t_MFG_WeighingRecordBarcode t3 ");
                    builder.AppendLine(" on t4.WorkOrderNo=t3.WorkOrderNo and t4.Batch=t3.Batch and t4.ChannelNo=t3.ChannelNo and t3.Corp=t1.Corp and t3.MachineID= t1.MachineID");
                    builder.AppendLine(" and t3.IsValid=1");
                    builder.AppendLine(string.Format(" where t1.WorkOrderNo='{0}' ", SqlText(WorkOrderNo)));
                    builder.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                    builder.AppendLine(" order by t1.Batch,t4.MaterialNo");
                }
                DB db = new DB();
                return db.ExecuteDataTable(builder.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the completion barcodes of one order with the order's formula code as
        /// MaterialCode and the batch weight as MaterialWeight. Standalone mode reads these tables
        /// through three-part names in a fixed database; integrated mode reads the completion table
        /// through a database-qualified name and scopes it by corp and machine.
        /// </summary>
        public DataTable GetWorkOrderForExportToMainScale(string WorkOrderNo)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    builder.Append("SELECT t3.[FormulaCode] MaterialCode,t1.[Barcode] MaterialBarcode,t1.[BatchWeight] MaterialWeight ");
                    builder.AppendLine(" FROM [AWS_V5].[dbo].[t_MFG_WorkOrderCompletionBarcode] t1 ");
                    builder.AppendLine(" left join [AWS_V5].[dbo].[t_MFG_WorkOrder] t2 on t1.[WorkOrderNo]=t2.[WorkOrderNo] ");
                    builder.AppendLine(" left join [AWS_V5].[dbo].[t_MFG_Formula] t3 on t2.[FormulaGUID]=t3.[GUID] ");
                    builder.AppendFormat(" where t1.WorkOrderNo='{0}'", SqlText(WorkOrderNo));
                }
                else
                {
                    builder.Append("SELECT t3.[FormulaCode] MaterialCode,t1.[Barcode] MaterialBarcode,t1.[BatchWeight] MaterialWeight ");
                    builder.AppendLine(" FROM PMS.dbo.[t_MFG_WorkOrderCompletionBarcode] t1 ");
                    builder.AppendLine(" left join [t_MFG_WorkOrder] t2 on t1.[WorkOrderNo]=t2.[WorkOrderNo]  and t2.BU_Code=t1.Corp and t2.MachineID = t1.MachineID");
                    builder.AppendLine(" left join [t_MFG_Formula] t3 on t2.[FormulaGUID]=t3.[GUID] ");
                    builder.AppendFormat(" where t1.WorkOrderNo='{0}'", SqlText(WorkOrderNo));
                    builder.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1}", Mtd.BU_Code, Mtd.MachineID));
                }
                DB db = new DB();
                return db.ExecuteDataTable(builder.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Builds per-material stock figures for one order from its snapshot rows: issued quantity
        /// from used barcodes, start stock from Flag 0 rows, finish stock from Flag 1 rows, and
        /// consumption as start minus finish, e.g. 50 and 20 give 30. ISNULL makes any missing side
        /// count as 0. There is no corp or machine filter in either mode.
        /// </summary>
        public DataTable GetWorkOrderForExport_Stock(string WorkOrderNo)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                builder.Append("select t1.WorkOrderNo WorkOrderNo,t1.MaterialNo MaterialCode,SUM(ISNULL(t4.UnitBarcodeWeight,0)) IssueQty,SUM(ISNULL(t2.Qty,0)-ISNULL(t3.Qty,0)) 耗用量Consumption, ");
                builder.AppendLine(" SUM(ISNULL(t2.Qty,0)) AS StockOfProductionStarted,SUM(ISNULL(t3.Qty,0)) StockOfProductionFinished from t_MFG_WorkOrderFormula t1 ");
                builder.AppendLine(" left join t_BAS_BucketStockWorkOrder t2 on t1.WorkOrderNo=t2.WorkOrderNo and t1.MaterialNo=t2.MaterialNo and t2.Flag=0");
                builder.AppendLine(" left join t_BAS_BucketStockWorkOrder t3 on t1.WorkOrderNo=t3.WorkOrderNo and t1.MaterialNo=t3.MaterialNo and t3.Flag=1");
                builder.AppendLine(" left join t_BAS_MaterialBarcode t4 on t1.WorkOrderNo=t4.WorkOrderNo and t1.MaterialNo=t4.MaterialNo and BeUsed=1");
                builder.AppendFormat(" where t1.WorkOrderNo='{0}' group by t1.WorkOrderNo,t1.MaterialNo", SqlText(WorkOrderNo));
                DB db = new DB();
                return db.ExecuteDataTable(builder.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// True when at least one entry of the formula with this code has a material assigned to a
        /// bucket; a formula with no entries or no bucketed materials gives false.
        /// </summary>
        public bool OneMicroMaterialatLeast(string sFormulaCode)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    builder.AppendLine(" select t1.[id] from [t_MFG_Formula] t1 left join [t_MFG_FormulaEntry] t2 on t1.GUID=t2.MFormulaGUID ");
                    builder.AppendLine(" left join [t_BAS_Buckets] t3 on t2.MaterialNo=t3.PartNo ");
                    builder.AppendLine(string.Format(" where t1.FormulaCode='{0}' and (t3.BucketNo is not null) ", SqlText(sFormulaCode)));
                }
                else
                {
                    builder.AppendLine(" select t1.[id] from [t_MFG_Formula] t1 left join [t_MFG_FormulaEntry] t2 on t1.GUID=t2.MFormulaGUID ");
                    builder.AppendLine(" left join [t_BAS_Buckets] t3 on t2.MaterialNo=t3.PartNo and t3.Corp=t1.Corp and t3.MachineID=t1.MachineID");
                    builder.AppendLine(string.Format(" where t1.FormulaCode='{0}' and (t3.BucketNo is not null) ", SqlText(sFormulaCode)));
                    builder.AppendLine(string.Format(" and t1.Corp='{0}' and t1.MachineID={1} ", Mtd.BU_Code, Mtd.MachineID));
                }
                DB db = new DB();
                return db.ExecuteDataTable(builder.ToString()).Rows.Count > 0;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the formula code, '' when no formula matches, and the target batch count for one
        /// order.
        /// </summary>
        public DataTable GetWorkOrderInfoForModbus(string WorkOrderNo)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                if (!Mtd.IntegratedDbMode)
                {
                    builder.AppendLine("select ISNULL(t2.FormulaCode,'') FormulaCode");
                    builder.AppendLine(",t1.TargetBatchNum");
                    builder.AppendLine("from t_MFG_WorkOrder t1");
                    builder.AppendLine("left join t_MFG_Formula t2 on t1.FormulaGUID=t2.[GUID]");
                    builder.AppendLine(string.Format("WHERE t1.WorkOrderNo='{0}'", SqlText(WorkOrderNo)));
                }
                else
                {
                    builder.AppendLine("select ISNULL(t2.FormulaCode,'') FormulaCode");
                    builder.AppendLine(",t1.TargetBatchNum");
                    builder.AppendLine("from t_MFG_WorkOrder t1");
                    builder.AppendLine("left join t_MFG_Formula t2 on t1.FormulaGUID=t2.[GUID]");
                    builder.AppendLine("and t1.BU_Code=t2.Corp");
                    builder.AppendLine("and t1.MachineID=t2.MachineID");
                    builder.AppendLine(string.Format("WHERE t1.WorkOrderNo='{0}'", SqlText(WorkOrderNo)));
                    builder.AppendLine(string.Format("and t1.BU_Code='{0}'", Mtd.BU_Code));
                    builder.AppendLine(string.Format("and t1.MachineID={0}", Mtd.MachineID));
                }
                DB db = new DB();
                return db.ExecuteDataTable(builder.ToString());
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns id and SortID of one order with this MachineCode in state 1. The query has TOP 1
        /// without ORDER BY, so when several rows qualify the server decides which one comes back,
        /// and no corp filter is applied.
        /// </summary>
        public DataTable GetSWSJumpWorkOrder(int MachineCode)
        {
            try
            {
                DB db = new DB();
                return db.ExecuteDataTable(string.Format("select top 1 id,SortID from t_MFG_WorkOrder where MachineCode={0} and OrderState=1", MachineCode));
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Moves an order into another's position: first row nID takes the chosen order's current
        /// SortID, then the chosen order gets nSortID and OrderState 1. The order of the two
        /// statements matters because the first one reads the chosen order's SortID before the
        /// second overwrites it; passed the id and SortID that GetSWSJumpWorkOrder returns, the two
        /// orders swap places.
        /// </summary>
        public void SWSJumpWorkOrder(string WorkOrderNo, int nID, int nSortID)
        {
            try
            {
                List<string> cmds = new List<string>();
                StringBuilder builder = new StringBuilder();
                builder.AppendFormat("update t_MFG_WorkOrder set SortID=t1.SortID from (select SortID from t_MFG_WorkOrder where WorkOrderNo='{0}') t1 where id={1}", SqlText(WorkOrderNo), nID);
                cmds.Add(builder.ToString());
                builder.Clear();
                builder.AppendFormat("update t_MFG_WorkOrder set SortID={0},OrderState=1 where WorkOrderNo='{1}'", nSortID, SqlText(WorkOrderNo));
                cmds.Add(builder.ToString());
                builder.Clear();
                DB db = new DB();
                db.ExecuteSqlTran(cmds);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Loads the word bank rows of one group in SortID order and returns a two-column table of
        /// WordCode and the text Mtd.GetWordByCode gives for the row's LanguageWordCode and
        /// WordCode.
        /// </summary>
        public DataTable GetWordsXml(string WordClassCode, int TypeCode, string str)
        {
            try
            {
                DB db = new DB();
                StringBuilder builder = new StringBuilder();
                builder.AppendFormat(@"select [WordCode] ,[SortID],LanguageWordCode from [t_SYS_WordBank] 
                                    where [WordGroup] = '{0}'order by SortID", SqlText(WordClassCode));
                DataTable WordDT = db.ExecuteDataTable(builder.ToString());
                DataTable dtRetval = new DataTable();
                dtRetval.Columns.Add("WordCode");
                dtRetval.Columns.Add("WordName");
                // The projection uses Field<string>, so these columns must hold text or NULL for
                // the cast to succeed.
                WordDT.AsEnumerable().Select(d => new { WordCode = d.Field<string>("WordCode"), WordName = d.Field<string>("LanguageWordCode") }).ToList()
                    .ForEach(q =>
                    {
                        dtRetval.Rows.Add(new object[] { q.WordCode, Mtd.GetWordByCode(q.WordName, q.WordCode) });
                    });
                return dtRetval;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Returns the alarms whose Notes contain the order number, newest first, as a table of
        /// alarm time and the message text Mtd.GetWordByCode gives for AlarmMsg.
        /// </summary>
        public DataTable GetWorkOrderForExport_Alarm(string WorkOrderNo)
        {
            try
            {
                StringBuilder builder = new StringBuilder();
                DB db = new DB();
                builder.AppendFormat(@"select AlarmGroup,AlarmCode,Notes,AlarmMsg,CONVERT(varchar(19),AlarmTime,120) AlarmTime 
                                      from t_SYS_AlarmLog where Notes like '%{0}%'", SqlText(WorkOrderNo));
                // AlarmTime comes back as "yyyy-mm-dd hh:mi:ss" text (style 120), whose text order
                // equals time order, so sorting these strings puts the newest alarms first.
                var result = db.ExecuteDataTable(builder.ToString()).AsEnumerable().OrderByDescending(a => a.Field<string>("AlarmTime")).Select(a => new
                {
                    AlarmGroup = a.Field<string>("AlarmGroup"),
                    AlarmTime = a.Field<string>("AlarmTime"),
                    AlarmCode = a.Field<string>("AlarmCode"),
                    AlarmMsg = a.Field<string>("AlarmMsg"),
                    Notes = a.Field<string>("Notes"),
                });
                DataTable dtRetval = new DataTable();
                dtRetval.Columns.Add("AlarmTime");
                dtRetval.Columns.Add("AlarmMessage");
                result.ToList().ForEach(q => dtRetval.Rows.Add(new object[] { q.AlarmTime, Mtd.GetWordByCode(q.AlarmMsg, "") }));

                return dtRetval;
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Prepares a value for a quoted SQL literal: null becomes an empty string and each single
        /// quote is doubled, so A'B becomes A''B. Anything else, including DBNull, goes through
        /// ToString first, and DBNull gives an empty string.
        /// </summary>
        private static string SqlText(object value)
        {
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
    }
}
