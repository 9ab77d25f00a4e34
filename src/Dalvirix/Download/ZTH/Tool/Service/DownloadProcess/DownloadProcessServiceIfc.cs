using System.ComponentModel;

namespace Dalvirix.Download.ZTH.Tool.Service.DownloadProcess
{
    /// <summary>
    /// Drives one download of the bundled firmware and reports its progress.
    /// </summary>
    public interface DownloadProcessServiceIfc : ServiceIfc, INotifyPropertyChanged
    {
        bool IsDownloadInProgress { get; set; }

        /// <summary>Progress of the running download, from 0 to 1.</summary>
        double DownloadProgress { get; }

        bool StartDownload(string comPortName);

        /// <summary>Advances the running download by one step.</summary>
        void RunDownload();
    }
}
