/*
 * Forwards interface-log queries, filtered by an InterfaceLogModel, to the D_InterfaceLog held by
 * this instance and returns its DataTable; exceptions propagate unchanged.
 */
using System.Data;
using WorkOrders.Model;
using WorkOrders.DAL.Forms;                                                                          


namespace WorkOrders.BLL.Forms
{
	public class B_InterfaceLog
	{
        /// <summary>
        /// Created together with this object and reused by every call on it.
        /// </summary>
        private D_InterfaceLog dm = new D_InterfaceLog();

        /// <summary>
        /// 获取接口日志数据
        /// </summary>
        /// <returns>接口日志</returns>
        public DataTable GetInterfaceLog(InterfaceLogModel interfaceLogModel)
        {
            try
            {
                return dm.GetInterfaceLog(interfaceLogModel);
            }
            catch
            {
                throw;
            }
        }
	}
}
