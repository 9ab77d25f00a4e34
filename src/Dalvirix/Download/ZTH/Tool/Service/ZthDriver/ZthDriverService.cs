using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Management;
using System.Text.RegularExpressions;
using System.Threading;

using Microsoft.Win32;

using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.Service.ZthDriver
{
    /// <summary>
    /// Macro providing the possibility to scan for known ZTH device attached to the host.
    /// </summary>
    class ZthDriverService : ZthDriverServiceIfc
    {
        /// <summary>
        /// Constructor initializing the properties to react on by an observer
        /// and the intercommunication with the UI thread.
        /// </summary>
        public ZthDriverService()
        {
            m_zthPorts = new System.Collections.ObjectModel.ObservableCollection<string>();

            // Captures the context of the constructing thread, and ScanAttachedDevices posts port
            // list updates to it. The service therefore has to be created on the UI thread;
            // without a context this is null.
            m_syncContext = System.Threading.SynchronizationContext.Current;

            m_syncObject = new object();

            // The driver state is read once here. ScanAttachedDevices finds nothing until
            // IsDriverInstalled is true, and the driver is only rescanned by calling
            // ScanInstalledZTHDriver again.
            ScanInstalledZTHDriver();
        }    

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
        /// Destructor.
        /// </summary>
        ~ZthDriverService()
        {
            Dispose(false);
        }

        /// <summary>
        /// Actually disposes stuff - and is called by the destructor and the IDisposable::Dispose method.
        /// </summary>
        /// <param name="disposing">
        /// boolean telling us whether this is a call from Dispose() or a call from the destructor.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Takes the same lock as ScanAttachedDevices, so Dispose waits for a running scan
                // to finish.
                lock (m_syncObject)
                {
                    // suppress unnecessary call of destructor, as we have done our cleanup job here.
                    GC.SuppressFinalize(this);
                }
            }
        }

        /// <summary>
        /// Reads the driver version of the installed ZTH driver.
        /// </summary>
        /// <returns></returns>
        private static Version GetDriverSoftwareVersion()
        {
            Version result = null;

            try
            {
                // Every device class and every driver instance below it is searched, all opened
                // read-only.
                using (RegistryKey regkeyRoot = Registry.LocalMachine.OpenSubKey(@"SYSTEM\CurrentControlSet\Control\Class", false))
                {
                    foreach (string keyName in regkeyRoot.GetSubKeyNames())
                    {
                        using (RegistryKey regkeyChild = regkeyRoot.OpenSubKey(keyName, false))
                        {
                            foreach (string childKeyName in regkeyChild.GetSubKeyNames())
                            {
                                // Class keys hold a Properties subkey next to the numbered
                                // instance keys; it carries no driver values.
                                if (childKeyName == "Properties")
                                {
                                    continue;
                                }

                                using (RegistryKey regkeyChildChild = regkeyChild.OpenSubKey(childKeyName, false))
                                {
                                    bool isDalvirixProvider, dalvirixDriverDescPresent, versPresent;
                                    string provider, driverdesc, vers;

                                    // The provider match is a case-sensitive substring test, while
                                    // the description must start with the exact text.
                                    isDalvirixProvider = TryGetStringValue(regkeyChildChild, "ProviderName", out provider) && provider.Contains("DALVIRIX");

                                    dalvirixDriverDescPresent = TryGetStringValue(regkeyChildChild, "DriverDesc", out driverdesc) && driverdesc.StartsWith("DALVIRIX ZTH Serial Port", StringComparison.Ordinal);

                                    versPresent = TryGetStringValue(regkeyChildChild, "DriverVersion", out vers);

                                    if (isDalvirixProvider && dalvirixDriverDescPresent && versPresent)
                                    {
                                        // The Version constructor throws for a string that is not
                                        // two to four numeric parts. Only SecurityException is
                                        // caught below, so such a value reaches the caller.
                                        result = new Version(vers);
                                        // break ends only the scan of this class. Later classes
                                        // are still searched, and a later match replaces result.
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (System.Security.SecurityException) {
                // ok, no registry access 
                // - possible but not important to check further on
            }

            // null when no matching driver entry exists or registry access was denied.
            return result;
        }

        /// <summary>
        /// Returns false when the value is missing, empty or not a string; res is then empty or
        /// null.
        /// </summary>
        private static bool TryGetStringValue(RegistryKey regKey, string name, out string res)
        {
            if (regKey.GetValueNames().Contains(name))
            {
                res = regKey.GetValue(name) as string;
            }
            else
            {
                res = string.Empty;
            }

            return !string.IsNullOrEmpty(res);
        }

        /// <summary>
        /// INotifyPropertyChanged::PropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        
        #region class members

        private bool m_driverInstalled;
        /// <summary>
        /// Indicates a valid ZTH driver is installed.
        /// </summary>
        public bool IsDriverInstalled
        {
            get
            {
                return m_driverInstalled;
            }
            private set
            {
                if (m_driverInstalled != value)
                {
                    m_driverInstalled = value;

                    // rise event to support mvvm pattern
                    PropertyChanged.RisePropertyChanged(this, "IsDriverInstalled");
                }
            }
        }

        private Version m_installedDriverVersion;
        /// <summary>
        /// Indicates the version number of the installed ZTH driver.
        /// </summary>
        public Version InstalledDriverVersion
        {
            get
            {
                return m_installedDriverVersion;
            }
            private set
            {
                // object.Equals handles null on either side, which occurs when no driver is found.
                if (!object.Equals(m_installedDriverVersion, value))
                {
                    m_installedDriverVersion = value;

                    // rise event to support mvvm pattern
                    PropertyChanged.RisePropertyChanged(this, "InstalledDriverVersion");
                }
            }
        }

        private bool m_isZthAttached;
        /// <summary>
        /// Indicates a valid ZTH device is connected.
        /// </summary>
        public bool IsZthAttached
        {
            get
            {
                return m_isZthAttached;
            }
            private set
            {
                if (m_isZthAttached != value)
                {
                    m_isZthAttached = value;

                    // rise event to support mvvm pattern
                    PropertyChanged.RisePropertyChanged(this, "IsZthAttached");
                }
            }
        }

        private ICollection<string> m_zthPorts;
        /// <summary>
        /// The communication port of the ZTH device detected as being attached.
        /// </summary>
        public ICollection<string> ZthPorts
        {
            get
            {
                return m_zthPorts;
            }
            private set
            {
                // SequenceEqual is order-sensitive, which is why ScanAttachedDevices sorts before
                // posting.
                if (!m_zthPorts.SequenceEqual(value))
                {
                    // The existing ObservableCollection is refilled rather than replaced, so
                    // bindings keep the same instance. Each Clear and Add raises a collection
                    // change and has to run on the UI thread.
                    m_zthPorts.Clear();
                    value.ToList().ForEach(p => m_zthPorts.Add(p));

                    // rise event to support mvvm pattern
                    PropertyChanged.RisePropertyChanged(this, "ZthPorts");

                    // Updated only when the list actually changed; an empty list means no device
                    // is attached.
                    IsZthAttached = m_zthPorts.Count > 0;
                }
            }
        }

        private readonly SynchronizationContext m_syncContext;
        private readonly object m_syncObject;
        #endregion

        #region interface ZthDriverServiceIfc
        /// <summary>
        /// Method initiating the scan for ZTH devices.
        /// </summary>
        public void ScanAttachedDevices()
        {
            List<string> ports = new List<string>();

            lock (m_syncObject)
            {
                if (IsDriverInstalled)
                {
                    // WMI query over all Plug and Play devices. The LIKE pattern matches the text
                    // anywhere in the caption.
                    using var searcher = new ManagementObjectSearcher("root\\CIMV2", "SELECT Caption FROM Win32_PnPEntity WHERE Caption LIKE '%DALVIRIX ZTH Serial Port%'");
                    using ManagementObjectCollection queryResults = searcher.Get();

                    foreach (ManagementObject queryObj in queryResults)
                    {
                        string caption = queryObj["Caption"] as string;
                        queryObj.Dispose();
                        // Takes the port name in brackets at the end of the caption. For example,
                        // "DALVIRIX ZTH Serial Port (COM12)" gives "COM12"; a caption without one
                        // gives no port.
                        Match m = Regex.Match(caption, @".*\((COM\d+)\)$");
                        if (m.Success)
                        {
                            string portName = m.Groups[1].Value;
                            ports.Add(portName);
                        }
                    }
                }

                // Sorted so that the same ports found in a different order compare equal in the
                // ZthPorts setter.
                ports.Sort(new ComPortComparer());
            }

            // Posted after the lock is released. Each scan hands over a new list, so the UI thread
            // never shares it with a running scan.
            m_syncContext.Post((state) =>
            {
                this.ZthPorts = state as List<string>;
            }, ports);
        }

        /// <summary>
        /// Method initiating the scan for the ZTH driver version.
        /// </summary>
        public void ScanInstalledZTHDriver()
        {
            Version driverVersion = GetDriverSoftwareVersion();

            InstalledDriverVersion = driverVersion;
            // A null version means no driver was found.
            IsDriverInstalled = driverVersion != null;
        }
        #endregion

        #region interface ServiceIfc
        /// <summary>
        /// initialize references to other services.
        /// </summary>
        /// <param name="locator"></param>
        public void OnSetup(ServiceLocator locator)
        { }
        #endregion
    }
}
