using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Data;

namespace Dalvirix.Download.ZTH.Tool.View
{
    /// <summary>
    /// Value converter to generate a string representing the 
    /// application firmware version number of the attached ZTH device.
    /// </summary>
    [TypeConverter(typeof(Version))]
    public class VersionConverter : IMultiValueConverter
    {
        /// <summary>
        /// VersionConverter
        /// </summary>
        public VersionConverter()
        {
        }

        /// <summary>
        /// Implements the necessary conversion.
        /// </summary>
        /// <param name="values"></param>
        /// <param name="targetType"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            // Binding order matters: values[0] is the firmware version and values[1] the download
            // library service. Fewer than two values throws IndexOutOfRangeException.
            Version version = values[0] as Version;
            DownloadLibraryServiceIfc downloadLibService = values[1] as DownloadLibraryServiceIfc;
            string result = string.Empty;
            if (version != null && downloadLibService != null)
            {
                if (downloadLibService.IsValidApplicationVersion(version))
                {
                    // Invariant culture keeps the output independent of the UI language. For
                    // example, 3.7.42 gives "03.07-0042".
                    result = string.Format(CultureInfo.InvariantCulture, "{0:D2}.{1:D2}-{2:D4}", version.Major, version.Minor, version.Build);
                }
                else
                {
                    result = "Version invalid - please reconnect ZTH device.";
                }
            }
            else
            {
                // Shown while either binding is null or of another type, for example before the
                // first firmware read.
                result = "-";
            }

            return result;
        }

        /// <summary>
        /// Back conversion of the version string.
        /// </summary>
        /// <param name="value"></param>
        /// <param name="targetTypes"></param>
        /// <param name="parameter"></param>
        /// <param name="culture"></param>
        /// <returns></returns>
        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
