/*
 * Condition that holds while the download library reports LibraryState.DownloadError; the state is
 * read on each check, so the result follows the library without caching.
 */
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Welvirel.Base.Util;
namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
	internal class DownloadErrorCondition : ConditionAbs
	{
		private readonly DownloadLibraryServiceIfc m_downloadLibrary;

		public override bool IsConditionValid => m_downloadLibrary.LibraryState == LibraryState.DownloadError;

		public DownloadErrorCondition(DownloadLibraryServiceIfc downloadLib)
		{
			m_downloadLibrary = downloadLib;
		}
	}
}
