/*
 * Exposes the user input service's start-download flag as a state machine condition, so a
 * transition guarded by it becomes valid once the user has requested a download.
 */
using Dalvirix.Download.ZTH.Tool.Service.DownloadProcess;
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
    class StartDownloadCondition : ConditionAbs
    {
        readonly UserInputServiceIfc m_userInputService;

        public override bool IsConditionValid
        {
            get { return m_userInputService.IsStartDownload; }
        }

        public StartDownloadCondition(UserInputServiceIfc userInputService)
        {
            m_userInputService = userInputService;
        }
    }
}
