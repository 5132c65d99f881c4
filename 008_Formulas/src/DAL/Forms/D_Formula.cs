/*
 * Builds SQL text for formula headers (t_MFG_Formula), their material entries
 * (t_MFG_FormulaEntry), per-material dosing parameters (t_MFG_FormulaParameter) and formula group
 * numbers, and runs it through a new dbHelper.DB on each call. Text values are embedded after
 * SqlStr doubles their single quotes, and imported weights go through SqlNum so they appear in
 * invariant number form. Multi-statement changes are collected in a string list and passed
 * together to ExecuteSqlTran. Existence checks, such as the t_BAS_Parts lookup, run at once while
 * that list is still being built. Weights and dosing parameters are multiplied by 1000 on read,
 * and several statements change with the static settings in Common.Mtd (manual-scale type,
 * integrated database mode, machine ID and machine count).
 */
namespace Formulas.DAL.Forms
{
    /// <summary>
    /// Holds no fields: each method creates its own StringBuilder and dbHelper.DB, so nothing is
    /// carried between calls, and every catch rethrows the exception unchanged to the caller.
    /// </summary>
    public class D_Formula
    {
        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlStr(object value)
        {
            // Null becomes an empty string, so a null value is written as '' in the SQL. Otherwise
            // each quote is doubled, e.g. it's becomes it''s, so the quote stays inside the
            // surrounding literal.
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 将数值转换为SQL数字文本
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlNum(object value)
        {
            // Converts through the invariant culture, then parses with NumberStyles.Float, which
            // allows a sign, a decimal point, an exponent and surrounding spaces but no thousands
            // separators. So " 2.5 " gives 2.5 and "1e2" gives 100. Non-numeric text, including
            // the empty string that null converts to, throws FormatException.
            decimal d = decimal.Parse(System.Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture).Trim(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture);
            // The invariant culture always writes '.' as the decimal separator, so the text can be
            // embedded as a SQL numeric literal whatever the machine's regional settings are.
            return d.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// 获取配方信息
        /// </summary>
        /// <param name="formulaGroupNo">配方组号</param>
        /// <returns></returns>
        public System.Data.DataTable GetFormula(string formulaGroupNo = "")
        {
            try
            {
                // Scale factor applied to MaterialTotalWeight in the result, e.g. a stored 2.5 is
                // returned as 2500.
                decimal sr = 1000;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine(" select id,[GUID],FormulaCode,FormulaName,FormulaVersion");
                sb.AppendLine(string.Format(" ,MaterialTotalWeight*{0} MaterialTotalWeight", sr));
                sb.AppendLine(" ,MachineCode,CreateTime,UpdateTime,ReviewState,ReviewTime,FormulaGroupNo ");
                sb.AppendLine(" from t_MFG_Formula");
                // Only rows with ValidFlag=1 are returned; review state is not filtered here.
                sb.AppendLine(" where ValidFlag=1");
                // A null, empty or whitespace group number adds no group filter, so all valid
                // formulas are returned.
                if (!string.IsNullOrWhiteSpace(formulaGroupNo))
                    sb.AppendLine(string.Format(" and FormulaGroupNo = '{0}' ", SqlStr(formulaGroupNo)));
                return new dbHelper.DB().ExecuteDataTable(sb.ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// 给配方选择界面的带出数据使用的
        /// </summary>
        /// <param name="formulaGroupNo">配方组号</param>
        /// <returns></returns>
        public System.Data.DataTable GetFormula2(string formulaGroupNo = "")
        {
            try
            {
                decimal sr = 1000;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Compared with GetFormula, this omits id, ReviewState and ReviewTime but keeps
                // the same scaled total weight.
                sb.AppendLine(" select [GUID],FormulaCode,FormulaName,FormulaVersion");
                sb.AppendLine(string.Format(" ,MaterialTotalWeight*{0} MaterialTotalWeight", sr));
                sb.AppendLine(" ,MachineCode,CreateTime,UpdateTime,FormulaGroupNo");
                sb.AppendLine(" from t_MFG_Formula ");
                // Only reviewed formulas (ReviewState=1) are returned, so a formula whose review
                // VerifyFormula has toggled off drops out of this result.
                sb.AppendLine(" where ValidFlag=1 and ReviewState=1 ");
                if (!string.IsNullOrWhiteSpace(formulaGroupNo))
                    sb.AppendLine(string.Format(" and FormulaGroupNo = '{0}' ", SqlStr(formulaGroupNo)));
                return new dbHelper.DB().ExecuteDataTable(sb.ToString());
            }
            catch { throw; }
        }



        /// <summary>
        /// 更新配方名称
        /// </summary>
        /// <param name="dt">显示的数据表</param>
        /// <param name="dgv">显示的表格</param>
        public void SaveFormulaName(System.Data.DataTable dt, System.Windows.Forms.DataGridView dgv)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // The column list mirrors GetFormula's, including the computed, scaled
                // MaterialTotalWeight column.
                sb.AppendLine(" select id,[GUID],FormulaCode,FormulaName,FormulaVersion");
                sb.AppendLine(" ,MaterialTotalWeight*1000 MaterialTotalWeight");
                sb.AppendLine(" ,MachineCode,CreateTime,UpdateTime,ReviewState,ReviewTime,FormulaGroupNo");
                // where 1=0 makes the query return no rows, so it supplies only the column layout
                // to SaveDgvChg together with the edited table and grid.
                sb.AppendLine(" from t_MFG_Formula where 1=0");
                new dbHelper.DB().SaveDgvChg(sb.ToString(), dt, dgv);
            }
            catch { throw; }
        }

        /// <summary>
        /// 审核或取消审核配方
        /// </summary>
        /// <param name="fm"></param>
        public void VerifyFormula(Model.FormulaModel fm)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // The CASE flips the flag: 1 becomes 0, while 0 or any other value, including
                // NULL, becomes 1. ReviewTime is stamped with the server time in both directions,
                // and the row is matched by GUID only.
                sb.AppendFormat("update t_MFG_Formula set ReviewState=CASE ReviewState WHEN 1 THEN 0 ELSE 1 END,ReviewTime=getdate() where [GUID]='{0}'", SqlStr(fm.GUID));
                new dbHelper.DB().ExecuteNonQuery(sb.ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// 配方是否存在
        /// </summary>
        /// <param name="fm"></param>
        /// <returns></returns>
        public bool isFormulaExisting(Model.FormulaModel fm)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // A formula is identified by the pair of code and version, so the same code with a
                // different version counts as not existing.
                sb.AppendLine("select COUNT(FormulaCode) from t_MFG_Formula where FormulaCode='" + SqlStr(fm.FormulaCode) + "' and FormulaVersion='" + SqlStr(fm.FormulaVersion) + "'");
                // The scalar count is parsed through its string form, and any count above zero
                // yields true.
                return (int.Parse(new dbHelper.DB().ExecuteScalar(sb.ToString()).ToString()) > 0);
            }
            catch { throw; }
        }

        /// <summary>
        /// 新增配方
        /// </summary>
        /// <param name="fm"></param>
        public void AddFormula(Model.FormulaModel fm)
        {
            try
            {
                dbHelper.DB dbHp = new dbHelper.DB();
                System.Collections.Generic.List<string> lt = new System.Collections.Generic.List<string>();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                sb.AppendLine(" INSERT INTO t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,FormulaGroupNo) ");
                // A new GUID in "N" format (32 hex digits, no dashes) identifies the header.
                // ProductNo also receives the formula code, and MachineCode is inserted without
                // quotes, so it must render as a number.
                sb.AppendFormat(" VALUES('{0}','{1}','{2}','{3}','{4}',{5},'{6}')", System.Guid.NewGuid().ToString("N")
                                                , SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), fm.MachineCode, SqlStr(fm.FormulaGroupNo));
                lt.Add(sb.ToString());
                sb.Clear();

                // This lookup runs immediately, not inside the batch. When no part has the formula
                // code, a part row named after the formula (PartClass '2', unit 'kg') is queued,
                // so the formula also exists as a part.
                if (!(int.Parse(dbHp.ExecuteScalar("select COUNT(id) from t_BAS_Parts where PartNo='" + SqlStr(fm.FormulaCode) + "'").ToString()) > 0))
                {
                    sb.AppendFormat("INSERT INTO t_BAS_Parts(PartNo,PartName,PartClass,Units) VALUES('{0}','{1}','2','kg')", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName));
                    lt.Add(sb.ToString());
                    sb.Clear();
                }

                // The header insert and the optional part insert are handed over together, in list
                // order.
                dbHp.ExecuteSqlTran(lt);
            }
            catch { throw; }
        }

