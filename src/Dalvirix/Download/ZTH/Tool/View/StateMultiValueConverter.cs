/*
 * Turns three bound values, the state machine's current state name, the found ZTH devices and the
 * selected COM port, into the status line shown to the user. The state name picks one of five
 * fixed texts; only the device-scan state also looks at the device collection and the port, to
 * choose between scanning, selecting a port and pressing start. A wrong value count or an unknown
 * state falls back to the download-in-progress text, and ConvertBack throws, so the binding is
 * one-way.
 */
namespace Dalvirix.Download.ZTH.Tool.View
{
    #region usings

    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Globalization;
    using System.Windows.Data;

    #endregion

    [TypeConverter(typeof(string))]
    internal class StateMultiValueConverter : IMultiValueConverter
    {
        #region Constants

        /// <summary>
        /// Status texts; several states share each one, e.g. every driver-related state shows
        /// CHECK_DRIVER_VERSION.
        /// </summary>
        private const string CHECK_DRIVER_VERSION = "Check driver version ...";
        private const string SCAN_FOR_DEVICES = "Scan for Devices ...";
        private const string SELECT_DEVICE_PORT = "Select device (port)";
        private const string PRESS_START = "Press start to begin download";
        private const string DOWNLOAD_IN_PROGRESS = "Download in Progress ...";
        #endregion

        #region IMultiValueConverter Members

        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Every branch below overwrites this with a constant, so an empty string is never
            // returned.
            string result = string.Empty;

            // Values must come in the order state name, device collection, selected port; any
            // other count yields DOWNLOAD_IN_PROGRESS.
            if (values.Length == 3)
            {
                // Retreive values
                var currentState = String.IsNullOrEmpty(values[0] as string) ? string.Empty : values[0] as string; 
                // A value that is not enumerable becomes null through as and then counts as no
                // devices.
                var zthDevices = values[1] as IEnumerable;
                // Only compared with null, so any non-null object, even an empty string, counts as
                // a selected port.
                var selectedComPort = values[2];

                // Result is based upon current state
                switch (currentState)
                {
                        // Check Driver Version
                    case "CheckDriverVersionState":
                        result = CHECK_DRIVER_VERSION;
                        break;

                        // Check Firmware Version
                    case "CheckFirmwareVersionState":
                        result = DOWNLOAD_IN_PROGRESS;
                        break;

                        // Download in Progress
                    case "DownloadInProgressState":
                        result = DOWNLOAD_IN_PROGRESS;
                        break;

                        // Install Driver
                    case "InstallZthDriverState":
                        // Labels are matched exactly and case-sensitively against the name each
                        // state passes to its base constructor, as InstallZthDriverState does; an
                        // unmatched name takes the default text.
                        result = CHECK_DRIVER_VERSION;
                        break;

                        // Install Driver
                    case "NewDriverInstallNeededState":
                        result = CHECK_DRIVER_VERSION;
                        break;

                        // Scan For Devices
                    case "ScanZthDevicesState":
                        // A fresh enumerator's MoveNext tells whether at least one device exists:
                        // one device with a port gives PRESS_START, one device with a null port
                        // gives SELECT_DEVICE_PORT, and no devices gives SCAN_FOR_DEVICES whatever
                        // the port.
                        if (zthDevices != null && zthDevices.GetEnumerator().MoveNext())
                        {
                            if (selectedComPort != null)
                            {
                                result = PRESS_START;
                            }
                            else
                            {
                                result = SELECT_DEVICE_PORT;
                            }
                        }
                        else
                        {
                            result = SCAN_FOR_DEVICES;
                        }

                        break;

                        // Show Admin Rights
                    case "ShowAdminRightsRequiredState":
                        result = CHECK_DRIVER_VERSION;
                        break;

                        // Attach
                    case "ShowAttachZthDeviceState":
                        // The attach prompt reuses the scan text.
                        result = SCAN_FOR_DEVICES;
                        break;

                         // Detach
                    case "ShowDetachZthDeviceState":
                        result = CHECK_DRIVER_VERSION;
                        break;

                        // Device Version Newer
                    case "ShowDeviceVersionNewerState":
                        result = DOWNLOAD_IN_PROGRESS;
                        break;

                        // Download Ended
                    case "ShowDownloadEndedState":
                        result = DOWNLOAD_IN_PROGRESS;
                        break;

                        // Download Failed
                    case "ShowDownloadFailedState":
                        result = DOWNLOAD_IN_PROGRESS;
                        break;

                        // Driver Install Successful
                    case "ShowDriverInstallationSuccessfulState":
                        result = CHECK_DRIVER_VERSION;
                        break;

                        // Driver Install Failed 
                    case "ShowDriverInstallationFailedState":
                        result = CHECK_DRIVER_VERSION;
                        break;


                        // Tool Shutdown
                    case "ShutdownState":
                        result = DOWNLOAD_IN_PROGRESS;
                        break;

                        // After Download - Wait For Restart
                    case "WaitRestartFirmwareState":
                        result = DOWNLOAD_IN_PROGRESS;
                        break;

                        // Default
                    default:
                        // Also reached by a null or non-string state, which becomes an empty
                        // string above.
                        result = DOWNLOAD_IN_PROGRESS;
                        break;
                }
            }
            else
            {
                result = DOWNLOAD_IN_PROGRESS;
            }

            return result;
        }

        public object[] ConvertBack(
            object value, 
            Type[] targetTypes, 
            object parameter, 
            CultureInfo culture)
        {
            // Status text cannot be turned back into state, devices and port.
            throw new NotSupportedException();
        }

        #endregion
    }
}
