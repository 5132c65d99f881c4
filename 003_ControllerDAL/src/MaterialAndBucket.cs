/*
 * Reads and updates bucket, channel and machine-parameter tables through a dbHelper.DB that the
 * constructor creates. GetMaterialBuckets lists buckets with their part numbers and names.
 * GetBucketsQty totals valid signed stock per machine channel. UpdateMachineParameter writes speed
 * and inching settings for one channel. Each method builds its SQL as text and passes any failure
 * on to the caller.
 */
using System;
using System.Linq;
using System.Text;
using ControllerModel;

namespace ControllerDAL
{
    public class MaterialAndBucket
    {
        dbHelper.DB dbo;
        public MaterialAndBucket()
        {
            dbo = new dbHelper.DB();
        }
        public MaterialAndBucket(string connectionString)
        {
            dbo = new dbHelper.DB(connectionString);
        }

        /// <summary>
        /// 获取料桶料号清单
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet GetMaterialBuckets()
        {
            try
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine(@" SELECT ");
                sbSql.AppendLine(@" 	 l.[Corp] ");
                sbSql.AppendLine(@" 	,l.[MachineID] ");
                sbSql.AppendLine(@" 	,l.[MachineCode] ");
                sbSql.AppendLine(@" 	,l.[BucketGroup] ");
                sbSql.AppendLine(@" 	,l.[BucketNo] ");
                sbSql.AppendLine(@" 	,l.[PartNo] ");
                sbSql.AppendLine(@" 	,p.[PartName] ");
                sbSql.AppendLine(@" FROM [dbo].[t_BAS_Buckets] l ");
                // The LEFT JOIN keeps buckets whose part number has no t_BAS_Parts entry. Their
                // PartName comes back null.
                sbSql.AppendLine(@" LEFT JOIN t_BAS_Parts p ON l.PartNo = p.PartNo");
                return dbo.Query(sbSql.ToString());
            }
            catch (Exception ex)
            {

                throw ex;
            }
        }

        /// <summary>
        /// 获取料桶料桶量
        /// </summary>
        /// <returns></returns>
        public System.Data.DataSet GetBucketsQty()
        {
            try
            {
                StringBuilder sbSql = new StringBuilder();
                // The inner query sums SignedQty of rows with Validflag=1 per bucket and
                // multiplies the sum by 1000. The outer LEFT JOIN starts from the channels, so a
                // channel with no valid stock reports 0. For example, valid rows of 1.5 and 0.5
                // for a bucket give 2000.
                sbSql.AppendLine(@" SELECT l.ChannelNo as [BucketNo],SUM(ISNULL(r.[SignedQty],0)) as Qty ");
                sbSql.AppendLine(@" FROM [dbo].[t_BAS_MachineChannels] l ");
                sbSql.AppendLine(@" left join  ");
                sbSql.AppendLine(@" (select [BucketNo],SUM(ISNULL([SignedQty],0))*1000 as [SignedQty]   ");
                sbSql.AppendLine(@" from [dbo].[t_BAS_BucketStock] where Validflag=1 group by [BucketNo]) r  ");
                sbSql.AppendLine(@" on l.ChannelNo=r.[BucketNo] ");
                sbSql.AppendLine(@" group by l.ChannelNo ");
                return dbo.Query(sbSql.ToString());
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        /// <summary>
        /// 更新料缸设置参数
        /// </summary>
        /// <returns></returns>
        public int UpdateMachineParameter(MachineParameterModel machineParameterModel)
        {
            try
            {
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendLine(@" UPDATE [dbo].[t_BAS_MachineParameter] ");
                sbSql.AppendLine(string.Format(@" set Speed2= {0} ,Speed3={1}, Inching={2}" , machineParameterModel.Speed2, machineParameterModel.Speed3, machineParameterModel.Inching));
                // TankNo is padded to two digits, so tank 3 targets ChannelNo 'NO.03'. Speed2,
                // Speed3 and Inching above are written unquoted, as numbers.
                sbSql.AppendLine(string.Format(@" where ChannelNo='NO.{0:00}'", machineParameterModel.TankNo));
                var result = dbo.ExecuteNonQuery(sbSql.ToString());
                return result;
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

    }
}
