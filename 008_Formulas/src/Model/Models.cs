namespace Formulas.Model
{
    /// <summary>
    /// 配方 (t_MFG_Formula): 与工单模块同一模型
    /// </summary>
    public class FormulaModel : WorkOrders.Model.FormulaModel
    {
    }

    /// <summary>
    /// 配方明细及参数 (t_MFG_FormulaEntry / t_MFG_FormulaParameter): 与工单模块同一模型
    /// </summary>
    public class FormulaEntryParamModel : WorkOrders.Model.FormulaEntryParamModel
    {
    }
}
