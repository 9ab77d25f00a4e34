/*
 * Reports whether a driver update applies: true only when a driver is installed and its version is
 * below the installer's version, recomputed from both services on every read rather than stored.
 */
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
  class NewerDriverAvailableCondition : ConditionAbs
  {
    private readonly ZthDriverServiceIfc m_zthDriver;
    private readonly ZthDriverInstallerServiceIfc m_zthDriverInstaller;

    public NewerDriverAvailableCondition(ZthDriverServiceIfc zthDriver, ZthDriverInstallerServiceIfc zthDriverInstaller)
    {
      m_zthDriver = zthDriver;
      m_zthDriverInstaller = zthDriverInstaller;
    }

    public override bool IsConditionValid => m_zthDriver.IsDriverInstalled && (m_zthDriver.InstalledDriverVersion<m_zthDriverInstaller.InstallableDriverVersion);
  }
}
