/*
 * Valid when the firmware version the download library last read from the device is accepted by
 * the library and is newer than the firmware version this tool installs.
 */
namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
    #region usings

    using Welvirel.Base.Util;

    using Dalvirix.Download.ZTH.Tool.Properties;
    using Dalvirix.Download.ZTH.Tool.Service.AppFirmware;
    using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;

    #endregion

    internal class VersionOnDeviceNewerCondition : ConditionAbs
    {
        #region Member Variables

        private readonly DownloadLibraryServiceIfc m_downloadLib;
        private readonly AppFirmwareServiceIfc m_appFirmware;

        #endregion

        #region Constructor

        public VersionOnDeviceNewerCondition(DownloadLibraryServiceIfc downloadLib, AppFirmwareServiceIfc appFirmware)
        {
            m_downloadLib = downloadLib;
            m_appFirmware = appFirmware;
        }

        #endregion

        #region Public Methods and Operators

        public override bool IsConditionValid
        {
            get
            {
                // Read once so the check and the comparison use the same value;
                // ComPortChangedCommand may have set it to null.
                var currentFirmwareVersion = m_downloadLib.ApplicationFirmwareInfo;

                // && short-circuits, so > runs only on an accepted version; an equal version does
                // not count as newer.
                return m_downloadLib.IsValidApplicationVersion(currentFirmwareVersion) && 
                       currentFirmwareVersion > m_appFirmware.UpdateVersion;
            }
        }

        #endregion
    }
}
