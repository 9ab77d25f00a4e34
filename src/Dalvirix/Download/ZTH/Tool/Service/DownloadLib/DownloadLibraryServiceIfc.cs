using System;
using System.ComponentModel;

namespace Dalvirix.Download.ZTH.Tool.Service.DownloadLib
{
    /// <summary>
    /// The native download library as seen by the states, conditions, commands and views.
    /// </summary>
    public interface DownloadLibraryServiceIfc : ServiceIfc, INotifyPropertyChanged, IDisposable
    {
        /// <summary>Firmware version last read from the device; null when no port is selected.</summary>
        Version ApplicationFirmwareInfo { get; set; }

        LibraryState LibraryState { get; }

        ushort NrOfSectorsToDownload { get; }

        ushort NrOfSectorsAlreadyDownloaded { get; }

        void AbortDownload();

        bool IsValidApplicationVersion(Version versionToCompare);

        void ReadApplicationFirmwareInfo();

        void RunDownload();

        bool SetComPortSettings(string comPortName);

        void StartDownload();
    }
}
