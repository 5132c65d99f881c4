/*
 * Wraps an mbtServer. The constructor creates it, hooks its refresh-work-order event and starts
 * its socket server, and the wrapper then re-raises that event as CustomFunCodeRefreshWOEvent.
 * Dispose follows the standard pattern: it releases the server at most once and ignores any
 * exception raised during release.
 */
using ModbusTCP.DTC;
using System;

namespace ControllerLib.Business.Join
{
    public class ModbusTcpInf : IDisposable
    {
        private IOModel iom;

        // ModbusTCP.DTC中定义好的ModbusTCP服务端
        private mbtServer ms;

        public event CustomFunCodeRefreshWOArgs CustomFunCodeRefreshWOEvent;

        private bool _disposed = false;
        
        /// <summary>
        /// 类的构造函数.
        /// </summary>
        public ModbusTcpInf(int CommType, string DeviceServiceName)
        {
            try
            {
                ms = new mbtServer();
                ms.CustomFunCodeRefreshWOEvent += new mbtServer.ParamEventArgs3(CustomFunCodeRefreshWO);
                // The handler is attached before the server starts, so a request arriving straight
                // after start is still forwarded.
                ms.RunSocketServer();
            }
            catch { throw; }

        }

        /// <summary>
        /// 刷新工单.
        /// </summary>
        private void CustomFunCodeRefreshWO()
        {
            // With no subscriber attached, the signal is dropped rather than queued for handlers
            // added later.
            if (CustomFunCodeRefreshWOEvent != null)
                CustomFunCodeRefreshWOEvent();
        }

        public void Dispose()
        {
            //必须为true
            Dispose(true);
            //通知垃圾回收机制不再调用终结器（析构器）
            GC.SuppressFinalize(this);
        }

        ~ModbusTcpInf()
        {
            // The finalizer only sets the disposed flag and leaves the server untouched, because
            // managed objects may already have been finalized at that point.
            Dispose(false);
        }


        protected virtual void Dispose(bool disposing)
        {
            try
            {
                //如果已经被释放，就不在执行后面的操作
                if (this._disposed)
                {
                    return;
                }
                if (disposing)
                {
                    if (this.ms != null)
                    {
                        this.ms.Dispose();
                    }
                }
                //已经被释放过了，设置为true
                this._disposed = true;
            }
            catch { }
        }

        /// <summary>
        /// 重新声明EventhandleARG.
        /// </summary>
        public delegate void CustomFunCodeRefreshWOArgs();
    }
}
