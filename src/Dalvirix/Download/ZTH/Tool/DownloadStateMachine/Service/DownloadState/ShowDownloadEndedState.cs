/*
 * On entry, aborts the download, rereads the firmware version from the device and compares it with
 * the version the tool meant to program, then shows either a success dialog or a
 * verification-failure dialog that lists both versions.
 */
using System;
using Dalvirix.Download.ZTH.Tool.Service.AppFirmware;
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Dalvirix.Download.ZTH.Tool.Service.DownloadProcess;
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
    class ShowDownloadEndedState : State
    {
        readonly DialogServiceIfc m_dialogService;
        readonly AppFirmwareServiceIfc m_appFirmwareService;
        readonly DownloadLibraryServiceIfc m_downloadLibraryService;

        public ShowDownloadEndedState(DialogServiceIfc dialogService, AppFirmwareServiceIfc appFirmwareService, DownloadLibraryServiceIfc downloadLibraryService) : base("ShowDownloadEndedState")
        {
            m_dialogService = dialogService;
            m_appFirmwareService = appFirmwareService;
            m_downloadLibraryService = downloadLibraryService;
        }

        protected internal override void OnEnterState(State predecessor)
        {
            base.OnEnterState(predecessor);

            m_downloadLibraryService.AbortDownload();

            Version updateVersion = m_appFirmwareService.UpdateVersion;
            // The read has to happen before ApplicationFirmwareInfo is fetched, so the comparison
            // and the failure dialog both see the result of this read.
            m_downloadLibraryService.ReadApplicationFirmwareInfo();

            Version loadedVersion = m_downloadLibraryService.ApplicationFirmwareInfo;
            // A null update version always counts as a mismatch. Version's == compares values, so
            // two separate 1.2.0 instances match, while 1.2 and 1.2.0 do not, because their Build
            // parts are -1 and 0.
            if ((updateVersion != null) && (updateVersion == loadedVersion))
            {
                m_dialogService.ShowDialog(DialogId.ShowDownloadEndedWithExpectedApplicationProgrammed);
            }
            else
            {
                m_dialogService.ShowDialog(DialogId.ShowDownloadEndedWithUnexpectedApplicationProgrammed);
            }
        }
    }
}
