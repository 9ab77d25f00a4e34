/*
 * Finds the single *.s19 firmware file in a given directory at construction and derives the update
 * version from its name. The constructor throws ArgumentException if there are no such files, if
 * there are several, or if the name does not match the expected pattern.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
namespace Dalvirix.Download.ZTH.Tool.Service.AppFirmware
{
	public class AppFirmwareService : AppFirmwareServiceIfc, ServiceIfc
	{
		public Version UpdateVersion { get; private set; }

		public FileInfo UpdateDataFile { get; private set; }

		public AppFirmwareService(DirectoryInfo programDataDirectory)
		{
			FileInfo[] files = programDataDirectory.GetFiles("*.s19");
			if (files.Length != 1)
			{
				throw new ArgumentException("Unexpected number of program data files (*.s19) found in " + programDataDirectory.FullName);
			}
			UpdateDataFile = files[0];
			string name = UpdateDataFile.Name;
			Match match = Regex.Match(name, "^ZTHPlus_Prog_(\\d{2}_\\d{2}_\\d{4}).s19$");
			if (!match.Success)
			{
				throw new ArgumentException("Unexpected program data file name: " + name);
			}
			// Underscores become dots, so ZTHPlus_Prog_01_02_0003.s19 yields Version 1.2.3.
			UpdateVersion = new Version(match.Groups[1].Value.Replace('_', '.'));
		}

		public void OnSetup(ServiceLocator locator)
		{
		}
	}
}
