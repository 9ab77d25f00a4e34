using Welvirel.Base.Util;
namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
	internal class CheckFirmwareVersionState : State
	{
		public CheckFirmwareVersionState()
			: base("CheckFirmwareVersionState")
		{
		}
	}
}
