/*
 * Builds and owns the download tool's services. The constructor unpacks three embedded zip
 * resources into folders under the extractor's temp path and loads the download library from the
 * unpacked files. It then creates the services, registers them in a ServiceLocator, runs its
 * Setup, and has the library process its S-record file. StartStateMachine begins the periodic
 * state machine runs. Dispose releases the three services this class keeps fields for.
 */
using System;
using System.Windows;
using Dalvirix.Download.ZTH.Tool.Properties;
using Dalvirix.Download.ZTH.Tool.Service;
using Dalvirix.Download.ZTH.Tool.Service.AppFirmware;
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Dalvirix.Download.ZTH.Tool.Service.DownloadProcess;
using Dalvirix.Download.ZTH.Tool.Service.DownloadStateMachine;
using Dalvirix.Download.ZTH.Tool.Service.OS;
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using System.IO;
using Dalvirix.Download.ZTH.Tool.View;

namespace Dalvirix.Download.ZTH.Tool.ZthApplication
{
    internal class ZthDownloadApplication : IDisposable
    {
        public ServiceLocator ServiceLocator
        {
            get { return m_serviceLocator; }
        }

        public ZthDownloadApplication()
        {
            m_resourceExtractor = new ResourceExtractor();
            // Extraction must come first, because the library files and the folders passed to the
            // firmware and driver installer services all live in these unpacked directories.
            m_resourceExtractor.ExtractZipResource(Resources.DownloadLib, "DownloadLib.zip", ExtractedDownloadLibDir);
            m_resourceExtractor.ExtractZipResource(Resources.ZTHPlus_Prog, "ZTHPlus_Prog.zip", ExtractedProgramDataDir);
            m_resourceExtractor.ExtractZipResource(Resources.ZTH_Serial_Driver_CDM, "ZTH_Serial_Driver_CDM.zip", ZTHSerialDriverCDMDir);

            m_downloadLibrary = new DownloadLibraryService();
            // Receives both runtime DLLs, the library DLL and the target settings XML, all
            // resolved inside the unpacked DownloadLib folder.
            m_downloadLibrary.LoadAndInitializeLibrary(MsvcrFile, MsvcpFile, DownloadLibFile, TargetSettingsFile);

            m_stateMachine = new StateMachineService();
            m_zthDriver = new ZthDriverService();

            m_serviceLocator = new ServiceLocator
            {
                AppFirmwareService = new AppFirmwareService(ExtractedProgramDataDir),
                DateTimeService = new DateTimeService(),
                DialogService = new DialogService(),
                DownloadLibraryService = m_downloadLibrary,
                DownloadProcessService = new DownloadProcessService(),
                StateMachineService = m_stateMachine,
                UacService = new UacService(),
                UserInputService = new UserInputService(),
                ZthDriverService = m_zthDriver,
                ZthDriverInstallerService = new ZthDriverInstallerService(ZTHSerialDriverCDMDir),
            };

            // Setup is called only after every service has been assigned to the locator, and
            // S-record processing follows it.
            m_serviceLocator.Setup();

            m_downloadLibrary.ProcessSRecordFile();
        }

        public void StartStateMachine()
        {
            // Valid only after construction, which sets up the state machine service. The first
            // tick then enters the initial state.
            m_serviceLocator.StateMachineService.StartStateMachine();
        }

        ~ZthDownloadApplication()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the library, driver and state machine services are disposed here; the other
                // services created inline for the locator are not.
                m_downloadLibrary.Dispose();
                m_zthDriver.Dispose();
                m_stateMachine.Dispose();

                GC.SuppressFinalize(this);
            }
        }

        /// <summary>
        /// Each path property builds a new FileInfo or DirectoryInfo on every read, joining the
        /// file name to the extracted folder with the platform separator.
        /// </summary>
        private FileInfo DownloadLibFile
        {
            get { return new FileInfo(ExtractedDownloadLibDir.FullName + Path.DirectorySeparatorChar + "Download.Lib.dll"); }
        }

        private FileInfo MsvcrFile
        {
            get { return new FileInfo(ExtractedDownloadLibDir.FullName + Path.DirectorySeparatorChar + "msvcr100.dll"); }
        }

        private FileInfo MsvcpFile
        {
            get { return new FileInfo(ExtractedDownloadLibDir.FullName + Path.DirectorySeparatorChar + "msvcp100.dll"); }
        }

        private FileInfo TargetSettingsFile
        {
            get { return new FileInfo(ExtractedDownloadLibDir.FullName + Path.DirectorySeparatorChar + "TargetSettings.xml"); }
        }

        private DirectoryInfo ExtractedDownloadLibDir
        {
            // The subdirectory name is appended directly to ZTHTempPath.FullName, with no
            // separator added here.
            get { return new DirectoryInfo(m_resourceExtractor.ZTHTempPath.FullName + ResourceExtractor.DOWNLOAD_LIB_SUB_DIR); }
        }

        private DirectoryInfo ExtractedProgramDataDir
        {
            get { return new DirectoryInfo(m_resourceExtractor.ZTHTempPath.FullName + "ZTHPlus_ProgData"); }
        }

        private DirectoryInfo ZTHSerialDriverCDMDir
        {
            get { return new DirectoryInfo(m_resourceExtractor.ZTHTempPath.FullName + "ZTH_Serial_Driver_CDM"); }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// These fields hold the services that need disposing, plus the extractor whose temp path
        /// every directory property uses.
        /// </summary>
        private readonly ResourceExtractor m_resourceExtractor;
        private readonly DownloadLibraryService m_downloadLibrary;
        private readonly StateMachineService m_stateMachine;
        private readonly ZthDriverService m_zthDriver;
        private readonly ServiceLocator m_serviceLocator;
    }
}
