/*
 * A download state that, on entry, runs the base entry handling and then shows the dialog telling
 * the user that administrator rights are required.
 */
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
  class ShowAdminRightsRequiredState : State
  {
    private readonly DialogServiceIfc m_dialogService;

    public ShowAdminRightsRequiredState(DialogServiceIfc dialogService) : base("ShowAdminRightsRequiredState")
    {
      m_dialogService = dialogService;
    }

    protected internal override void OnEnterState(State predecessor)
    {
      base.OnEnterState(predecessor);

      m_dialogService.ShowDialog(DialogId.ShowAdminRightsRequired);
    }
  }
}
