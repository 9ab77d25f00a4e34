/*
 * Treats missing administrator rights as a met condition: it is valid whenever the UAC service
 * reports that the process lacks admin privilege.
 */
namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
    #region usings

    using Welvirel.Base.Util;

    using Dalvirix.Download.ZTH.Tool.Service.OS;

    #endregion

    internal class AdminRightsMissingCondition : ConditionAbs
    {
        private readonly UacServiceIfc m_uacService;

        public AdminRightsMissingCondition(UacServiceIfc uacService)
        {
            m_uacService = uacService;
        }

        public override bool IsConditionValid
        {
            get
            {
                // Queried on every read, never cached.
                return m_uacService.HasProcessAdminPriviledge == false;
            }
        }
    }
}
