/*
 * Checks the driver and scan branches of the wired state machine. Each test starts at the driver
 * check with the installed driver version, admin rights and device attachment set on doubles, runs
 * the machine, and then follows it with Run, RunUntil and dialog confirmations. Outcomes are read
 * from the current state id, the dialogs shown and the install count on the installer double. The
 * scan test advances a fake clock to cross its timeout.
 */
using System;
using System.Linq;
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Dalvirix.Download.ZTH.Tool.ViewModel;
using Xunit;

namespace ZthDownloadTool.Tests
{
    /// <summary>
    /// Driver check, driver install and device scan, through the states and conditions that
    /// StatemachineFactory wires.
    /// </summary>
    public class DriverJobTests
    {
        /// <summary>
        /// A null version means no driver is installed. The machine runs once before returning, so
        /// the first driver decision is already made. A given clock replaces the real date-time
        /// service.
        /// </summary>
        private static ToolRig CheckDriver(Version installed, bool isAdmin, bool isAttached, DateTimeDouble clock = null)
        {
            var rig = new ToolRig("CheckDriverVersionState", clock);
            rig.ZthDriver.IsDriverInstalled = installed != null;
            rig.ZthDriver.InstalledDriverVersion = installed;
            rig.Uac.HasProcessAdminPriviledge = isAdmin;
            rig.ZthDriver.IsZthAttached = isAttached;
            rig.Machine.Run();
            return rig;
        }

        [Fact]
        public void AnUpToDateDriverGoesOnToScanAndAnOlderOrMissingOneNeedsAnInstall()
        {
            using (var rig = CheckDriver(new Version(2, 12, 28, 0), true, false))
            {
                Assert.Equal("ScanZthDevicesState", rig.Machine.CurrentState.Id);
            }
            using (var rig = CheckDriver(new Version(2, 12, 27, 9), true, true))
            {
                Assert.Equal("NewDriverInstallNeededState", rig.Machine.CurrentState.Id);
            }
            using (var rig = CheckDriver(null, true, false))
            {
                Assert.Equal("NewDriverInstallNeededState", rig.Machine.CurrentState.Id);
            }
        }

        [Fact]
        public void WithoutAdminRightsTheToolExplainsAndShutsDown()
        {
            using (var rig = CheckDriver(null, false, false))
            {
                rig.RunUntil("ShowAdminRightsRequiredState");
                // The admin dialog is the only one shown, and confirming it shuts down without any
                // install attempt.
                Assert.Equal(new[] { DialogId.ShowAdminRightsRequired }, rig.Dialogs.Shown);

                rig.Dialogs.Confirm();
                rig.RunUntil("ShutdownState");
                Assert.Equal(0, rig.DriverInstaller.InstallCount);
            }
        }

        [Theory]
        [InlineData(true, DialogId.ShowDriverInstallationSuccessful)]
        [InlineData(false, DialogId.ShowDriverInstallationFailed)]
        public void WithoutDriverTheDeviceIsDetachedThenTheDriverInstalledOnceAndTheOutcomeShown(bool succeeds, DialogId outcome)
        {
            // With no driver at all, the detach dialog appears even though no device is attached,
            // unlike the older-driver case below.
            using (var rig = CheckDriver(null, true, false))
            {
                rig.DriverInstaller.Succeeds = succeeds;
                rig.RunUntil("ShowDetachZthDeviceState");
                Assert.Equal(0, rig.DriverInstaller.InstallCount);

                rig.Dialogs.Confirm();
                rig.RunUntil("InstallZthDriverState");
                // The install has already run once on reaching the install state. The further Run
                // that shows the outcome must not repeat it.
                Assert.Equal(1, rig.DriverInstaller.InstallCount);
                rig.Machine.Run();

                Assert.Equal(new[] { DialogId.ShowDetachZthDevice, outcome }, rig.Dialogs.Shown);
                Assert.Equal(1, rig.DriverInstaller.InstallCount);
            }
        }

        [Fact]
        public void AnOlderDriverWithNoDeviceAttachedIsInstalledStraightAway()
        {
            // An older driver with nothing attached skips the detach dialog and installs with no
            // dialog shown.
            using (var rig = CheckDriver(new Version(2, 0), true, false))
            {
                rig.Machine.Run();
                Assert.Equal("InstallZthDriverState", rig.Machine.CurrentState.Id);
                Assert.Empty(rig.Dialogs.Shown);
            }
        }

        [Fact]
        public void TheScanAsksForADeviceOnlyWhenNoneIsAttachedForTheWholeTimeout()
        {
            var clock = new DateTimeDouble();
            using (var rig = CheckDriver(new Version(2, 12, 28, 0), true, false, clock))
            {
                rig.Machine.Run();
                // Nine seconds of fake time stay under the scan timeout, while eleven cross it, so
                // the timeout lies between the two.
                clock.Now += TimeSpan.FromSeconds(9);
                rig.Machine.Run();
                Assert.Empty(rig.Dialogs.Shown);
                clock.Now += TimeSpan.FromSeconds(2);
                rig.Machine.Run();
                Assert.Equal("ShowAttachZthDeviceState", rig.Machine.CurrentState.Id);

                rig.Dialogs.Confirm();
                // After the attach dialog is confirmed, scanning resumes and another nine seconds
                // show no dialog, so the timeout restarts on re-entry.
                rig.Machine.Run();
                Assert.Equal("ScanZthDevicesState", rig.Machine.CurrentState.Id);
                rig.Machine.Run();
                clock.Now += TimeSpan.FromSeconds(9);
                rig.Machine.Run();
                Assert.Equal("ScanZthDevicesState", rig.Machine.CurrentState.Id);

                rig.ZthDriver.IsZthAttached = true;
                rig.Machine.Run();
                // Once a device is attached, thirty seconds of scanning add no dialog, and the
                // single one shown is the first attach prompt.
                clock.Now += TimeSpan.FromSeconds(30);
                rig.Machine.Run();
                Assert.Equal("ScanZthDevicesState", rig.Machine.CurrentState.Id);
                Assert.Single(rig.Dialogs.Shown);
            }
        }

        [Fact]
        public void StartAndPortSelectionAreOfferedOnlyWithADeviceAttachedWhileScanning()
        {
            using (var rig = CheckDriver(new Version(2, 12, 28, 0), true, false))
            {
                var start = rig.UserInput.StartDownloadCommand;
                // The view model reads the same locator, so its port-selection flag follows the
                // attach state of the driver double.
                var viewModel = new MainWindowViewModel(rig.Locator);
                int changes = 0;
                start.CanExecuteChanged += (sender, e) => changes++;

                Assert.False(viewModel.CanSelectComPort);
                rig.ZthDriver.IsZthAttached = true;
                Assert.True(viewModel.CanSelectComPort);
                Assert.False(start.CanExecute(null));
                rig.UserInput.SelectedComPort = "COM3";
                Assert.True(start.CanExecute(null));
                // Attaching and then selecting the port raise CanExecuteChanged twice in all, and
                // Start with the next Run raise it a third time.
                Assert.Equal(2, changes);

                rig.UserInput.StartDownloadCommand.Execute(null);
                rig.Machine.Run();
                // Start moves the machine to the firmware version check, where both Start and port
                // selection are disabled.
                Assert.Equal("CheckFirmwareVersionState", rig.Machine.CurrentState.Id);
                Assert.False(start.CanExecute(null));
                Assert.False(viewModel.CanSelectComPort);
                Assert.Equal(3, changes);
            }
        }
    }
}
