/*
 * Transition condition that holds while the dialog service reports the dialog as confirmed; the
 * value is read from the service on each check and not cached.
 */
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
    internal class DialogConfirmedCondition : ConditionAbs
    {
        public override bool IsConditionValid
        {
            get
            {
                return m_dialogService.IsDialogConfirmed;
            }
        }

        public DialogConfirmedCondition(DialogServiceIfc dialogService)
        {
            m_dialogService = dialogService;
        }

        private readonly DialogServiceIfc m_dialogService;
    }
}
