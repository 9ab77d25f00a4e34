/*
 * Named state with no behaviour of its own beyond its base name.
 */
using Welvirel.Base.Util;
namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
	internal class CheckDriverVersionState : State
	{
		public CheckDriverVersionState()
			: base("CheckDriverVersionState")
		{
		}
	}
}
