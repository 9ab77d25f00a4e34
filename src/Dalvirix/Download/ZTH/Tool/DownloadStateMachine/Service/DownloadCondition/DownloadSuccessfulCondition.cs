/*
 * Transition condition that is true only when the download library's LibraryState equals
 * DownloadSuccess; every other library state, read fresh on each check, makes it false.
 */
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
    internal class DownloadSuccessfulCondition : ConditionAbs
    {
        public override bool IsConditionValid
        {
            get
            {
                return m_downloadLibrary.LibraryState == LibraryState.DownloadSuccess;
            }
        }

        public DownloadSuccessfulCondition(DownloadLibraryServiceIfc downloadLib)
        {
            m_downloadLibrary = downloadLib;
        }

        private readonly DownloadLibraryServiceIfc m_downloadLibrary;
    }
}
