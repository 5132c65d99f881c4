/*
 * Carries one recipe line for a tank: work order key, batch counts, target weight with tolerance,
 * drop, speeds, inching, tare, material data and channel text. It also carries flags for automatic
 * measuring, which starts true, for error and for completion. Only ActualValue and
 * ManualWeightEnum notify bound views. Every other member is a plain auto-property, so changes to
 * those are not pushed to the interface. Both notifying setters store the value and raise
 * PropertyChanged on every assignment, even an unchanged one.
 */
using ControllerLib.Business.Model.CommonEnum;

namespace ControllerLib.Business.Model
{
    /// <summary>
    /// 配方
    /// </summary>
    public class FormulaModel : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// PropertyChanged
        /// </summary>
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnProperty 的方法名
        /// </summary>
        /// <param name="propertyName"></param>
        private void OnPropertyChanged(string propertyName)
        {
            // Without a subscriber the value is still stored.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// 瓶号
        /// </summary>
        public int TankNo { get; set; }

        /// <summary>
        /// 工单Key
        /// </summary>
        public string WorkOrdrNo { get; set; }

        /// <summary>
        /// 终止批量
        /// </summary>
        public int FinishBatch { get; set; }

        /// <summary>
        /// 计划批量
        /// </summary>
        public int Batch { get; set; }

        /// <summary>
        /// 当前批量
        /// </summary>
        public int CurrentBatch { get; set; }

        /// <summary>
        /// 设定值
        /// </summary>
        public double SetValue { get; set; }

        /// <summary>
        /// 公差
        /// </summary>
        public double Tolerance { get; set; }

        /// <summary>
        /// 落差
        /// </summary>
        public double Drop { get; set; }

        /// <summary>
        /// 第二速
        /// </summary>
        public double Speed2 { get; set; }

        /// <summary>
        /// 第三速
        /// </summary>
        public double Speed3 { get; set; }

        /// <summary>
        /// 寸动
        /// </summary>
        public double Inching { get; set; }

        /// <summary>
        ///表肩参数 (采用地址回写的方式 识别表肩元粉回写的真实参数)
        /// </summary>
        public double TareWeight { get; set; }

        /// <summary>
        /// 物料号
        /// </summary>
        public string MaterialNo { get; set; }

        /// <summary>
        /// 实际重量配方采用
        /// </summary>
        public double _ActualValue = 0;

        /// <summary>
        /// 提供属性获取方法
        /// </summary>
        public double ActualValue
        {
            get
            {
                // _ActualValue is a public field, so writing it directly skips the setter below
                // and raises no notification.
                return this._ActualValue;
            }
            set
            {
                // There is no equality check, so assigning the same weight again still notifies.
                this._ActualValue = value;
                OnPropertyChanged("ActualValue");
            }
        }

        /// <summary>
        /// 物料名
        /// </summary>
        public string MaterialName { get; set; }

        /// <summary>
        /// 获取配方开始判断时 设备级方位在设备实例中 不再此处判断
        /// </summary>
        public bool IsAutoMeasuring { get; set; } = true;

        /// <summary>
        /// 文库后台识别是否有异常 如瓶号不存在 重复进入瓶号 扫瓶表肩误差
        /// </summary>
        public int IsError { get; set; }

        /// <summary>
        /// 可以打印时 true
        /// </summary>
        public bool IsComplete { get; set; }

        /// <summary>
        /// 不从配方获取人工 是否称
        /// </summary>
        private ManualWeightEnum _ManualWeightEnum = ManualWeightEnum.defualt;


        /// <summary>
        /// 不从配方获取人工 是否称
        /// </summary>
        public ManualWeightEnum ManualWeightEnum
        {
            get
            {
                // Starts as ManualWeightEnum.defualt, so a recipe that never had a manual weighing
                // choice set reports that member.
                return this._ManualWeightEnum;
            }
            set
            {
                this._ManualWeightEnum = value;
                // Raised on every assignment, with no comparison to the previous value.
                OnPropertyChanged("ManualWeightEnum");
            }
        }

        /// <summary>
        /// 入仓参数 含仓号以及切割比例
        /// </summary>
        public string ChannelNo { get; set; }
    }


}
