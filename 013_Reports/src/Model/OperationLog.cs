/*
 * Records one user operation for the log: the form and type of operation, who did it, the object
 * and field it touched, the old and new values, and when it happened. Every property only reads
 * and writes its private field, with no checks.
 */
using System;

namespace Reports.Model
{
    /// <summary>
    /// 操作日志类
    /// </summary>
    public class OperationLog
    {
        /// <summary>
        /// Some backing fields have different names from their properties: _OperatingPicture backs
        /// OperatingForm and _OperationType backs OperatingType.
        /// </summary>
        private string _OperatingPicture;
        private string _OperationType;
        private string _Operator;
        private string _OperatingObject;
        private string _Field;
        private string _OldValve;
        private string _NewValue;
        /// <summary>
        /// DateTime is a value type, so OperatingTime reads DateTime.MinValue until it is set,
        /// while the string fields read null.
        /// </summary>
        private DateTime _OperatingTime;

        /// <summary>
        /// 操作界面
        /// </summary>
        public string OperatingForm
        {
            get { return _OperatingPicture; }
            set { _OperatingPicture = value; }
        }

        /// <summary>
        /// 操作类型
        /// </summary>
        public string OperatingType
        {
            get { return _OperationType; }
            set { _OperationType = value; }
        }

        /// <summary>
        /// 操作用户
        /// </summary>
        public string Operator
        {
            get { return _Operator; }
            set { _Operator = value; }
        }

        /// <summary>
        /// 操作对象
        /// </summary>
        public string OperatingObject
        {
            get { return _OperatingObject; }
            set { _OperatingObject = value; }
        }

        /// <summary>
        /// 修改字段
        /// </summary>
        public string Field
        {
            get { return _Field; }
            set { _Field = value; }
        }

        /// <summary>
        /// 修改前值
        /// </summary>
        public string OldValve
        {
            // OldValve is the property name that callers and any mapping must use.
            get { return _OldValve; }
            set { _OldValve = value; }
        }

        /// <summary>
        /// 修改后值
        /// </summary>
        public string NewValue
        {
            get { return _NewValue; }
            set { _NewValue = value; }
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime OperatingTime
        {
            get { return _OperatingTime; }
            set { _OperatingTime = value; }
        }
    }
}
