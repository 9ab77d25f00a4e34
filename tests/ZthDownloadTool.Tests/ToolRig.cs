/*
 * Assembles the tool for tests. It extracts the firmware and library packages, initializes the
 * native library on a fresh temporary folder holding a copy of TargetSettings.xml, and fills the
 * locator with real services and doubles. It then builds the state machine from
 * StatemachineFactory at the chosen initial state. Tests drive it through Machine, UserInput and
 * RunUntil, and read a port's device file through DevicePath. Dispose stops the factory, cleans up
 * the library and deletes the device folder.
 */
using System;
using System.IO;
using System.Threading;
using Dalvirix.Download.ZTH.Tool.Properties;
using Dalvirix.Download.ZTH.Tool.Service;
using Dalvirix.Download.ZTH.Tool.Service.AppFirmware;
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Dalvirix.Download.ZTH.Tool.Service.DownloadProcess;
using Dalvirix.Download.ZTH.Tool.Service.DownloadStateMachine;
using Dalvirix.Download.ZTH.Tool.Service.OS;
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Dalvirix.Download.ZTH.Tool.ZthApplication;
using Welvirel.Base.Util;
using Xunit;

namespace ZthDownloadTool.Tests
{
    /// <summary>
    /// The tool joined as ZthDownloadApplication joins it: the packages extracted from the
    /// resources, every service in the locator and the state machine from StatemachineFactory. The
    /// Windows-only services are doubles, and the library is the native stand-in initialized on a
    /// fresh folder that holds the device files of the ports.
    /// </summary>
    internal sealed class ToolRig : IDisposable
    {
        public readonly DirectoryInfo DeviceDir;
        public readonly DirectoryInfo ProgramDataDir;
        public readonly ZthDriverDouble ZthDriver = new ZthDriverDouble();
        public readonly UacDouble Uac = new UacDouble();
        public readonly DialogDouble Dialogs = new DialogDouble();
        public readonly DriverInstallerDouble DriverInstaller = new DriverInstallerDouble();
        public readonly StateMachineDouble StateMachineService = new StateMachineDouble();
        public readonly DownloadLibraryService DownloadLibrary = new DownloadLibraryService();
        public readonly ServiceLocator Locator;
        public readonly StatemachineFactory Factory;

        public ToolRig(string initialState, DateTimeServiceIfc dateTimeService = null)
        {
            var extractor = new ResourceExtractor();
            ProgramDataDir = new DirectoryInfo(Path.Combine(extractor.ZTHTempPath.FullName, "ZTHPlus_ProgData"));
            var downloadLibDir = new DirectoryInfo(Path.Combine(extractor.ZTHTempPath.FullName, ResourceExtractor.DOWNLOAD_LIB_SUB_DIR));
            extractor.ExtractZipResource(Resources.ZTHPlus_Prog, "ZTHPlus_Prog.zip", ProgramDataDir);
            extractor.ExtractZipResource(Resources.DownloadLib, "DownloadLib.zip", downloadLibDir);

            // Each rig gets its own device folder. The library is initialized on the settings copy
            // inside it, so per-port device files land where DevicePath looks.
            DeviceDir = Directory.CreateTempSubdirectory("zth-device-");
            string targetSettings = Path.Combine(DeviceDir.FullName, "TargetSettings.xml");
            File.Copy(Path.Combine(downloadLibDir.FullName, "TargetSettings.xml"), targetSettings);
            Assert.True(DownloadApiAccess.InitLib(targetSettings));

            Locator = new ServiceLocator
            {
                AppFirmwareService = new AppFirmwareService(ProgramDataDir),
                DateTimeService = dateTimeService ?? new DateTimeService(),
                DialogService = Dialogs,
                DownloadLibraryService = DownloadLibrary,
                DownloadProcessService = new DownloadProcessService(),
                StateMachineService = StateMachineService,
                UacService = Uac,
                UserInputService = new UserInputService(),
                ZthDriverService = ZthDriver,
                ZthDriverInstallerService = DriverInstaller,
            };
            Locator.Setup();
            // The bundled S-record file is processed once, after Setup and before the machine
            // starts. The assert stops a rig whose library could not read it.
            Assert.True(DownloadLibrary.ProcessSRecordFile());

            Factory = new StatemachineFactory(initialState, Locator);
            // The handler is attached before the first Run so the initial state's id also reaches
            // the state machine double.
            Factory.StateMachine.CurrentStatemachineStateChanged += (sender, e) => StateMachineService.CurrentStateId = e.Data;
            Factory.StateMachine.Run();
        }

        public StateMachine Machine
        {
            get { return Factory.StateMachine; }
        }

        public UserInputService UserInput
        {
            // The cast holds because the rig itself put a UserInputService into the locator.
            get { return (UserInputService)Locator.UserInputService; }
        }

        public string DevicePath(string port)
        {
            return Path.Combine(DeviceDir.FullName, port);
        }

        /// <summary>Runs the machine as its timer would, until it is in the given state.</summary>
        public void RunUntil(string stateId)
        {
            // Ten seconds of wall-clock time bound the loop, and the assert message names the
            // state the machine is stuck in. The id is checked before each Run, so nothing runs if
            // the machine is already there.
            DateTime deadline = DateTime.UtcNow.AddSeconds(10);
            while (Machine.CurrentState.Id != stateId)
            {
                Assert.True(DateTime.UtcNow < deadline, "Still in " + Machine.CurrentState.Id + ", waiting for " + stateId);
                Machine.Run();
                // A 5 ms pause separates Runs, as a timer would.
                Thread.Sleep(5);
            }
        }

        public void Dispose()
        {
            // The factory is disposed first, and the folder is deleted last, after the library
            // initialized on it is cleaned up.
            Factory.Dispose();
            DownloadApiAccess.CleanUpLib();
            DeviceDir.Delete(true);
        }
    }
}
