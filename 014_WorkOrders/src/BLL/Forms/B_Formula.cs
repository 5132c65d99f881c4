/*
 * Read-only formula queries for forms. Each method builds a new D_Formula, forwards its argument
 * unchanged and returns the DataTable it produces. The catch blocks rethrow with the original
 * stack, so every data-layer exception reaches the caller as is, and nothing is logged here.
 */
using System.Data;
using FrmTemp;
using WorkOrders.DAL.Forms;
using WorkOrders.DAL;                                                 

namespace WorkOrders.BLL.Forms
{
    public class B_Formula
    {
        /// <summary>
        /// 检索配方数据
        /// </summary>
        /// <param name="formulaGroupNo">配方编号  为空时为 全部数据</param>
        /// <returns>配方 组</returns>
        public DataTable GetFormula(string formulaGroupNo = "")
        {
            try
            {
                D_Formula dal = new D_Formula();
                // The empty-string default is passed through as is; D_Formula decides whether it
                // means all formulas.
                return dal.GetFormula(formulaGroupNo);
            }
            catch
            {
                throw;
            }
        }
        /// <summary>
        /// 检索配方数据
        /// </summary>
        /// <param name="formulaGroupNo">配方编号  为空时为 全部数据</param>
        /// <returns>配方 组</returns>
        public DataTable GetFormula2(string formulaGroupNo = "")
        {
            try
            {
                D_Formula dal = new D_Formula();
                return dal.GetFormula2(formulaGroupNo);
            }
            catch
            {
                throw;
            }
        }
        
        /// <summary>
        /// 获取配方组
        /// </summary>
        /// <param name="HasNull">是否有空</param>
        /// <returns>配方组</returns>
        public DataTable GetFormulaGroup(bool HasNull = false)
        {
            try
            {
                D_Formula dal = new D_Formula();
                // HasNull is only forwarded; D_Formula decides whether an empty row is added.
                return dal.GetFormulaGroup(HasNull);
            }
            catch
            {
                throw;
            }
        }       
    }
}