        /// <summary>
        /// 能否删除配方
        /// </summary>
        public bool CanBeDeleteFormula(Model.FormulaModel fm)
        {
            try
            {
                // True only when no work order references the formula's GUID; DeleteFormula does
                // not repeat this check.
                return int.Parse(new dbHelper.DB().ExecuteScalar("select COUNT(id) from t_MFG_WorkOrder where FormulaGUID='" + SqlStr(fm.GUID) + "'").ToString()) <= 0;
            }
            catch { throw; }
        }

        /// <summary>
        /// 删除配方
        /// </summary>
        public void DeleteFormula(Model.FormulaModel fm)
        {
            try
            {
                System.Collections.Generic.List<string> lt = new System.Collections.Generic.List<string>();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // Parameters are keyed by code and version, not GUID, so every parameter row with
                // this code and version is removed.
                sb.AppendFormat("DELETE FROM t_MFG_FormulaParameter WHERE FormulaCode='{0}' AND FormulaVersion='{1}'", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaVersion));
                lt.Add(sb.ToString()); sb.Clear();

                // Entries belong to the header through MFormulaGUID.
                sb.AppendFormat("DELETE FROM t_MFG_FormulaEntry WHERE MFormulaGUID='{0}'", SqlStr(fm.GUID));
                lt.Add(sb.ToString()); sb.Clear();

                // Child rows are queued before the header, so the header is deleted last in the
                // same list.
                sb.AppendFormat("DELETE FROM t_MFG_Formula WHERE [GUID]='{0}'", SqlStr(fm.GUID));
                lt.Add(sb.ToString()); sb.Clear();

                dbHelper.DB dbHp = new dbHelper.DB();
                dbHp.ExecuteSqlTran(lt);
            }
            catch { throw; }
        }

