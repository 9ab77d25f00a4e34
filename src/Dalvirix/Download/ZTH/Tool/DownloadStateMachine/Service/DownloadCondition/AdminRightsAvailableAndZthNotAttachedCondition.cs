/*
 * Condition that is valid only when the process has admin privilege, the ZTH driver is installed
 * and no ZTH device is attached; it reads the injected services afresh on every check instead of
 * caching.
 */
using Dalvirix.Download.ZTH.Tool.Service.OS;
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Welvirel.Base.Util;
namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
	internal class AdminRightsAvailableAndZthNotAttachedCondition : ConditionAbs
	{
		private readonly ZthDriverServiceIfc m_zthDriver;

		private readonly UacServiceIfc m_uacService;

		public override bool IsConditionValid => m_uacService.HasProcessAdminPriviledge && m_zthDriver.IsDriverInstalled && !m_zthDriver.IsZthAttached;

		public AdminRightsAvailableAndZthNotAttachedCondition(ZthDriverServiceIfc zthDriver, UacServiceIfc uacService)
		{
			m_zthDriver = zthDriver;
			m_uacService = uacService;
		}
	}
}
