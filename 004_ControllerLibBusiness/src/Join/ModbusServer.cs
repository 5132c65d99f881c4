/*
 * Static entry point that starts the Modbus TCP listener and forwards its refresh-work-order
 * signal to every subscriber of CustomFunCodeRefreshWOEvent. The signal passes from mbtServer
 * through ModbusTcpInf to this static event.
 */
using System;

namespace ControllerLib.Business.Join
{
    /// <summary>
    /// Modbus TCP 进程间通讯.
    /// </summary>
    public class ModbusServer
    {
        /// <summary>
        /// 声明一个ModbusTcpInf指针.
        /// </summary>
        private static ModbusTcpInf mti;
        public static event CustomFunCodeRefreshWOArgs CustomFunCodeRefreshWOEvent;

        /// <summary>
        ///启动Modbus TCP Server.
        /// </summary>
        public static void StartModbusTcpServer(int CommType)
        {
            try
            {
                // Constructing ModbusTcpInf starts the socket server, so the listener is already
                // running when this returns. The instance is kept in mti.
                mti = new ModbusTcpInf(CommType, "AWS01");
                mti.CustomFunCodeRefreshWOEvent += new ModbusTcpInf.CustomFunCodeRefreshWOArgs(CustomFunCodeRefreshWO);
            }
            catch (Exception ex)
            {
                throw (ex);
            }

        }

        /// <summary>
        /// 刷新工单.
        /// </summary>
        private static void CustomFunCodeRefreshWO()
        {
            if (CustomFunCodeRefreshWOEvent != null)
                CustomFunCodeRefreshWOEvent();
        }

        /// <summary>
        /// 重新声明EventhandleARG.
        /// </summary>
        public delegate void CustomFunCodeRefreshWOArgs();
    }
}