        /// <summary>
        /// 获取机台信息
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetMachineInfo()
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Returns every column of the view, with no filter.
                sb.AppendLine("select * from v_MachineInfo");
                return new dbHelper.DB().ExecuteDataTable(sb.ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// 获取配方入口数据及其参数信息
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetFormulaEntryParam(Model.FormulaEntryParamModel fepm)
        {
            try
            {
                // MaterialWeight and the four dosing parameters all come back multiplied by 1000,
                // e.g. a stored Speed2 of 0.3 is returned as 300.
                decimal sr = 1000;
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // pn keeps the raw material number, while MaterialNo is reshaped into
                // "number-name" using the name from t_BAS_Parts.
                sb.AppendLine(string.Format(" select t1.id EntryID,FormulaType,t1.MaterialNo pn,t1.MaterialNo+'-'+t4.PartName MaterialNo,MaterialWeight*{0} MaterialWeight", sr));
                // Missing joins produce defaults: no bucket gives BucketNo '0', and no parameter
                // row gives ParamID -1. ParamID is the value the update and delete methods here
                // put into WHERE id=.
                sb.AppendLine(string.Format(" ,isnull(t3.BucketNo,'0') BucketNo,ISNULL(t2.id,-1) ParamID,Speed2*{0} Speed2,Speed3*{0} Speed3,Tolerance*{0} Tolerance", sr));
                sb.AppendLine(string.Format(" ,DropDiff*{0} DropDiff,Inching*{0} Inching,t1.UpdateTime,t1.CreateTime", sr));
                sb.AppendLine(" from t_MFG_FormulaEntry t1 ");
                sb.AppendLine(" left join t_MFG_FormulaParameter t2");
                // Parameter rows are matched by material plus the code and version passed in fepm,
                // not by entry id.
                sb.AppendLine(string.Format(" on t1.MaterialNo=t2.MaterialNo and t2.FormulaCode='{0}' and t2.FormulaVersion='{1}' ", SqlStr(fepm.FormulaCode), SqlStr(fepm.FormulaVersion)));
                sb.AppendLine(" left join t_BAS_Buckets t3 on t1.MaterialNo=t3.PartNo");
                // Entries are selected by the header GUID held in MFormulaGUID.
                sb.AppendFormat(" left join t_BAS_Parts t4 on t1.MaterialNo=t4.PartNo where t1.MFormulaGUID='{0}'", SqlStr(fepm.MFormulaGUID));

                return new dbHelper.DB().ExecuteDataTable(sb.ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// 保存配方入口及参数数据
        /// </summary>
        /// <param name="ltUpd"></param>
        public void SaveFormulaEntryParam(System.Collections.Generic.List<Model.FormulaEntryParamModel> ltUpd, Model.FormulaModel fm)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                System.Collections.Generic.List<string> lt = new System.Collections.Generic.List<string>();
                // Each changed row yields two updates: one for the entry by EntryID and one for
                // its parameter row by ParamID. Values are written as held in the model.
                foreach (Model.FormulaEntryParamModel fepm in ltUpd)
                {
                    sb.AppendFormat("UPDATE t_MFG_FormulaEntry SET MaterialWeight={0},UpdateTime=getdate() WHERE id={1}", fepm.MaterialWeight, fepm.EntryID);
                    lt.Add(sb.ToString()); sb.Clear();
                    sb.AppendFormat("UPDATE t_MFG_FormulaParameter SET Speed2={0},Speed3={1},Tolerance={2},DropDiff={3},Inching={4},UpdateTime=getdate() WHERE id={5}", fepm.Speed2, fepm.Speed3, fepm.Tolerance, fepm.DropDiff, fepm.Inching, fepm.ParamID);
                    lt.Add(sb.ToString()); sb.Clear();
                }
                // The header total is overwritten with fm.MaterialTotalWeight rather than
                // recomputed from the entries, so the caller must pass a total that matches the
                // entries.
                sb.AppendFormat("UPDATE t_MFG_Formula SET MaterialTotalWeight={0} WHERE [GUID]='{1}'", fm.MaterialTotalWeight, SqlStr(fm.GUID));
                lt.Add(sb.ToString()); sb.Clear();

                dbHelper.DB dbHp = new dbHelper.DB();
                // All entry and parameter updates plus the header total are handed over as one
                // list.
                dbHp.ExecuteSqlTran(lt);
            }
            catch { throw; }
        }

        /// <summary>
        /// 复制配方
        /// </summary>
        /// <param name="fm"></param>
        public void CopyFormula(Model.FormulaModel fm)
        {
            try
            {
                dbHelper.DB dbHp = new dbHelper.DB();
                // GUID of the copy. fm carries the source GUID plus the code, name, version,
                // machine and group given to the new header.
                string gui = System.Guid.NewGuid().ToString("N");
                System.Collections.Generic.List<string> lt = new System.Collections.Generic.List<string>();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                sb.AppendLine(" INSERT INTO t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,FormulaVersion,MachineCode,FormulaGroupNo)");
                sb.AppendFormat(" VALUES('{0}','{1}','{2}','{3}','{4}',{5},'{6}')", gui, SqlStr(fm.FormulaCode), SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName), SqlStr(fm.FormulaVersion), fm.MachineCode, SqlStr(fm.FormulaGroupNo));
                lt.Add(sb.ToString()); sb.Clear();
                // As in AddFormula, the part lookup runs at once, and a part row for the formula
                // code is queued only when none exists.
                if (!(int.Parse(dbHp.ExecuteScalar("select COUNT(id) from t_BAS_Parts where PartNo='" + SqlStr(fm.FormulaCode) + "'").ToString()) > 0))
                {
                    sb.AppendFormat("INSERT INTO t_BAS_Parts(PartNo,PartName,PartClass,Units) VALUES('{0}','{1}','2','kg')", SqlStr(fm.FormulaCode), SqlStr(fm.FormulaName));
                    lt.Add(sb.ToString()); sb.Clear();
                }
                // Copies the total weight from the source header (fm.GUID) to the new one through
                // a derived table, because the INSERT above does not supply it.
                sb.AppendFormat("update t_MFG_Formula set MaterialTotalWeight=mtwt from (select MaterialTotalWeight mtwt from t_MFG_Formula where [GUID]='{0}') tb where [GUID]='{1}'", SqlStr(fm.GUID), gui);
                lt.Add(sb.ToString()); sb.Clear();

                // Entries are copied by selecting the source rows and pointing them at the new
                // GUID; CreateTime is set to the current server time.
                sb.AppendFormat("insert into t_MFG_FormulaEntry(MFormulaGUID,FormulaType,MaterialNo,MaterialWeight,CreateTime) select '{0}',FormulaType,MaterialNo,MaterialWeight,getdate() from t_MFG_FormulaEntry where MFormulaGUID='{1}'", gui, SqlStr(fm.GUID));
                lt.Add(sb.ToString()); sb.Clear();

                // t1 is the source header, t2 its parameter rows joined by code and version, and
                // t3 the new header, whose code and version go into the copies. This needs the new
                // header insert earlier in the same list, so the statement order must stay as it
                // is.
                sb.AppendLine("insert into t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed1,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                sb.AppendLine(" select t3.FormulaCode,t3.FormulaVersion,t2.MachineID,t2.MachineCode,MaterialNo,Speed1,Speed2,Speed3,Tolerance,DropDiff,Inching from t_MFG_Formula t1 ");
                sb.AppendLine(" left join t_MFG_FormulaParameter t2 on t1.FormulaCode=t2.FormulaCode and t1.FormulaVersion=t2.FormulaVersion");
                sb.AppendLine(string.Format(" left join t_MFG_Formula t3 on t3.[GUID]='{0}' where t1.[GUID]='{1}'", gui, SqlStr(fm.GUID)));
                lt.Add(sb.ToString()); sb.Clear();

                dbHp.ExecuteSqlTran(lt);
            }
            catch { throw; }
        }

        /// <summary>
        /// 批量导入配方
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        public int ImportFormula(System.Data.DataTable dt, ref string FormulaCode, ref string FormulaName)
        {
            // n is the return value: the number of formulas imported, or a negative code from the
            // first failure. The codes are -1 code already exists, -2 material repeated in one
            // formula, -3 or -6 from ImportFormulaMaterialCheck, -4 weight not a number, and -5
            // code rejected by isRegularWords.
            int n = 0;
            // Holds the latest ImportFormulaMaterialCheck result, where any negative value is
            // copied into n.
            int iSuccessCount = -1;
            try
            {
                string sguid;
                dbHelper.DB dbHp = new dbHelper.DB();
                Common.Mtd mtd = new Common.Mtd();
                System.Collections.Generic.List<string> lt = new System.Collections.Generic.List<string>();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // dv is reused: first to take the distinct headers, then re-filtered per formula
                // to walk its material rows.
                System.Data.DataView dv = new System.Data.DataView(dt);
                // Takes distinct (FormulaNo, FormulaName) pairs. A code listed with two different
                // names yields two heads, and the second fails the existence check with -1 because
                // the first was already written.
                System.Data.DataTable dtFormulaHead = dv.ToTable(true, new string[] { "FormulaNo", "FormulaName" });

                foreach (System.Data.DataRow dr in dtFormulaHead.Rows)
                {
                    // The statement list is emptied for each formula, so each formula goes to its
                    // own ExecuteSqlTran call.
                    lt.Clear();
                    sguid = System.Guid.NewGuid().ToString("N");
                    // The ref parameters keep the code and name of the formula last processed, so
                    // on a negative result the caller can see which formula stopped the import.
                    FormulaCode = dr[0].ToString();
                    FormulaName = dr[1].ToString();
                    if (!mtd.isRegularWords(FormulaCode))
                    {
                        n = -5;
                        break;
                    }
                    sb.Clear();
                    // Existence is tested by code alone, ignoring version, unlike
                    // isFormulaExisting.
                    sb.AppendLine("select COUNT(FormulaCode) from t_MFG_Formula where FormulaCode='" + SqlStr(dr[0].ToString()) + "'");
                    if (int.Parse(dbHp.ExecuteScalar(sb.ToString()).ToString()) > 0)
                    {
                        sb.Clear();
                        n = -1;
                        break;
                    }

                    // Queues the header insert; the part lookup inside it runs immediately.
                    ImportAddFormula(lt, sguid, dr);

                    // The filter value has its quotes doubled, which is also how DataView
                    // expressions escape a quote inside a string literal.
                    dv.RowFilter = "FormulaNo='" + SqlStr(dr[0].ToString()) + "'";
                    System.Collections.Generic.List<string> CheckItem = new System.Collections.Generic.List<string>();
                    bool isbreaked = false;
                    foreach (System.Data.DataRowView dr2 in dv)
                    {
                        // List.Find returns null when nothing matches, so a non-empty result means
                        // this material code was already seen in the current formula.
                        if (!string.IsNullOrEmpty(CheckItem.Find(o => o == dr2["MaterialCode"].ToString())))
                        {
                            n = -2; isbreaked = true; break;
                        }
                        else CheckItem.Add(dr2["MaterialCode"].ToString());

                        if ((iSuccessCount = ImportFormulaMaterialCheck(dr2)) < 0)
                        {
                            n = iSuccessCount; isbreaked = true; break;
                        }
                        // Column 3 holds the weight that ImportAddFormulaEntry later passes to
                        // SqlNum. Checking it here stops the import before anything from this
                        // formula is executed.
                        if (!mtd.isFloat(dr2[3].ToString()))
                        {
                            n = -4; isbreaked = true; break;
                        }
                    }
                    // Leaves the outer loop as well: earlier formulas stay written, this and later
                    // formulas are skipped, and n holds the negative code instead of the count.
                    if (isbreaked)
                    {
                        break;
                    }

                    sb.Clear();
                    // Every row passed validation, so only now are the entries queued behind the
                    // header.
                    foreach (System.Data.DataRowView dr2 in dv)
                    {
                        ImportAddFormulaEntry(lt, sguid, dr2);
                    }
                    dbHp.ExecuteSqlTran(lt);
                    // Counts formulas written; a later failure overwrites this count with its
                    // negative code.
                    n++;
                }

                return n;
            }
            catch { throw; }
        }

        /// <summary>
        /// 批量导入组成配方
        /// </summary>
        /// <returns></returns>
        public void ImportAddFormula(System.Collections.Generic.List<string> lt, string sguid, System.Data.DataRow dr)
        {
            try
            {
                dbHelper.DB dbHp = new dbHelper.DB();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.Clear();

                // Unlike AddFormula, no version or group is written, and MachineCode takes
                // Common.Mtd.MachineID. FormulaName comes from the head row and is set again by
                // each entry's update.
                sb.AppendFormat("INSERT INTO t_MFG_Formula([GUID],ProductNo,FormulaCode,FormulaName,MachineCode) VALUES('{0}','{1}','{2}','{3}',{4})", sguid, SqlStr(dr[0].ToString()), SqlStr(dr[0].ToString()), SqlStr(dr[1].ToString()), Common.Mtd.MachineID);
                lt.Add(sb.ToString()); sb.Clear();

                // The dbHp here serves only this immediate part lookup; a missing part is queued
                // as class '2' with unit 'kg'.
                if (!(int.Parse(dbHp.ExecuteScalar("select COUNT(id) from t_BAS_Parts where PartNo='" + SqlStr(dr[0].ToString()) + "'").ToString()) > 0))
                {
                    sb.AppendFormat("INSERT INTO t_BAS_Parts(PartNo,PartName,PartClass,Units) VALUES('{0}','{1}','2','kg')", SqlStr(dr[0].ToString()), SqlStr(dr[1].ToString()));
                    lt.Add(sb.ToString()); sb.Clear();
                }
            }
            catch { throw; }
        }

        /// <summary>
        /// 导入配方时，验证配方明细设置
        /// </summary>
        /// <returns></returns>
        public int ImportFormulaMaterialCheck(System.Data.DataRowView dr2)
        {
            try
            {
                int n = 0;
                dbHelper.DB dbHp = new dbHelper.DB();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // With scale type 0, the material must sit in a bucket whose last two characters,
                // read as an integer, are at most MachineNum(), e.g. a bucket ending in 07 passes
                // when MachineNum() is 8; failure gives -3. Otherwise the material only has to
                // exist in t_BAS_Parts, and failure gives -6.
                if (Common.Mtd.OnLineManualScaleType == 0)
                {
                    sb.AppendLine("select COUNT(id) from t_BAS_Buckets where CAST(RIGHT(BucketNo,2) AS int)<=" + Common.Mtd.MachineNum() + " and PartNo='" + SqlStr(dr2["MaterialCode"].ToString()) + "'");
                    if (!(int.Parse(dbHp.ExecuteScalar(sb.ToString()).ToString()) > 0))
                    {
                        n = -3;
                    }
                }
                else
                {
                    sb.AppendLine("select COUNT(id) from t_BAS_Parts where PartNo='" + SqlStr(dr2["MaterialCode"].ToString()) + "'");
                    if (!(int.Parse(dbHp.ExecuteScalar(sb.ToString()).ToString()) > 0))
                    {
                        n = -6;
                    }
                }
                // 0 means the row passed.
                return n;
            }
            catch { throw; }
        }

        /// <summary>
        /// 批量导入配方体系明细
        /// </summary>
        /// <param name="lt"></param>
        /// <param name="sguid"></param>
        /// <param name="dr2"></param>
        public void ImportAddFormulaEntry(System.Collections.Generic.List<string> lt, string sguid, System.Data.DataRowView dr2)
        {
            try
            {
                dbHelper.DB dbHp = new dbHelper.DB();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Parsed once and reused for both the entry insert and the running header total.
                string materialWeight = SqlNum(dr2[3]);

                sb.Clear();
                sb.Append("INSERT INTO t_MFG_FormulaEntry(MFormulaGUID,FormulaType,MaterialNo,MaterialWeight,CreateTime) VALUES(");
                // Columns 2 and 0 serve as material number and formula code, and FormulaType is
                // fixed at 'formula_D'.
                sb.AppendFormat("'{0}','formula_D','{1}',{2},getdate())", sguid, SqlStr(dr2[2].ToString()), materialWeight);
                lt.Add(sb.ToString());
                sb.Clear();

                sb.AppendLine(" select count(1) from t_BAS_Buckets ");
                sb.AppendLine(string.Format(" where PartNo='{0}'", SqlStr(dr2[2].ToString())));
                // A material with no bucket row counts as manual.
                bool IsManual = System.Convert.ToInt32(dbHp.ExecuteScalar(sb.ToString())) == 0;
                sb.Clear();

                // A manual material under a manual-scale type above 0 gets fixed parameters:
                // speeds 0, tolerance 0.001, drop difference and inching 0. Otherwise the
                // parameters are copied from the material's bucket and that bucket's channel
                // parameters.
                if (Common.Mtd.OnLineManualScaleType > 0 & IsManual)
                {
                    sb.Append("insert into t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                    // FormulaVersion is written as an empty string, and MachineID fills both
                    // MachineID and MachineCode.
                    sb.AppendFormat(" values ('{0}','{1}',{2},{2},'{3}',0,0,0.001,0,0)", SqlStr(dr2[0].ToString()), "", Common.Mtd.MachineID, SqlStr(dr2[2].ToString()));
                    lt.Add(sb.ToString());
                    sb.Clear();
                }
                else
                {
                    sb.Append("insert into t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                    // The select inserts one parameter row per bucket holding the material. The
                    // t_BAS_MachineParameter columns come out NULL when no channel matches.
                    sb.AppendFormat("select '{0}','',{1},{1},PartNo,Speed2,Speed3,Tolerance,DropDiff,Inching from t_BAS_Buckets t1", SqlStr(dr2[0].ToString()), Common.Mtd.MachineID);
                    sb.AppendLine(string.Format(" left join t_BAS_MachineParameter t2 on t1.BucketNo=t2.ChannelNo where PartNo='{0}'", SqlStr(dr2[2].ToString())));
                    lt.Add(sb.ToString());
                    sb.Clear();
                }

                // Each entry adds its weight to the header total, starting from 0 when the total
                // is NULL, e.g. weights 1.2 and 0.8 leave 2.0. The formula name is also rewritten
                // from the row's column 1.
                sb.AppendFormat("update t_MFG_Formula set MaterialTotalWeight=ISNULL(MaterialTotalWeight,0)+{0},FormulaName='{1}' where [GUID]='{2}'", materialWeight, SqlStr(dr2[1].ToString()), sguid);
                lt.Add(sb.ToString());
                sb.Clear();
            }
            catch { throw; }
        }

        /// <summary>
        /// 获取正常料罐和物料
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetTankAndMaterials()
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // In integrated mode parts are read from the LineInventory database by three-part
                // name; otherwise they come from the current database.
                string strTag = Common.Mtd.IntegratedDbMode ? "LineInventory.dbo." : string.Empty;

                sb.AppendLine(" select BucketNo,t1.PartNo,t1.PartNo+'-'+t2.PartName PartName from t_BAS_Buckets t1 ");
                sb.AppendLine(string.Format(" left join {0}t_BAS_Parts t2 on t1.PartNo=t2.PartNo",strTag));
                // Keeps buckets whose number ends in a value at most MachineNum(), that hold a
                // part, and that are outside group MT.
                sb.AppendFormat(" where CAST(RIGHT(BucketNo,2) AS INT)<={0} and t1.PartNo<>'' and t1.PartNo is not null and BucketGroup!='MT'",Common.Mtd.MachineNum());
                // With manual-scale type 2 or higher and MSBucket set, MT buckets are appended,
                // limited by MSBucketNum instead of MachineNum().
                if (Common.Mtd.OnLineManualScaleType >= 2 && Common.Mtd.MSBucket)
                {
                    sb.AppendLine(" union all");
                    sb.AppendLine(" select BucketNo,t1.PartNo,t1.PartNo+'-'+t2.PartName PartName from t_BAS_Buckets t1 ");
                    sb.AppendLine(string.Format(" left join {0}t_BAS_Parts t2 on t1.PartNo=t2.PartNo", strTag));
                    sb.AppendFormat(" where CAST(RIGHT(BucketNo,2) AS INT)<={0} and t1.PartNo<>'' and t1.PartNo is not null and BucketGroup='MT'", Common.Mtd.MSBucketNum);
                }
                return new dbHelper.DB().ExecuteDataTable(sb.ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// 获取全部物料（即使未设置到料罐中）
        /// </summary>
        /// <returns></returns>
        public System.Data.DataTable GetManualMaterials()
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // BucketNo is fixed at 0 for every row, since these parts have no bucket.
                sb.AppendLine(" select 0 BucketNo, t1.[PartNo],t1.[PartNo]+'-'+t1.[PartName] PartName  ");
                // Tables are qualified with a fixed database name, whereas GetTankAndMaterials
                // switches its prefix with IntegratedDbMode.
                sb.AppendLine(" from [AWS_V5].[dbo].[t_BAS_Parts] t1 ");
                sb.AppendLine(" left join [AWS_V5].[dbo].[t_BAS_Buckets] t2 on t1.PartNo=t2.PartNo ");
                // The left join combined with t2.BucketNo is null keeps only class-5 parts
                // assigned to no bucket.
                sb.AppendLine(" where t1.[PartClass]=5 and t1.[PartNo] is not null and t1.[PartNo]<>'' and t2.BucketNo is null");

                return new dbHelper.DB().ExecuteDataTable(sb.ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// 配方体系是否已存在物料
        /// </summary>
        /// <param name="fepm"></param>
        /// <returns></returns>
        public bool IsExistFormulaEntry(Model.FormulaEntryParamModel fepm)
        {
            try
            {
                // Only entries with ValidFlag=1 count, so a material whose entry is flagged
                // invalid is reported as not present.
                return (int.Parse(new dbHelper.DB().ExecuteScalar("select count(id) q from t_MFG_FormulaEntry where MFormulaGUID='" + SqlStr(fepm.MFormulaGUID) + "' and MaterialNo='" + SqlStr(fepm.MaterialNo) + "' and ValidFlag=1").ToString()) > 0);
            }
            catch { throw; }
        }

        /// <summary>
        /// 判断配方物料是否已超容
        /// </summary>
        /// <param name="fepm"></param>
        /// <returns></returns>
        public bool IsOverFormulaEntryCount(Model.FormulaEntryParamModel fepm)
        {
            try
            {
                // True once the valid entry count reaches MachineNum(), e.g. with MachineNum() 8,
                // a formula holding 8 entries already returns true.
                return (int.Parse(new dbHelper.DB().ExecuteScalar("select count(id) q from t_MFG_FormulaEntry where MFormulaGUID='" + SqlStr(fepm.MFormulaGUID) + "' and ValidFlag=1").ToString()) >= Common.Mtd.MachineNum());
            }
            catch { throw; }
        }

        /// <summary>
        /// 添加配方体系
        /// </summary>
        /// <param name="fepm"></param>
        public void AddFormulaEntry(Model.FormulaEntryParamModel fepm, bool IsManualMaterial = false)
        {
            try
            {
                System.Collections.Generic.List<string> lt = new System.Collections.Generic.List<string>();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // Entry, header total and parameter row are queued together and applied by one
                // ExecuteSqlTran call.
                sb.AppendLine(string.Format("insert into t_MFG_FormulaEntry(MFormulaGUID,FormulaType,MaterialNo,MaterialWeight,CreateTime) values('{0}','formula_D','{1}',{2},getdate())", SqlStr(fepm.MFormulaGUID), SqlStr(fepm.MaterialNo), fepm.MaterialWeight));
                lt.Add(sb.ToString());
                sb.Clear();

                // Adds the entry weight to the header total, treating a NULL total as 0.
                sb.AppendFormat("update t_MFG_Formula set MaterialTotalWeight=ISNULL(MaterialTotalWeight,0)+{0} where [GUID]='{1}'", fepm.MaterialWeight, SqlStr(fepm.MFormulaGUID));
                lt.Add(sb.ToString());
                sb.Clear();

                // The fixed manual parameters (tolerance 0.005, all other values 0) apply only
                // when a manual-scale type is set, MSBucket is off and the caller flags the
                // material as manual. Otherwise the parameters are copied from the material's
                // buckets.
                if (Common.Mtd.OnLineManualScaleType > 0 && !Common.Mtd.MSBucket&& IsManualMaterial)
                {
                    sb.Append("insert into t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                    sb.AppendFormat(" values ('{0}','{1}',{2},{2},'{3}',0,0,0.005,0,0)", SqlStr(fepm.FormulaCode), SqlStr(fepm.FormulaVersion), Common.Mtd.MachineID, SqlStr(fepm.MaterialNo));
                    lt.Add(sb.ToString());
                    sb.Clear();
                }
                else
                {
                    sb.Append("insert into t_MFG_FormulaParameter(FormulaCode,FormulaVersion,MachineID,MachineCode,MaterialNo,Speed2,Speed3,Tolerance,DropDiff,Inching) ");
                    sb.AppendFormat("select '{0}','{1}',{2},{2},PartNo,Speed2,Speed3,Tolerance,DropDiff,Inching from t_BAS_Buckets t1", SqlStr(fepm.FormulaCode), SqlStr(fepm.FormulaVersion), Common.Mtd.MachineID);
                    // One parameter row is inserted per bucket holding the material, with channel
                    // parameters joined by BucketNo.
                    sb.AppendLine(string.Format(" left join t_BAS_MachineParameter t2 on t1.BucketNo=t2.ChannelNo where PartNo='{0}'", SqlStr(fepm.MaterialNo)));
                    lt.Add(sb.ToString());
                    sb.Clear();
                }

                new dbHelper.DB().ExecuteSqlTran(lt);
            }
            catch { throw; }
        }

        /// <summary>
        /// 删除配方体系
        /// </summary>
        /// <param name="fepm"></param>
        public void DelFormulaEntry(Model.FormulaEntryParamModel fepm)
        {
            try
            {
                System.Collections.Generic.List<string> lt = new System.Collections.Generic.List<string>();
                System.Text.StringBuilder sb = new System.Text.StringBuilder();

                // Entry and parameter rows are removed by their own ids, which come from
                // GetFormulaEntryParam's EntryID and ParamID.
                sb.AppendFormat("DELETE FROM t_MFG_FormulaEntry WHERE id={0}", fepm.EntryID);
                lt.Add(sb.ToString());
                sb.Clear();

                sb.AppendFormat("DELETE FROM t_MFG_FormulaParameter WHERE id={0}", fepm.ParamID);
                lt.Add(sb.ToString());
                sb.Clear();

                // Subtracts the removed weight from the header total, so fepm.MaterialWeight must
                // equal what was added for this entry for the total to stay consistent.
                sb.AppendFormat("update t_MFG_Formula set MaterialTotalWeight=ISNULL(MaterialTotalWeight,0)-{0} where [GUID]='{1}'", fepm.MaterialWeight, SqlStr(fepm.MFormulaGUID));
                lt.Add(sb.ToString());
                sb.Clear();

                new dbHelper.DB().ExecuteSqlTran(lt);
            }
            catch { throw; }
        }

        /// <summary>
        /// 保存配方体系的参数
        /// </summary>
        /// <param name="fe"></param>
        public void SaveFormulaParameterForManualMode(Model.FormulaEntryParamModel fe)
        {
        try{
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // The argument order differs from the column order: Inching is the third argument and
            // Tolerance the fifth, matching placeholders {2} and {4}. The statement runs on its
            // own, not through ExecuteSqlTran.
            sb.AppendFormat("update t_MFG_FormulaParameter set Speed2={0},Speed3={1},Inching={2},DropDiff={3},Tolerance={4},UpdateTime=getdate() where id={5}"
                                        , fe.Speed2, fe.Speed3, fe.Inching, fe.DropDiff, fe.Tolerance, fe.ParamID);
            
            new dbHelper.DB().ExecuteNonQuery(sb.ToString());
             }catch{throw;}
        }

        /// <summary>
        /// 获取配方组号表数据
        /// </summary>
        /// <param name="HasNull">是否含空值</param>
        /// <returns></returns>
        public System.Data.DataTable GetFormulaGroup(bool HasNull = false)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // The optional blank row (id 0, empty texts) is unioned ahead of the table rows;
                // the integrated-mode filter added below applies only to the second SELECT.
                if (HasNull) sb.Append(" SELECT 0 id,'' GroupNo,''CreateTime, ''UpdateTime  union all ");
                // Style 20 renders times as yyyy-mm-dd hh:mi:ss text, matching the text columns of
                // the blank row in the union.
                sb.AppendLine(" SELECT [id],[GroupNo],Convert(nvarchar(30),[CreateTime],20) [CreateTime],Convert(nvarchar(30),UpdateTime,20) UpdateTime  ");
                sb.AppendLine(" FROM [t_SYS_FormulaGroup]");
                // In integrated mode, groups are scoped to the current Corp code and machine.
                if (Common.Mtd.IntegratedDbMode)
                    sb.AppendLine(string.Format(" where Corp='{0}' and MachineID={1}", Common.Mtd.BU_Code, Common.Mtd.MachineID));
                return new dbHelper.DB().ExecuteDataTable(sb.ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// 能否删除配方组号
        /// </summary>
        /// <param name="GroupNo"></param>
        /// <returns></returns>
        public bool CanDeleteFormulaGroup(string GroupNo)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine(" select COUNT(FormulaGroupNo) from t_MFG_Formula");
                sb.AppendLine(" where FormulaGroupNo='" + SqlStr(GroupNo) + "'");

                if (Common.Mtd.IntegratedDbMode)
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Common.Mtd.BU_Code, Common.Mtd.MachineID));
                // Returns true when at least one formula still references the group number.
                return (int.Parse(new dbHelper.DB().ExecuteScalar(sb.ToString()).ToString()) > 0);
            }
            catch { throw; }
        }

        /// <summary>
        /// 删除配方组号
        /// </summary>
        /// <param name="GroupNo"></param>
        public void DeleteFormulaGroup(string GroupNo)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Deletes by group number; the appended filter starts with a space, so it extends
                // the same WHERE clause.
                sb.AppendFormat(" delete from t_SYS_FormulaGroup where [GroupNo]= '{0}'", SqlStr(GroupNo));
                if (Common.Mtd.IntegratedDbMode)
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Common.Mtd.BU_Code, Common.Mtd.MachineID));
                new dbHelper.DB().ExecuteNonQuery(sb.ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// 判断是否添加已存在的配方组号
        /// </summary>
        /// <param name="GroupNo"></param>
        /// <returns></returns>
        public bool isFormulaGroupExisting(string GroupNo)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine(" select COUNT(id) from t_SYS_FormulaGroup ");
                // Group numbers are compared exactly after quote doubling, so the check sees only
                // that number, within the current Corp and machine in integrated mode.
                sb.AppendLine(string.Format(" where GroupNo='{0}'", SqlStr(GroupNo)));
                if (Common.Mtd.IntegratedDbMode)
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Common.Mtd.BU_Code, Common.Mtd.MachineID));
                return (int.Parse(new dbHelper.DB().ExecuteScalar(sb.ToString()).ToString()) > 0);
            }
            catch { throw; }
        }

        /// <summary>
        /// 添加配方组号
        /// </summary>
        /// <param name="GroupNo"></param>
        public void AddFormulaGroup(string GroupNo)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                // Outside integrated mode only the group number is stored. In integrated mode Corp
                // and MachineID are stored too, and the scoped queries above filter on them.
                if (!Common.Mtd.IntegratedDbMode)
                    sb.AppendFormat("insert into t_SYS_FormulaGroup ([GroupNo]) values ('{0}') ", SqlStr(GroupNo));
                else
                    sb.AppendFormat("insert into t_SYS_FormulaGroup ([GroupNo],[Corp],[MachineID]) values ('{0}','{1}',{2}) ", SqlStr(GroupNo), Common.Mtd.BU_Code, Common.Mtd.MachineID);
                new dbHelper.DB().ExecuteNonQuery(sb.ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// 更新配方组号
        /// </summary>
        /// <param name="fm"></param>
        public void UpdataFormulaGroup(Model.FormulaModel fm)
        {
            try
            {
                System.Text.StringBuilder sb = new System.Text.StringBuilder();
                sb.AppendLine(" update t_MFG_Formula ");
                sb.AppendLine(string.Format(" set FormulaGroupNo='{0}'", SqlStr(fm.FormulaGroupNo)));
                // Matches by code only, so every version of the formula moves to the new group.
                sb.AppendLine(string.Format(" where FormulaCode='{0}'", SqlStr(fm.FormulaCode)));
                if (Common.Mtd.IntegratedDbMode)
                    sb.AppendLine(string.Format(" and Corp='{0}' and MachineID={1}", Common.Mtd.BU_Code, Common.Mtd.MachineID));
                new dbHelper.DB().ExecuteNonQuery(sb.ToString());
            }
            catch { throw; }
        }

        /// <summary>
        /// 获取料罐码
        /// </summary>
        /// <param name="partNo"></param>
        /// <returns></returns>
        public string GetBucketNo(string partNo)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.AppendLine(string.Format("select BucketNo from t_BAS_Buckets where PartNo = '{0}'", SqlStr(partNo)));
            object o = new dbHelper.DB().ExecuteScalar(sb.ToString());
            // A null result (no matching bucket) becomes an empty string, and DBNull also turns
            // into empty text through ToString.
            return o == null ? string.Empty : o.ToString();
        }

    }
}
