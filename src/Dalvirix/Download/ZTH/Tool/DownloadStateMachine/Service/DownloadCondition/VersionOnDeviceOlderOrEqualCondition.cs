namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
    #region usings

    using Welvirel.Base.Util;

    using Dalvirix.Download.ZTH.Tool.Service.AppFirmware;
    using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;

    #endregion

    internal class VersionOnDeviceOlderOrEqualCondition : ConditionAbs
    {
        #region Member Variables

        private readonly DownloadLibraryServiceIfc m_downloadLib;
        private readonly AppFirmwareServiceIfc m_appFirmware;

        #endregion

        #region Constructor

        public VersionOnDeviceOlderOrEqualCondition(DownloadLibraryServiceIfc downloadLib, AppFirmwareServiceIfc appFirmware)
        {
            m_downloadLib = downloadLib;
            m_appFirmware = appFirmware;
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// The twin of VersionOnDeviceNewerCondition: a valid device version that is not newer than
        /// the bundled update version.
        /// </summary>
        public override bool IsConditionValid
        {
            get
            {
                var currentFirmwareVersion = m_downloadLib.ApplicationFirmwareInfo;

                return m_downloadLib.IsValidApplicationVersion(currentFirmwareVersion) &&
                       currentFirmwareVersion <= m_appFirmware.UpdateVersion;
            }
        }

        #endregion
    }
}
