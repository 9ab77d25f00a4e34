/*
 * A named state with no entry behaviour of its own.
 */
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
  class ShutdownState : State
  {
    public ShutdownState() : base("ShutdownState")
    {
    }
  }
}
