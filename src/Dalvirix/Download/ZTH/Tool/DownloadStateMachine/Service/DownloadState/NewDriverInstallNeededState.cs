using Welvirel.Base.Util;
namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
	internal class NewDriverInstallNeededState : State
	{
		public NewDriverInstallNeededState()
			: base("NewDriverInstallNeededState")
		{
		}
	}
}
