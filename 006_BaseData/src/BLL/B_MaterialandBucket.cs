/*
 * Business layer for materials, machines and their buckets: each method builds a fresh
 * D_MaterialAndBucket, forwards its arguments and hands back the DataTable or DataSet it returns.
 * No data-layer object is kept between calls, so nothing in this class carries state from one call
 * to the next. Errors are never handled here; every exception reaches the caller, which decides
 * how to report it.
 */
using System;

using BaseData.DAL;
using BaseData.Model;
using System.Data;
using System.Windows.Forms;

namespace BaseData.BLL
{
    public class B_MaterialAndBucket
    {
        /// <summary>
        /// 获取物料列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetMaterials()
        {
            try
            {
                return new D_MaterialAndBucket().GetMaterials();
            }
            catch
            {
                // A bare throw passes the exception on with its original stack trace intact, so
                // this catch block changes nothing about the error.
                throw;
            }
        }

        /// <summary>
        /// 检查物料代码是否已存在
        /// </summary>
        /// <param name="pm"></param>
        /// <returns></returns>
        public bool isPartNoExisting(PartsModel pm)
        {
            try
            {
                // The whole PartsModel is passed, not just the part number, so the data layer
                // chooses which fields to compare.
                return new D_MaterialAndBucket().isPartNoExisting(pm);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 添加物料
        /// </summary>
        /// <param name="pm"></param>
        /// <returns></returns>
        public void AddParts(PartsModel pm)
        {
            try
            {
                new D_MaterialAndBucket().AddParts(pm);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 保存物料
        /// </summary>
        /// <returns></returns>
        public void SaveParts(DataTable dt, DataGridView dgv)
        {
            try
            {
                // Both the table and the grid go to the data layer unchanged; what is written from
                // them is decided inside D_MaterialAndBucket.
                new D_MaterialAndBucket().SaveParts(dt, dgv);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// Only returns the data layer's answer for the given part number; nothing is removed here.
        /// </summary>
        public bool CanBeDelete(string PartNo)
        {
            try
            {
                return new D_MaterialAndBucket().CanBeDelete(PartNo);
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 获取机台列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetMachines()
        {
            try
            {
                return new D_MaterialAndBucket().GetMachines();
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取机台料斗
        /// </summary>
        /// <returns></returns>
        public DataTable GetBuckets(string MachineID)
        {
            try
            {
                // MachineID is passed as a string here, while GetMaterialBuckets takes an int
                // machine ID.
                return new D_MaterialAndBucket().GetBuckets(MachineID);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 获取附有物料代码列表
        /// </summary>
        /// <returns></returns>
        public DataTable GetPartNoList()
        {
            try
            {
                return new D_MaterialAndBucket().GetPartNoList();
            }
            catch
            {
                throw;
            }
        }

        /// <summary>
        /// 保存机台料斗信息
        /// </summary>
        /// <returns></returns>
        public void SaveBuckets(DataTable dt, DataGridView dgv)
        {
            try
            {
                new D_MaterialAndBucket().SaveBuckets(dt, dgv);
            }
            catch
            {
                throw;
            }
        }

        public DataSet GetBucketsQty()
        {
            try
            {
                return new D_MaterialAndBucket().GetBucketsQty();
            }
            catch (Exception ex)
            {

                // throw ex rethrows the same exception object, but its stack trace is reset to
                // start at this line, unlike the bare throw used in the methods above.
                throw ex;
            }
        }



        /// <summary>
        /// 获取机台的料斗信息
        /// </summary>
        /// <param name="machineID"></param>
        /// <returns></returns>
        public DataSet GetMaterialBuckets(int machineID)
        {
            try
            {
                // Returns a DataSet rather than a single table, so callers read the tables they
                // need from it.
                return new D_MaterialAndBucket().GetMaterialBuckets(machineID);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// 获取那些料斗的库存信息
        /// </summary>
        /// <returns></returns>
        public DataTable getBucketStocks()
        {
            try
            {
                return new D_MaterialAndBucket().getBucketStocks();
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// 更新料斗的库存
        /// </summary>
        /// <param name="dtBucket"></param>
        public void uptBucketStocks(DataTable dtBucket)
        {
            try
            {
                // The whole table is handed over in one call; which rows change is left to the
                // data layer.
                new D_MaterialAndBucket().uptBucketStocks(dtBucket);
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }
        /// <summary>
        /// 获取字类型参数
        /// </summary>
        /// <param name="WordClassCode"></param>
        /// <param name="TypeCode"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public DataTable GetWords(string WordClassCode, int TypeCode, string str = null)
        {
            try
            {
                // Forwards to GetWordsXml; str defaults to null when omitted and is passed on as
                // null.
                return new D_MaterialAndBucket().GetWordsXml(WordClassCode, TypeCode, str);
            }
            catch
            {
                throw;
            }

        }


    }
}
