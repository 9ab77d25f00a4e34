/*
 * On entry, this state stops any running download through the download library, clears the shared
 * in-progress flag in the download process service and then shows the error dialog saying the
 * device software is newer than the tool software.
 */
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Dalvirix.Download.ZTH.Tool.Service.DownloadProcess;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
    class ShowDeviceVersionNewerState : State
    {
        readonly DialogServiceIfc m_dialogService;
        readonly DownloadLibraryServiceIfc m_downloadLibraryService;
        readonly DownloadProcessServiceIfc m_downloadProcessService;

        public ShowDeviceVersionNewerState(DialogServiceIfc dialogService, DownloadLibraryServiceIfc downloadLibraryService, DownloadProcessServiceIfc downloadProcessService) : base("ShowDeviceVersionNewerState")
        {
            m_dialogService = dialogService;
            m_downloadLibraryService = downloadLibraryService;
            m_downloadProcessService = downloadProcessService;
        }

        protected internal override void OnEnterState(State predecessor)
        {
            base.OnEnterState(predecessor);

            m_downloadLibraryService.AbortDownload();
            // Cleared after the abort so code that reads this flag no longer treats a download as
            // running while the error dialog is open.
            m_downloadProcessService.IsDownloadInProgress = false;
            m_dialogService.ShowDialog(DialogId.ShowDeviceVersionNewer);
        }
    }
}
