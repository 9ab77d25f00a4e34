/*
 * Drives the download path end to end. Each test starts a rig in the scan state with the driver
 * installed and a device attached, may write a COM3 device file holding flash contents, and
 * selects the port. It then triggers Start through the user input commands and steps the machine
 * with RunUntil. Results are read from the dialogs shown, the library and process services, and
 * the device file, which is compared against an image built from the bundled S1 records.
 */
using System;
using System.IO;
using System.Linq;
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Xunit;

namespace ZthDownloadTool.Tests
{
    /// <summary>
    /// Port selection and Start, through the commands, the services and the native stand-in of the
    /// library and the device, with the driver up to date and a device attached.
    /// </summary>
    public class DownloadJobTests
    {
        private const string PORT = "COM3";

        /// <summary>
        /// When flash bytes are given they are written before the port is selected, so the read
        /// triggered by ComPortChangedCommand finds them. Null leaves the port with no device file
        /// at all.
        /// </summary>
        private static ToolRig StartInScan(byte[] deviceFlash)
        {
            var rig = new ToolRig("ScanZthDevicesState");
            rig.ZthDriver.IsDriverInstalled = true;
            rig.ZthDriver.IsZthAttached = true;
            if (deviceFlash != null)
            {
                File.WriteAllBytes(rig.DevicePath(PORT), deviceFlash);
            }
            rig.UserInput.SelectedComPort = PORT;
            rig.UserInput.ComPortChangedCommand.Execute(PORT);
            return rig;
        }

        /// <summary>
        /// Build is stored low byte first, so build 0x0102 gives 0x02 and 0x01 at positions 3 and
        /// 4. The tests read Flash(1, 0, 0) back as version 1.0.0.
        /// </summary>
        private static byte[] Flash(byte main, byte sub, ushort build)
        {
            return new byte[] { 1, main, sub, (byte)build, (byte)(build >> 8), 0x55, 0x66, 0x77 };
        }

        /// <summary>The bytes of the bundled S1 records, from the lowest address on.</summary>
        private static byte[] FirmwareImage(ToolRig rig)
        {
            var records = File.ReadAllLines(rig.Locator.AppFirmwareService.UpdateDataFile.FullName)
                .Where(line => line.StartsWith("S1"))
                .Select(line => Convert.FromHexString(line.Substring(2)))
                .ToList();
            // Each S1 line decodes to a count byte, a big-endian address in bytes 1 and 2, the
            // data and a trailing checksum, so the data length is the record length minus 4.
            int lowest = records.Min(r => (r[1] << 8) | r[2]);
            // The image spans from the lowest address to the end of the highest record. Records at
            // 0x1000 with 4 data bytes and 0x1004 with 2 give 0x1006 - 0x1000 = 6 bytes, and any
            // gaps stay zero.
            var image = new byte[records.Max(r => ((r[1] << 8) | r[2]) + r.Length - 4) - lowest];
            records.ForEach(r => Array.Copy(r, 3, image, ((r[1] << 8) | r[2]) - lowest, r.Length - 4));
            return image;
        }

        [Fact]
        public void SelectingAPortReadsTheDeviceVersionAndClearingItForgetsIt()
        {
            using (var rig = StartInScan(Flash(1, 0, 0)))
            {
                Assert.Equal(new Version(1, 0, 0), rig.DownloadLibrary.ApplicationFirmwareInfo);

                rig.UserInput.SelectedComPort = null;
                rig.UserInput.ComPortChangedCommand.Execute(null);
                Assert.Null(rig.DownloadLibrary.ApplicationFirmwareInfo);
            }
        }

        [Fact]
        public void StartProgramsTheBundledFirmwareAndReportsTheExpectedVersion()
        {
            using (var rig = StartInScan(Flash(1, 0, 0)))
            {
                rig.UserInput.StartDownloadCommand.Execute(null);
                rig.RunUntil("WaitRestartFirmwareState");
                rig.RunUntil("ShowDownloadEndedState");

                Assert.Equal(DialogId.ShowDownloadEndedWithExpectedApplicationProgrammed, rig.Dialogs.Shown.Last());
                byte[] firmware = FirmwareImage(rig);
                // Only the leading bytes are compared, so the device file may be longer than the
                // image, with the lowest address expected at offset 0.
                Assert.Equal(firmware, File.ReadAllBytes(rig.DevicePath(PORT)).Take(firmware.Length));
                var process = rig.Locator.DownloadProcessService;
                Assert.Equal(1.0, process.DownloadProgress);
                Assert.False(process.IsDownloadInProgress);
            }
        }

        [Fact]
        public void APortWithoutDeviceFailsTheDownloadAndConfirmingScansAgain()
        {
            // No device file is written, so nothing answers behind COM3.
            using (var rig = StartInScan(null))
            {
                rig.UserInput.StartDownloadCommand.Execute(null);
                rig.RunUntil("ShowDownloadFailedState");
                Assert.Equal(DialogId.ShowDownloadFailed, rig.Dialogs.Shown.Last());

                rig.Dialogs.Confirm();
                rig.RunUntil("ScanZthDevicesState");
            }
        }

        [Fact]
        public void ANewerDeviceVersionAbortsTheDownloadAndLeavesTheDeviceAlone()
        {
            // Version 2.0.0 is above the bundled firmware, which ResourceTests reads as 1.0.1.
            byte[] newer = Flash(2, 0, 0);
            using (var rig = StartInScan(newer))
            {
                rig.UserInput.StartDownloadCommand.Execute(null);
                rig.RunUntil("ShowDeviceVersionNewerState");

                Assert.Equal(DialogId.ShowDeviceVersionNewer, rig.Dialogs.Shown.Last());
                Assert.Equal(LibraryState.DownloadError, rig.DownloadLibrary.LibraryState);
                Assert.False(rig.Locator.DownloadProcessService.IsDownloadInProgress);
                // The unchanged device file shows that nothing was written before the abort.
                Assert.Equal(newer, File.ReadAllBytes(rig.DevicePath(PORT)));
            }
        }

        [Fact]
        public void AnErasedDeviceHasAnInvalidVersionAndIsProgrammedAnyway()
        {
            // Sixteen 0xFF bytes give no valid version, yet the download still reaches the
            // expected-application end dialog.
            using (var rig = StartInScan(Enumerable.Repeat((byte)0xFF, 16).ToArray()))
            {
                Assert.False(rig.DownloadLibrary.IsValidApplicationVersion(rig.DownloadLibrary.ApplicationFirmwareInfo));

                rig.UserInput.StartDownloadCommand.Execute(null);
                rig.RunUntil("ShowDownloadEndedState");
                Assert.Equal(DialogId.ShowDownloadEndedWithExpectedApplicationProgrammed, rig.Dialogs.Shown.Last());
            }
        }
    }
}
