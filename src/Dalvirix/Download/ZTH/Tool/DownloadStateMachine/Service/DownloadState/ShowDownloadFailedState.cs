/*
 * A state entered when a download fails: on entry it cancels the running library download, clears
 * the shared in-progress flag, and only then shows the failure dialog.
 */
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Dalvirix.Download.ZTH.Tool.Service.DownloadProcess;
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
  class ShowDownloadFailedState : State
  {
    private readonly DialogServiceIfc m_dialogService;
    private readonly DownloadLibraryServiceIfc m_downloadLibraryService;
    private readonly DownloadProcessServiceIfc m_downloadProcessService;

    public ShowDownloadFailedState(DialogServiceIfc dialogService, DownloadLibraryServiceIfc downloadLibraryService, DownloadProcessServiceIfc downloadProcess) : base("ShowDownloadFailedState")
    {
      m_dialogService = dialogService;
      m_downloadLibraryService = downloadLibraryService;
      m_downloadProcessService = downloadProcess;
    }

    protected internal override void OnEnterState(State predecessor)
    {
      base.OnEnterState(predecessor);
      // The download is aborted before the flag is cleared to say no download is in progress, and
      // both happen before the dialog appears.
      m_downloadLibraryService.AbortDownload();
      m_downloadProcessService.IsDownloadInProgress = false;
      m_dialogService.ShowDialog(DialogId.ShowDownloadFailed);
    }
  }
}
