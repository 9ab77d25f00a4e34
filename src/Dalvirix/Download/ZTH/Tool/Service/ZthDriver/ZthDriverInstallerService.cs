using System;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace Dalvirix.Download.ZTH.Tool.Service.ZthDriver
{
    /// <summary>
    /// Installs the ZTH USB serial driver from the extracted driver package with pnputil.
    /// </summary>
    internal class ZthDriverInstallerService : ZthDriverInstallerServiceIfc
    {
        private readonly FileInfo m_infFile;

        /// <summary>
        /// The package must hold one .inf file; the installable version is the one of its
        /// "DriverVer=date,version" line.
        /// </summary>
        public ZthDriverInstallerService(DirectoryInfo driverPackageDirectory)
        {
            m_infFile = driverPackageDirectory.GetFiles("*.inf").Single();
            Match match = Regex.Match(File.ReadAllText(m_infFile.FullName), @"^\s*DriverVer\s*=\s*[^,\r\n]*,\s*([0-9.]+)", RegexOptions.Multiline | RegexOptions.IgnoreCase);
            if (!match.Success)
            {
                throw new ArgumentException("No driver version found in " + m_infFile.FullName);
            }
            InstallableDriverVersion = new Version(match.Groups[1].Value);
        }

        public bool IsInstallationInProgress { get; private set; }

        public bool IsInstallationSuccessful { get; private set; }

        public Version InstallableDriverVersion { get; private set; }

        /// <summary>
        /// Runs synchronously: in progress while pnputil adds and installs the driver, successful
        /// when it exits with 0.
        /// </summary>
        public void InstallDriver()
        {
            IsInstallationInProgress = true;
            IsInstallationSuccessful = false;
            try
            {
                ProcessStartInfo startInfo = new ProcessStartInfo("pnputil.exe", "/add-driver \"" + m_infFile.FullName + "\" /install")
                {
                    UseShellExecute = false,
                    CreateNoWindow = true
                };
                using (Process pnputil = Process.Start(startInfo))
                {
                    pnputil.WaitForExit();
                    IsInstallationSuccessful = pnputil.ExitCode == 0;
                }
            }
            catch (Win32Exception)
            {
                // pnputil could not be started: the installation failed.
            }
            finally
            {
                IsInstallationInProgress = false;
            }
        }

        public void OnSetup(ServiceLocator locator)
        {
        }
    }
}
