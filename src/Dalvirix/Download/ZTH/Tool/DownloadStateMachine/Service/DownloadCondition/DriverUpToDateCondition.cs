using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
  class DriverUpToDateCondition : ConditionAbs
  {
    private readonly ZthDriverServiceIfc m_zthDriver;
    private readonly ZthDriverInstallerServiceIfc m_zthDriverInstaller;

    public DriverUpToDateCondition(ZthDriverServiceIfc zthDriver, ZthDriverInstallerServiceIfc zthDriverInstaller)
    {
      m_zthDriver = zthDriver;
      m_zthDriverInstaller = zthDriverInstaller;
    }

    /// <summary>
    /// The twin of NewerDriverAvailableCondition: a driver is installed and not older than the
    /// installable one.
    /// </summary>
    public override bool IsConditionValid => m_zthDriver.IsDriverInstalled && (m_zthDriver.InstalledDriverVersion>=m_zthDriverInstaller.InstallableDriverVersion);
  }
}
