using System;
using System.ComponentModel;
using System.Windows.Input;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.Service.Ui
{
    /// <summary>
    /// Holds what the user chose in the main window: the selected port and the start request.
    /// </summary>
    internal class UserInputService : UserInputServiceIfc
    {
        private string m_selectedComPort;

        public DownloadCommandAbs StartDownloadCommand { get; private set; }

        public ICommand ComPortChangedCommand { get; private set; }

        public DownloadCommandAbs TerminateApplicationCommand { get; private set; }

        /// <summary>
        /// Set once StartDownloadCommand has executed; ScanZthDevicesState clears it on entry.
        /// </summary>
        public bool IsStartDownload { get; set; }

        /// <summary>
        /// Set by the port selection of the main window.
        /// </summary>
        public string SelectedComPort
        {
            get
            {
                return m_selectedComPort;
            }
            set
            {
                if (m_selectedComPort != value)
                {
                    m_selectedComPort = value;
                    PropertyChanged.RisePropertyChanged(this, "SelectedComPort");
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnSetup(ServiceLocator locator)
        {
            StartDownloadCommand = new StartDownloadCommand(locator.DownloadProcessService, locator.StateMachineService, this, locator.ZthDriverService);
            StartDownloadCommand.CommandExecuted += OnStartDownloadCommandExecuted;
            ComPortChangedCommand = new ComPortChangedCommand(locator.DownloadLibraryService, this);
            TerminateApplicationCommand = new TerminateApplicationCommand();
        }

        private void OnStartDownloadCommandExecuted(object sender, EventArgs e)
        {
            IsStartDownload = true;
        }
    }
}
