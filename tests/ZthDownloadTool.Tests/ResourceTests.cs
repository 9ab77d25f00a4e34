/*
 * Checks the resource start-up step. The three embedded zip packages are extracted into the
 * sub-folders ZthDownloadApplication uses, and the firmware and driver services built on them
 * report the bundled versions. A second test fills a temporary folder in stages to show how
 * AppFirmwareService rejects a wrong file count and a wrongly shaped file name.
 */
using System;
using System.IO;
using Dalvirix.Download.ZTH.Tool.Properties;
using Dalvirix.Download.ZTH.Tool.Service.AppFirmware;
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Dalvirix.Download.ZTH.Tool.ZthApplication;
using Xunit;

namespace ZthDownloadTool.Tests
{
    /// <summary>
    /// The resource step of the start: the embedded packages extracted into the sub-folders that
    /// ZthDownloadApplication uses, and read by the services that it builds on them.
    /// </summary>
    public class ResourceTests
    {
        [Fact]
        public void TheEmbeddedPackagesExtractAndGiveTheBundledVersions()
        {
            var extractor = new ResourceExtractor();
            var downloadLibDir = new DirectoryInfo(Path.Combine(extractor.ZTHTempPath.FullName, "DownloadLib"));
            var programDataDir = new DirectoryInfo(Path.Combine(extractor.ZTHTempPath.FullName, "ZTHPlus_ProgData"));
            var driverDir = new DirectoryInfo(Path.Combine(extractor.ZTHTempPath.FullName, "ZTH_Serial_Driver_CDM"));

            extractor.ExtractZipResource(Resources.DownloadLib, "DownloadLib.zip", downloadLibDir);
            extractor.ExtractZipResource(Resources.ZTHPlus_Prog, "ZTHPlus_Prog.zip", programDataDir);
            extractor.ExtractZipResource(Resources.ZTH_Serial_Driver_CDM, "ZTH_Serial_Driver_CDM.zip", driverDir);

            Assert.True(File.Exists(Path.Combine(downloadLibDir.FullName, "TargetSettings.xml")));
            Assert.Equal(new Version(1, 0, 1), new AppFirmwareService(programDataDir).UpdateVersion);
            Assert.Equal(new Version(2, 12, 28, 0), new ZthDriverInstallerService(driverDir).InstallableDriverVersion);
        }

        [Fact]
        public void AppFirmwareServiceRefusesAFolderWithoutExactlyOneWellNamedFirmware()
        {
            DirectoryInfo dir = Directory.CreateTempSubdirectory("zth-firmware-");
            try
            {
                // An empty folder is rejected on the count of program data files.
                Assert.StartsWith("Unexpected number of program data files", Assert.Throws<ArgumentException>(() => new AppFirmwareService(dir)).Message);

                File.WriteAllText(Path.Combine(dir.FullName, "ZTHPlus_Prog_01_00_0001.s19"), string.Empty);
                File.WriteAllText(Path.Combine(dir.FullName, "ZTHPlus_Prog_01_00_0002.s19"), string.Empty);
                // Two files are rejected on count before their empty contents are ever used.
                Assert.StartsWith("Unexpected number of program data files", Assert.Throws<ArgumentException>(() => new AppFirmwareService(dir)).Message);

                File.Delete(Path.Combine(dir.FullName, "ZTHPlus_Prog_01_00_0001.s19"));
                File.Move(Path.Combine(dir.FullName, "ZTHPlus_Prog_01_00_0002.s19"), Path.Combine(dir.FullName, "ZTHPlus_Prog_1_0_2.s19"));
                // With exactly one file, a name whose fields are single digits rather than the
                // 01_00_0001 shape is rejected on its name.
                Assert.StartsWith("Unexpected program data file name", Assert.Throws<ArgumentException>(() => new AppFirmwareService(dir)).Message);
            }
            finally
            {
                // The temporary folder is removed even when an assertion fails.
                dir.Delete(true);
            }
        }
    }
}
