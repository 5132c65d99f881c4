/*
 * Exposes two read-only flags, ScaleUpConfirm and ScaleDownConfirm, which return
 * InputState.RiseConfirm and InputState.DeclineConfirm when read; the constructor stores a
 * SystemState and an OutputState.
 */
using ControllerLib.Business.Model;
using System.ComponentModel;

namespace ControllerLib.Business.Component
{
    public class StateGroupJudge
    {
        SystemState systemState;
        OutputState OutputState;
        public StateGroupJudge(SystemState systemState, OutputState OutputState)
        {
            this.systemState = systemState;
            this.OutputState = OutputState;
        }
        /// <summary>
        /// 是否满足升速条件F020
        /// </summary>
        public bool ScaleUpConfirm
        {
            get
            {
                // Nothing is cached; every get reads the current InputState flag.
                bool Return = InputState.RiseConfirm;//上升
                return Return;
            }
        }
        /// <summary>
        /// 是否满足减速条件
        /// </summary>
        public bool ScaleDownConfirm
        {
            get
            {
                bool Return = InputState.DeclineConfirm;//下降
                return Return;
            }
        }
    }
}
