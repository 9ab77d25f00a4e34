namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
    #region usings

    using Welvirel.Base.Util;

    using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;

    #endregion

    internal class VersionInvalidCondition : ConditionAbs
    {
        private readonly DownloadLibraryServiceIfc m_downloadLib;

        public VersionInvalidCondition(DownloadLibraryServiceIfc downloadLib)
        {
            m_downloadLib = downloadLib;
        }

        /// <summary>
        /// Holds while the version read from the device is the library's invalid marker, as on an
        /// erased device.
        /// </summary>
        public override bool IsConditionValid
        {
            get
            {
                return !m_downloadLib.IsValidApplicationVersion(m_downloadLib.ApplicationFirmwareInfo);
            }
        }
    }
}
