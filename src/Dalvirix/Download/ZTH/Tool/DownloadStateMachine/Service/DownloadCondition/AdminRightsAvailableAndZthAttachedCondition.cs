/*
 * Transition condition that requires administrator rights and, once the ZTH driver is installed,
 * an attached ZTH; both services are read again on every check.
 */
using Dalvirix.Download.ZTH.Tool.Service.OS;
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
    internal class AdminRightsAvailableAndZthAttachedCondition : ConditionAbs
    {
        public override bool IsConditionValid
        {
            get 
            {
                // Outcomes: no admin rights gives false; admin with no driver installed gives
                // true; admin with the driver installed gives whatever IsZthAttached reports.
                if (m_uacService.HasProcessAdminPriviledge)
                {
                    if (m_zthDriver.IsDriverInstalled)
                    {
                        return m_zthDriver.IsZthAttached;
                    }
                    else
                    {
                        return true;
                    }
                }
                else
                {
                    return false;
                }
            }
        }

        public AdminRightsAvailableAndZthAttachedCondition(ZthDriverServiceIfc zthDriver, UacServiceIfc uacService)
        {
            m_zthDriver = zthDriver;
            m_uacService = uacService;
        }

        private readonly ZthDriverServiceIfc m_zthDriver;
        private readonly UacServiceIfc m_uacService;
    }
}
