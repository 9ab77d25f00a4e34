using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
    class ShowDriverInstallationFailedState : State
    {
        readonly DialogServiceIfc m_dialogService;

        public ShowDriverInstallationFailedState(DialogServiceIfc dialogService) : base("ShowDriverInstallationFailedState")
        {
            m_dialogService = dialogService;
        }

        protected internal override void OnEnterState(State predecessor)
        {
            base.OnEnterState(predecessor);
            m_dialogService.ShowDialog(DialogId.ShowDriverInstallationFailed);
        }
    }
}
