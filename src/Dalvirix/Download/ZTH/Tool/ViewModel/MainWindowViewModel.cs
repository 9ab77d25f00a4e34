/*
 * View model for the main window that takes the services and user commands from the service
 * locator for binding, and maintains CanSelectComPort. That flag is true only while a ZTH device
 * is attached and the state machine is in ScanZthDevicesState. It is computed in the constructor
 * and recomputed whenever the driver or the state machine reports a relevant property change.
 */
using System.ComponentModel;
using System.Windows.Input;
using Dalvirix.Download.ZTH.Tool.Service;
using Dalvirix.Download.ZTH.Tool.Service.AppFirmware;
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Dalvirix.Download.ZTH.Tool.Service.DownloadProcess;
using Dalvirix.Download.ZTH.Tool.Service.DownloadStateMachine;
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Welvirel.Base.Util;
namespace Dalvirix.Download.ZTH.Tool.ViewModel
{
	internal class MainWindowViewModel : INotifyPropertyChanged
	{
		private bool m_canSelectComPort;

		public ICommand StartDownloadCommand { get; private set; }

		public ICommand ComPortChangedCommand { get; private set; }

		public AppFirmwareServiceIfc AppFirmwareService { get; private set; }

		public DownloadLibraryServiceIfc DownloadLibraryService { get; private set; }

		public DownloadProcessServiceIfc DownloadProcess { get; private set; }

		public StateMachineServiceIfc StateMachine { get; private set; }

		public UserInputServiceIfc UserInputService { get; private set; }

		public ZthDriverServiceIfc ZthDriver { get; private set; }

		public bool CanSelectComPort
		{
			get
			{
				return m_canSelectComPort;
			}
			private set
			{
				if (m_canSelectComPort != value)
				{
					m_canSelectComPort = value;
					PropertyChanged.RisePropertyChanged(this, "CanSelectComPort");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public MainWindowViewModel(ServiceLocator locator)
		{
			// Commands are taken from the user input service rather than created here.
			StartDownloadCommand = locator.UserInputService.StartDownloadCommand;
			ComPortChangedCommand = locator.UserInputService.ComPortChangedCommand;
			AppFirmwareService = locator.AppFirmwareService;
			DownloadLibraryService = locator.DownloadLibraryService;
			DownloadProcess = locator.DownloadProcessService;
			StateMachine = locator.StateMachineService;
			UserInputService = locator.UserInputService;
			ZthDriver = locator.ZthDriverService;
			StateMachine.PropertyChanged += OnPropertyChanged;
			ZthDriver.PropertyChanged += OnPropertyChanged;
			UpdateCanSelectComPort();
		}

		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// IsDriverInstalled does not enter the formula but still triggers a recompute, which
			// raises nothing because the setter only notifies on a change.
			bool driverInstalledChanged = sender == ZthDriver && e.PropertyName == "IsDriverInstalled";
			bool zthAttachedChanged = sender == ZthDriver && e.PropertyName == "IsZthAttached";
			bool stateChanged = sender == StateMachine && e.PropertyName == "CurrentStateId";
			if (driverInstalledChanged || zthAttachedChanged || stateChanged)
			{
				UpdateCanSelectComPort();
			}
		}

		private void UpdateCanSelectComPort()
		{
			// These are the same conditions as StartDownloadCommand.CanExecute without the port
			// selection, so the port can be chosen before a download can be started.
			CanSelectComPort = ZthDriver.IsZthAttached && StateMachine.CurrentStateId == "ScanZthDevicesState";
		}
	}
}
