/*
 * Transition condition that holds once the driver installer is no longer busy and reports success.
 */
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
    internal class InstallSuccessfulCondition : ConditionAbs
    {
        public override bool IsConditionValid
        {
            get
            {
                // While an installation is in progress, the result is false whatever
                // IsInstallationSuccessful says.
                return !m_zthDriverInstaller.IsInstallationInProgress && m_zthDriverInstaller.IsInstallationSuccessful;
            }
        }

        public InstallSuccessfulCondition(ZthDriverInstallerServiceIfc zthDriverInstaller)
        {
            m_zthDriverInstaller = zthDriverInstaller;
        }

        private readonly ZthDriverInstallerServiceIfc m_zthDriverInstaller;
    }
}
