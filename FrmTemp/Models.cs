namespace FrmTemp
{
    /// <summary>
    /// 窗体控件与词库编码对照 (MultiLanguageXML\MultiLanguageFormWordMapping.xml 的一行)
    /// </summary>
    public class WordLangMappingModel
    {
        public string FormName { get; set; }
        public string ControlName { get; set; }
        public string WordCode { get; set; }
    }

    /// <summary>
    /// 操作日志信息 (与 ControllerModel.OperationLogModel 同一结构)
    /// </summary>
    public class OperationLogModel : ControllerModel.OperationLogModel
    {
    }
}
