/*
 * Condition that holds when the driver installer reports no installation in progress and no
 * successful installation; both flags are read afresh on each check.
 */
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Welvirel.Base.Util;
namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
	internal class InstallFailedCondition : ConditionAbs
	{
		private readonly ZthDriverInstallerServiceIfc m_zthDriverInstaller;

		public override bool IsConditionValid => !m_zthDriverInstaller.IsInstallationInProgress && !m_zthDriverInstaller.IsInstallationSuccessful;

		public InstallFailedCondition(ZthDriverInstallerServiceIfc zthDriverInstaller)
		{
			m_zthDriverInstaller = zthDriverInstaller;
		}
	}
}
