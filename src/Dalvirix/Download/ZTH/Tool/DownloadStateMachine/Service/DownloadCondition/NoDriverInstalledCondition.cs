using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
  class NoDriverInstalledCondition : ConditionAbs
  {
    private readonly ZthDriverServiceIfc m_zthDriver;

    public NoDriverInstalledCondition(ZthDriverServiceIfc zthDriver)
    {
      m_zthDriver = zthDriver;
    }

    public override bool IsConditionValid => !m_zthDriver.IsDriverInstalled;
  }
}
