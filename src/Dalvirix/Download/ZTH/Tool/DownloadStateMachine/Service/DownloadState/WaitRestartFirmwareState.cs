/*
 * A state that waits for the firmware to restart; on entry it starts the timeout of the assigned
 * TimeoutCondition, if there is one.
 */
using Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
    class WaitRestartFirmwareState : State
    {

        /// <summary>
        /// Assigned after construction; while it is null, entering the state starts no timeout.
        /// </summary>
        public TimeoutCondition TimeoutCondition
        {
            get;
            set;
        }

        public WaitRestartFirmwareState() : base("WaitRestartFirmwareState")
        { }

        protected internal override void OnEnterState(State predecessor)
        {
            base.OnEnterState(predecessor);
            if (TimeoutCondition != null)
            {
                TimeoutCondition.StartTimeout();
            }
        }
    }
}
