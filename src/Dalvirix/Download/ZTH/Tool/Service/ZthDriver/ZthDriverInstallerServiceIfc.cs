/*
 * Installs a driver and exposes the installable version plus in-progress and success flags that
 * callers read after calling InstallDriver.
 */
using System;

namespace Dalvirix.Download.ZTH.Tool.Service.ZthDriver
{
	public interface ZthDriverInstallerServiceIfc : ServiceIfc
	{
		bool IsInstallationInProgress { get; }
		bool IsInstallationSuccessful { get; }
		Version InstallableDriverVersion { get; }

		void InstallDriver();
	}
}
