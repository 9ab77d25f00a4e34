using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Runtime.InteropServices;

using Dalvirix.Download.ZTH.Tool.Service.AppFirmware;
using Dalvirix.Download.ZTH.Tool.Service.OS;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.Service.DownloadLib
{
    /// <summary>
    /// Service wrapping the native download library used to flash the application firmware.
    /// </summary>
    public class DownloadLibraryService : DownloadLibraryServiceIfc
    {
        #region -- interface IDisposable --
        /// <summary>
        /// Implementation of the IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Target identifier passed along with the S-record file. The firmware image is always
        /// processed for this single target.
        /// </summary>
        private const int TARGET_ID = 1;

        
        /// <summary>
        /// These handles keep the native modules loaded. Dispose releases the download library
        /// before the two runtime modules.
        /// </summary>
        private SafeHandle m_nativeMsvcrFileHandle;
        private SafeHandle m_nativeMsvcpFileHandle;
        private SafeHandle m_nativeLibraryHandle;
        private AppFirmwareServiceIfc m_appFirmware;
        private Version m_applicationFirmwareInfo;
        private readonly Version m_invalidVersion;

        /// <summary>
        /// Default constructor of our class.
        /// </summary>
        public DownloadLibraryService()
        {
            // Marker compared against the version read from the device. Version equality checks
            // all four parts, so only a three-part 255.255.65535 (revision -1) counts as invalid.
            m_invalidVersion = new Version(255, 255, 65535);
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~DownloadLibraryService()
        {
            Dispose(false);
        }

        /// <summary>
        /// Load and initialize library from specified file
        /// </summary>
        /// <param name="msvcrFile">the msvcr file to load</param>
        /// <param name="msvcpFile">the msvcp file to load</param>
        /// <param name="downloadLibrary">the libary file to load</param>
        /// <param name="targetSettings">the target settings file to initialize the library</param>
        public void LoadAndInitializeLibrary(FileInfo msvcrFile, FileInfo msvcpFile, FileInfo downloadLibrary,
            FileInfo targetSettings)
        {
            // The two runtime modules are loaded first, so they are already in the process when
            // the download library's imports are resolved.
            m_nativeMsvcrFileHandle = WinNativeMethods.LoadLibrary(msvcrFile.FullName);
            m_nativeMsvcpFileHandle = WinNativeMethods.LoadLibrary(msvcpFile.FullName);
            m_nativeLibraryHandle = WinNativeMethods.LoadLibrary(downloadLibrary.FullName);

            // All three loads are attempted before this check. If one fails, the handles that did
            // load stay in their fields.
            if (m_nativeMsvcpFileHandle.IsInvalid || m_nativeMsvcrFileHandle.IsInvalid || m_nativeLibraryHandle.IsInvalid)
            {
                throw new ArgumentException("Unable to load download library from libraryFileName.");
            }

            // InitLib is called only once every module is loaded. A false return also ends in an
            // ArgumentException.
            if (!DownloadApiAccess.InitLib(targetSettings.FullName))
            {
                throw new ArgumentException("Unable to initialize download library.");
            }
        }

        /// <summary>
        /// Dispose unmanaged resources.
        /// </summary>
        /// <param name="disposing">flag indicating if managed resources shall be freed</param>
        protected virtual void Dispose(bool disposing)
        {
            // With disposing false, nothing is freed here; the SafeHandle fields have finalizers
            // of their own.
            if (disposing)
            {
                // Native cleanup runs while the library is still loaded, so it must come before
                // the handles are released.
                DownloadApiAccess.CleanUpLib();

                if (!m_nativeLibraryHandle.IsInvalid)
                {
                    m_nativeLibraryHandle.Dispose();
                }

                if (!m_nativeMsvcpFileHandle.IsInvalid)
                {
                    m_nativeMsvcpFileHandle.Dispose();
                }

                if (!m_nativeMsvcrFileHandle.IsInvalid)
                {
                    m_nativeMsvcrFileHandle.Dispose();
                }

                // Suppress unecessary call of destructor as this would duplicate the code above.
                GC.SuppressFinalize(this);
            }
        }

        private static void SetMPSettings(string comPort)
        {
            // Array.CopyTo below throws ArgumentException when the port name has more characters
            // than m_uartComPort holds. A shorter name leaves the remaining elements unchanged.
            DownloadApiNativeMethods.MpSettings mpSettings = new DownloadApiNativeMethods.MpSettings
            {
                m_communicationType = DownloadApiNativeMethods.MP_COMMUNICATION_TYPE.MP_COMMUNICATION_TYPE_POINTPOINT,
                m_mpAddress = DownloadApiNativeMethods.MP_ADDRESS.MPAddress_None,
                m_uartUsingZipBox = true
            };

            // copy the port name into the settings' character array
            comPort.ToCharArray().CopyTo(mpSettings.m_uartComPort, 0);

            DownloadApiAccess.SetMpSettings(mpSettings);
        }

        /// <summary>
        /// Version number of the application firmware
        /// in the scope of this library.
        /// </summary>
        public Version ApplicationFirmwareInfo
        {
            get
            {
                return m_applicationFirmwareInfo;
            }
            set
            {
                // Version's != compares by value, so reading the same version again raises no
                // PropertyChanged.
                if (m_applicationFirmwareInfo != value)
                {
                    m_applicationFirmwareInfo = value;
                    PropertyChanged.RisePropertyChanged(this, "ApplicationFirmwareInfo");
                }
            }
        }

        /// <summary>
        /// State of download library
        /// </summary>
        public LibraryState LibraryState
        {
            get 
            {
                // Queried from the native library on every read; nothing is cached here.
                DownloadApiNativeMethods.DownloadStateInfo downloadInfo = DownloadApiAccess.GetDownloadStateInfo();

                LibraryState libraryState = LibraryState.Idle;

                // A reported error wins over the state, so an error during an otherwise active
                // state still gives DownloadError.
                if (downloadInfo.m_currentDownloadError == DownloadApiNativeMethods.DOWNLOAD_ERROR.ERROR_NONE)
                {
                    switch (downloadInfo.m_currentDownloadState)
                    {
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_IDLE:
                            libraryState = LibraryState.Idle;
                            break;
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_SEND_MP_COLDSTART_CMD:
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_SEND_SYNC_CMD:
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_SEND_BOOTOADER_VERSION_CMD:
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_SEND_TARGET_FLASH_INFO_CMD:
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_IS_SYNCHRONIZED:
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_SEND_CLEAR_APP_HEADER_CMD:
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_SEND_PROGRAM_DATA_CMD:
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_SEND_DOWNLOAD_COMPLETE_CMD:
                            libraryState = LibraryState.DownloadInProgress;
                            break;
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_DOWNLOAD_SUCCESSFUL:
                            libraryState = LibraryState.DownloadSuccess;
                            break;
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_DOWNLOAD_BOOTLOADER_CONNECTION_LOST:
                        case DownloadApiNativeMethods.DOWNLOAD_STATE.STATE_DOWNLOAD_FAILED:
                        // Any state value not listed above is also reported as DownloadError.
                        default:
                            libraryState = LibraryState.DownloadError;
                            break;
                    }
                }
                else
                {
                    libraryState = LibraryState.DownloadError;
                }

                return libraryState;
            }
        }

        /// <summary>
        /// Total number of sectors to download in general
        /// </summary>
        public ushort NrOfSectorsToDownload
        {
            get 
            {
                return DownloadApiAccess.GetSectorCount();
            }
        }

        /// <summary>
        /// Total number of sectors already downloaded in general
        /// </summary>
        public ushort NrOfSectorsAlreadyDownloaded
        {
            get 
            {
                // This comes from a different native call than NrOfSectorsToDownload, so a
                // progress ratio pairs two separate reads. For example, 12 of 48 sectors is 25 %.
                DownloadApiNativeMethods.DownloadStateInfo downloadInfo = DownloadApiAccess.GetDownloadStateInfo();
                return downloadInfo.m_currentSectorNr;
            }
        }

        /// <summary>
        /// Aborts the download as soon as possible.
        /// </summary>
        public void AbortDownload()
        {
            DownloadApiAccess.AbortDownload();
        }

        /// <summary>
        /// Checks if the version number differs from the invalid version marker.
        /// </summary>
        /// <param name="versionToCompare">Version number to compare</param>
        /// <returns></returns>
        public bool IsValidApplicationVersion(Version versionToCompare)
        {
            // Also true for null, since null differs from the marker. VersionConverter filters out
            // null before calling this.
            return (m_invalidVersion != versionToCompare);
        }

        /// <summary>
        /// Reads the application firmware itself.
        /// </summary>
        public void ReadApplicationFirmwareInfo()
        {
            DownloadApiNativeMethods.FirmwareInfo fwInfo = DownloadApiAccess.ReadApplicationFirmwareInfo();
            // Assigned through the property setter so bound views are notified when the version
            // changes.
            ApplicationFirmwareInfo = fwInfo.ToVersion();
        }

        /// <summary>
        /// Processes SRecord file and caches all data internally.
        /// </summary>
        /// <returns></returns>
        public bool ProcessSRecordFile()
        {
            // Requires OnSetup to have run first; m_appFirmware is null until then.
            return DownloadApiAccess.ProcessSRecordFile(TARGET_ID, m_appFirmware.UpdateDataFile.FullName);
        }

        /// <summary>
        /// Run download service to keep alive connection
        /// and to descend to the possible states for downloading.
        /// </summary>
        public void RunDownload()
        {
            DownloadApiAccess.RunDownload();
        }

        /// <summary>
        /// Sets ComPort settings for MP
        /// </summary>
        /// <param name="comPortName"></param>
        public bool SetComPortSettings(string comPortName)
        {
            // MP settings are applied before the download options, both from the same port name.
            // Only the result of SetDownloadOptions is returned.
            SetMPSettings(comPortName);
            DownloadApiNativeMethods.DownloadSettings downloadSettings = DownloadApiNativeMethods.DownloadSettings.CreateUartSettings(DownloadApiNativeMethods.RESET_TYPE.RESET_MP_COLDSTART, comPortName, 115200, true);
            return DownloadApiAccess.SetDownloadOptions(downloadSettings);
        }

        /// <summary>
        /// Starting the download
        /// </summary>
        /// <returns></returns>
        public void StartDownload()
        {
            DownloadApiAccess.StartDownload();
        }

        #region interface ServiceIfc
        /// <summary>
        /// initialize references to other services.
        /// </summary>
        /// <param name="locator"></param>
        public void OnSetup(ServiceLocator locator)
        {
            // Until this runs, ProcessSRecordFile has no firmware file to read.
            m_appFirmware = locator.AppFirmwareService;
        }
        #endregion

        #region -- interface INotifyPropertyChanged --

        /// <summary>
        /// Interface implementation of INotifyPropertyChanged
        /// to raise an event as soon as a property's changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

    }
}
