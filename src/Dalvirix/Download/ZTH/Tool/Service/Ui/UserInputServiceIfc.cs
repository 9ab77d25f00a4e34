/*
 * Exposes the commands for starting a download, reacting to a COM port change and terminating,
 * plus the start flag and the selected port, with property-change notifications.
 */
using System.ComponentModel;
using System.Windows.Input;

namespace Dalvirix.Download.ZTH.Tool.Service.Ui
{
	public interface UserInputServiceIfc : ServiceIfc, INotifyPropertyChanged
	{
		DownloadCommandAbs StartDownloadCommand { get; }
        ICommand ComPortChangedCommand { get; }
        DownloadCommandAbs TerminateApplicationCommand { get; }

		bool IsStartDownload { get; set; }
		/// <summary>
		/// Read-only here, so consumers of this interface cannot change the selected port.
		/// </summary>
		string SelectedComPort { get; }
	}
}
