/*
 * Checks scanned material barcodes and part numbers against buckets and books barcodes into bucket
 * stock, all through one dbHelper.DB that the constructor creates. The check methods return a
 * bucket or machine number on success and the codes 91 to 94 on failure, rather than throwing.
 * Both AddBarcodeToBucket overloads first count the stock rows for the barcode. They then build
 * either an insert or a top-up and hand the statement list to ExecuteSqlTran in one call. The
 * systemConfig dictionary supplies the keys BarcodeCheckingType, MaterialNeedExpirationDate,
 * MESExist and MachineID.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using ControllerModel;

namespace ControllerDAL
{
    public class MaterialBarcode
    {
        dbHelper.DB dbo;
     
        public MaterialBarcode()
        {
            dbo = new dbHelper.DB();
        }
        public MaterialBarcode(string connectionString)
        {
            dbo = new dbHelper.DB(connectionString);
        }

        /// <summary>
        /// 条码有效性检查
        /// </summary>
        /// <param name="BarcodeNO"></param>
        /// <returns></returns>
        public int IsValidBarcode(string BarcodeNO, Dictionary<string, string> systemConfig)
        {
            int result = 0;

            try
            {
                StringBuilder sbSql = new StringBuilder();
                // RIGHT(BucketNo,2) keeps the last two characters, so a bucket 'NO.07' yields 7.
                // When the material has no bucket, the LEFT JOIN leaves BucketNo null and ISNULL
                // turns it into 0.
                sbSql.AppendLine(@" select t1.BeUsed,t1.ExpirationDate,ISNULL(CAST(RIGHT(t2.BucketNo,2) AS int),0) BucketNo ");
                sbSql.AppendLine(@" from t_BAS_MaterialBarcode t1");
                sbSql.AppendLine(@" left join t_BAS_Buckets t2 on t1.MaterialNo=t2.PartNo");
                sbSql.AppendFormat(@" where t1.Barcode='{0}'", SqlText.Escape(BarcodeNO));
                var dt = dbo.ExecuteDataTable(sbSql.ToString());
                // The checks run in order and the first hit wins: 91 if the barcode is not found,
                // 92 if the material has no bucket, 93 if the barcode is already used, 94 if it
                // has expired, and otherwise the bucket number. Only the first row is examined
                // when the material sits in several buckets.
                if (dt.Rows.Count <= 0)
                {
                    result = 91;
                }
                else if (int.Parse(dt.Rows[0]["BucketNo"].ToString()) == 0)
                {
                    result = 92;
                }
                else if (dt.Rows[0]["BeUsed"].ToString().ToUpper() == "TRUE")
                {
                    result = 93;
                }
                else if (DateTime.Parse(dt.Rows[0]["ExpirationDate"].ToString()) < DateTime.Now)
                {
                    result = 94;
                }
                else
                {
                    result = int.Parse(dt.Rows[0]["BucketNo"].ToString());
                }

                // Config can turn a failure back into success. With BarcodeCheckingType '2' a used
                // barcode (93) returns its bucket number, and with MaterialNeedExpirationDate 'N'
                // an expired one (94) does too. BarcodeCheckingType is read on every call.
                // MaterialNeedExpirationDate is read whenever the first override does not apply,
                // so a missing key throws KeyNotFoundException.
                if (systemConfig["BarcodeCheckingType"] == "2" && result == 93) //0重复使用1不检查2warning
                {
                    result = int.Parse(dt.Rows[0]["BucketNo"].ToString());
                }
                else if (systemConfig["MaterialNeedExpirationDate"].ToString() == "N" && result == 94)
                {
                    result = int.Parse(dt.Rows[0]["BucketNo"].ToString());
                }
            }
            catch
            {
                throw;
            }

            return result;
        }



        /// <summary>
        /// 条码是否已经使用
        /// </summary>
        /// <param name="GUID"></param>
        /// <returns></returns>
        public int IsValidRepeBarcode(string GUID)
        {
            try
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine(@" select count(Barcode)");
                sbSql.AppendLine(@" from t_BAS_MaterialBarcode");
                sbSql.AppendFormat(@" where Barcode='{0}'", SqlText.Escape(GUID));
                // COUNT always returns exactly one row, so the result is the number of matching
                // barcode rows, and 0 means an unknown barcode. SQL Server types COUNT as int,
                // which the unboxing cast below relies on.
                object obj = dbo.ExecuteScalar(sbSql.ToString());
                return (int)obj;
            }
            catch
            {
                throw;
            }
        }

        //补料
        public int ReBucketNo(string MaterialNo)
        {
            // This is the same bucket lookup as IsValidBarcode, keyed directly by part number and
            // without the used or expiry checks. It returns 91 when the part has no bucket row, 92
            // when the bucket's last two characters give 0 or BucketNo is null, and otherwise that
            // number.
            int result = 0;

            try
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine(@" select ISNULL(CAST(RIGHT(BucketNo,2) AS int),0) BucketNo ");
                sbSql.AppendLine(@" from [t_BAS_Buckets]");
                sbSql.AppendFormat(@" where PartNo='{0}'", SqlText.Escape(MaterialNo));
                var dt = dbo.ExecuteDataTable(sbSql.ToString());
                if (dt.Rows.Count <= 0)
                {
                    result = 91;
                }
                else if (int.Parse(dt.Rows[0]["BucketNo"].ToString()) == 0)
                {
                    result = 92;
                }
                else
                {
                    result = int.Parse(dt.Rows[0]["BucketNo"].ToString());
                }

            }
            catch
            {
                throw;
            }

            return result;
        }

        /// <summary>
        /// 只有料号的验证并返回机台号
        /// </summary>
        /// <param name="Barcode"></param>
        /// <returns></returns>
        public int IsValidBarcodeOnlyPartNo(string Barcode)
        {
            // Starts at 91, so an unknown part number returns the same code as a missing barcode.
            int result = 91;

            try
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine(" select MachineCode from t_BAS_Buckets");
                sbSql.AppendLine(string.Format(@" where PartNo='{0}'", SqlText.Escape(Barcode)));
                var dt = dbo.ExecuteDataTable(sbSql.ToString());
                if (dt.Rows.Count > 0)
                {
                    // The first matching row's MachineCode is returned as an int. A null or
                    // non-numeric code makes int.Parse throw.
                    result = int.Parse(dt.Rows[0][0].ToString());
                }
            }
            catch
            {
                throw;
            }

            return result;

        }

        /// <summary>
        /// 添加条码到料桶库存中
        /// </summary>
        /// <param name="mbm">条码数据模型</param>
        /// <param name="systemConfig">系统配置</param>
        public void AddBarcodeToBucket(MaterialBarcodeModel mbm, Dictionary<string, string> systemConfig)
        {

            try
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine(string.Format("select COUNT(Barcode) from t_BAS_BucketStock where Barcode='{0}'", SqlText.Escape(mbm.Barcode)));
                // The count decides the path: 0 creates a stock row for the barcode, and anything
                // else adds another unit weight to the existing row.
                int _count = int.Parse(dbo.ExecuteScalar(sbSql.ToString()).ToString());
                List<string> sbsqllist = new List<string>();

                sbSql.Clear();
                if (_count == 0)
                {
                    // With MESExist 'Y', the barcode record is read from, and marked used in, the
                    // t_BAS_MaterialBarcode table reached by the four-part name
                    // Tanks.LineInventory.dbo. The bucket and unit weight come from the local
                    // t_BAS_Buckets and t_BAS_Parts.
                    if (systemConfig["MESExist"] == "Y")
                    {
                        sbSql.Append("insert into t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty,Barcode) select MaterialNo,t2.BucketNo,t3.UnitBarcodeWeight,t3.UnitBarcodeWeight,");
                        // MachineID is written unquoted, so it is compared as a number. Because of
                        // the LEFT JOINs, a barcode with no bucket on this machine still inserts a
                        // row, with null BucketNo and weights.
                        sbSql.AppendFormat("t1.Barcode from Tanks.LineInventory.dbo.t_BAS_MaterialBarcode t1 left join t_BAS_Buckets t2 on t1.MaterialNo=t2.PartNo and t2.MachineID={0} ",systemConfig["MachineID"]);
                        sbSql.AppendFormat(" left join t_BAS_Parts t3 on t2.PartNo=t3.PartNo where t1.Barcode='{0}'", SqlText.Escape(mbm.Barcode));
                        sbsqllist.Add(sbSql.ToString());
                        sbSql.Clear();
                        // SQL Server needs XACT_ABORT ON for data changes through a linked server
                        // inside a transaction. With it, any run-time error aborts the whole
                        // transaction.
                        sbSql.AppendLine("SET XACT_ABORT ON");//错误回滚
                        sbSql.AppendFormat("update Tanks.LineInventory.dbo.t_BAS_MaterialBarcode set BeUsed=1 where Barcode='{0}'", SqlText.Escape(mbm.Barcode));
                        sbsqllist.Add(sbSql.ToString());
                        sbSql.Clear();
                    }
                    else
                    {
                        // Without MES, the IF EXISTS tests whether t_BAS_BucketStock has an op1
                        // column. If it does, the insert also stores mbm.op1; otherwise it uses
                        // the shorter column list. Both inserts take only barcodes with BeUsed=0,
                        // so a used barcode inserts nothing while the update below still sets
                        // BeUsed=1.
                        sbSql.AppendLine("IF EXISTS (select * from syscolumns where id=object_id('t_BAS_BucketStock') and name='op1')");
                        sbSql.AppendLine("insert into t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty,Barcode,op1) select MaterialNo,t2.BucketNo,UnitBarcodeWeight,UnitBarcodeWeight,Barcode,");
                        sbSql.AppendLine(string.Format(@"'{0}' from t_BAS_MaterialBarcode t1 left join t_BAS_Buckets t2 on t1.MaterialNo=t2.PartNo and t2.MachineID={1} where Barcode='{2}' and BeUsed=0", SqlText.Escape(mbm.op1), systemConfig["MachineID"], SqlText.Escape(mbm.Barcode)));
                        sbSql.AppendLine(" ELSE ");
                        sbSql.AppendLine("insert into t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty,Barcode) select MaterialNo,t2.BucketNo,UnitBarcodeWeight,UnitBarcodeWeight,Barcode ");
                        sbSql.AppendFormat(" from t_BAS_MaterialBarcode t1 left join t_BAS_Buckets t2 on t1.MaterialNo=t2.PartNo and t2.MachineID={0} where Barcode='{1}' and BeUsed=0", systemConfig["MachineID"], SqlText.Escape(mbm.Barcode));
                        sbsqllist.Add(sbSql.ToString());
                        sbSql.Clear();
                        sbSql.AppendFormat("update t_BAS_MaterialBarcode set BeUsed=1 where Barcode='{0}'", SqlText.Escape(mbm.Barcode));
                        sbsqllist.Add(sbSql.ToString());
                        sbSql.Clear();
                    }
                }
                else
                {
                    if (systemConfig["MESExist"] == "Y")
                    {
                        // A barcode already in stock gets another UnitBarcodeWeight added to Qty
                        // and SignedQty, with null treated as 0, and Validflag set back to 1. With
                        // MES the weight comes from t_BAS_Parts matched by material; otherwise it
                        // comes from the barcode's own row. For example, Qty 2.5 plus a unit
                        // weight of 0.5 gives 3.
                        sbSql.AppendFormat("update t_BAS_BucketStock set Qty=ISNULL(Qty,0)+t1.UnitBarcodeWeight,SignedQty=ISNULL(SignedQty,0)+t1.UnitBarcodeWeight,Validflag=1 from t_BAS_Parts t1 where t_BAS_BucketStock.MaterialNo=t1.PartNo and t_BAS_BucketStock.Barcode='{0}'", SqlText.Escape(mbm.Barcode));
                        sbsqllist.Add(sbSql.ToString());
                        sbSql.Clear();
                    }
                    else
                    {
                        sbSql.AppendFormat("update t_BAS_BucketStock set Qty=ISNULL(Qty,0)+t1.UnitBarcodeWeight,SignedQty=ISNULL(SignedQty,0)+t1.UnitBarcodeWeight,Validflag=1 from t_BAS_MaterialBarcode t1 where t_BAS_BucketStock.Barcode=t1.Barcode and t1.Barcode='{0}'", SqlText.Escape(mbm.Barcode));
                        sbsqllist.Add(sbSql.ToString());
                        sbSql.Clear();
                    }
                }
                // The list holds two statements for a new stock row and one for a top-up.
                dbo.ExecuteSqlTran(sbsqllist);
            }
            catch
            {
                throw;
            }
        }


        /// <summary>
        /// 添加条码到料桶库存中
        /// </summary>
        /// <param name="mbm">条码数据模型</param>
        public void AddBarcodeToBucket(MaterialBarcodeModel mbm)
        {
            // Declared outside the try so that the catch can report whatever statements were
            // built.
            List<string> sbsqllist = new List<string>();
            try
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine(string.Format("select COUNT(Barcode) from t_BAS_BucketStock where Barcode='{0}'", SqlText.Escape(mbm.Barcode)));
                int _count = int.Parse(dbo.ExecuteScalar(sbSql.ToString()).ToString());
                sbSql.Clear();

                // The barcode itself is always recorded, already marked BeUsed=1 and stamped with
                // the server's getdate(), and this insert goes into the list before the stock
                // change. BarcodeNum and UnitBarcodeWeight are written unquoted through
                // string.Format with the current culture.
                sbSql.AppendLine(" INSERT INTO [dbo].[t_BAS_MaterialBarcode] ");
                sbSql.AppendLine("            ([Barcode] ");
                sbSql.AppendLine("            ,[MaterialNo] ");
                sbSql.AppendLine("            ,[MaterialName] ");
                sbSql.AppendLine("            ,[MaterialType] ");
                sbSql.AppendLine("            ,[ProducedBatch] ");
                sbSql.AppendLine("            ,[BarcodeNum] ");
                sbSql.AppendLine("            ,[ProducedTime] ");
                sbSql.AppendLine("            ,[UnitBarcodeWeight] ");
                sbSql.AppendLine("            ,[BeUsed] ");
                sbSql.AppendLine("            ,[CreateTime]) ");
                sbSql.AppendLine("      VALUES ");
                sbSql.AppendLine("            ('" + SqlText.Escape(mbm.Barcode) + "' ");
                sbSql.AppendLine("            ,'" + SqlText.Escape(mbm.MaterialNo) + "' ");
                sbSql.AppendLine("            ,'" + SqlText.Escape(mbm.MaterialName) + "' ");
                sbSql.AppendLine("            ,'" + SqlText.Escape(mbm.MaterialType) + "' ");
                sbSql.AppendLine("            ,'" + SqlText.Escape(mbm.ProducedBatch) + "' ");
                sbSql.AppendLine(string.Format("            ,{0} ", mbm.BarcodeNum));
                sbSql.AppendLine("            ,'" + SqlText.Escape(mbm.ProducedTime) + "' ");
                sbSql.AppendLine(string.Format("            ,{0} ", mbm.UnitBarcodeWeight));
                sbSql.AppendLine("            ,1 ");
                sbSql.AppendLine("            ,getdate()) ");

                sbsqllist.Add(sbSql.ToString());

                if (_count == 0)//无记录插入
                {
                    sbSql.Clear();
                    sbSql.AppendLine("insert into t_BAS_BucketStock(MaterialNo,BucketNo,Qty,SignedQty,Barcode)");
                    sbSql.AppendLine("      VALUES ");
                    sbSql.AppendLine("            ('" + SqlText.Escape(mbm.MaterialNo) + "' ");
                    // Unlike the other overload, the bucket number comes from mbm.BucketNo as
                    // given, not from a join on the machine's buckets.
                    sbSql.AppendLine("            ,'" + SqlText.Escape(mbm.BucketNo) + "' ");
                    sbSql.AppendLine(string.Format("            ,{0} ", mbm.UnitBarcodeWeight));
                    sbSql.AppendLine(string.Format("            ,{0} ", mbm.UnitBarcodeWeight));
                    sbSql.AppendLine("            ,'" + SqlText.Escape(mbm.Barcode) + "') ");
                    sbsqllist.Add(sbSql.ToString());
                }
                else//有记录更新
                {
                    sbSql.Clear();
                    sbSql.AppendLine("update t_BAS_BucketStock set");
                    // The model's UnitBarcodeWeight is added to the existing quantities, for
                    // example 1.0 plus 0.25 gives 1.25, and Validflag=1 reactivates the row.
                    sbSql.AppendLine(string.Format("            Qty=ISNULL(Qty,0)+{0} ",mbm.UnitBarcodeWeight));
                    sbSql.AppendLine(string.Format("            ,SignedQty=ISNULL(SignedQty,0)+{0}  ",mbm.UnitBarcodeWeight));
                    sbSql.AppendLine(",Validflag=1 from t_BAS_MaterialBarcode  where  t_BAS_BucketStock.Barcode='"+SqlText.Escape(mbm.Barcode)+"'");
                    sbsqllist.Add(sbSql.ToString());
                }
                
                dbo.ExecuteSqlTran(sbsqllist);
            }
            catch
            {

                // Any failure, the count query included, is replaced by an exception whose message
                // is the built statements joined with '_'. The message is empty if nothing was
                // built yet, and the original exception is not attached.
                Exception ex = new Exception(string.Join("_", sbsqllist));
                throw ex;
            }
        }
    }
}
