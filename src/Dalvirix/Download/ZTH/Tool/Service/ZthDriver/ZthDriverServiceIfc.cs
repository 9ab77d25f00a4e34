/*
 * Reports installed driver state, attached devices and their port names; the two scan methods
 * refresh these values, and property-change notifications announce updates.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Dalvirix.Download.ZTH.Tool.Service.ZthDriver
{
	public interface ZthDriverServiceIfc : ServiceIfc, INotifyPropertyChanged
	{
		bool IsDriverInstalled { get; }
		Version InstalledDriverVersion { get; }
		bool IsZthAttached { get; }
		ICollection<string> ZthPorts { get; }

		void ScanAttachedDevices();
		void ScanInstalledZTHDriver();
	}
}
