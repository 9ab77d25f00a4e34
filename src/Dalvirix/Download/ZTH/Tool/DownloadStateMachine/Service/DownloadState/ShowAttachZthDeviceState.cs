/*
 * A download state machine state whose only action on entry, after the base entry handling, is to
 * open the non-modal dialog asking the user to connect a ZTH device.
 */
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Dalvirix.Download.ZTH.Tool.Service;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
    class ShowAttachZthDeviceState : State
    {
        readonly DialogServiceIfc m_dialogService;

        public ShowAttachZthDeviceState(DialogServiceIfc dialogService) : base("ShowAttachZthDeviceState")
        {
            m_dialogService = dialogService;
        }

        protected internal override void OnEnterState(State predecessor)
        {
            base.OnEnterState(predecessor);
            m_dialogService.ShowDialog(DialogId.ShowAttachZthDevice);
        }
    }
}
