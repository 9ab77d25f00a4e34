/*
 * Command that starts a download on the user's selected COM port. It is enabled only while a ZTH
 * device is attached, a port is selected and the state machine is in ScanZthDevicesState. It
 * listens to the three services' property changes and raises CanExecuteChanged only for the
 * properties that CanExecute reads.
 */
using System.ComponentModel;
using Dalvirix.Download.ZTH.Tool.Service.DownloadProcess;
using Dalvirix.Download.ZTH.Tool.Service.DownloadStateMachine;
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
namespace Dalvirix.Download.ZTH.Tool.Service.Ui
{
	internal class StartDownloadCommand : DownloadCommandAbs
	{
		private readonly DownloadProcessServiceIfc m_downloadProcess;

		private readonly StateMachineServiceIfc m_stateMachine;

		private readonly UserInputServiceIfc m_userInput;

		private readonly ZthDriverServiceIfc m_zthDriver;

		public StartDownloadCommand(DownloadProcessServiceIfc downloadProcess, StateMachineServiceIfc stateMachine, UserInputServiceIfc userInput, ZthDriverServiceIfc zthDriver)
		{
			m_downloadProcess = downloadProcess;
			m_stateMachine = stateMachine;
			m_userInput = userInput;
			m_zthDriver = zthDriver;
			stateMachine.PropertyChanged += OnPropertyChanged;
			userInput.PropertyChanged += OnPropertyChanged;
			zthDriver.PropertyChanged += OnPropertyChanged;
		}

		/// <summary>
		/// Other properties are ignored, so adding a new input to CanExecute also needs a matching
		/// branch here.
		/// </summary>
		private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (sender == m_stateMachine && e.PropertyName == "CurrentStateId")
			{
				OnCanExecuteChanged();
			}
			else if (sender == m_userInput && e.PropertyName == "SelectedComPort")
			{
				OnCanExecuteChanged();
			}
			else if (sender == m_zthDriver && e.PropertyName == "IsZthAttached")
			{
				OnCanExecuteChanged();
			}
		}

		public override bool CanExecute(object parameter)
		{
			return base.CanExecute(parameter) && m_zthDriver.IsZthAttached && !string.IsNullOrEmpty(m_userInput.SelectedComPort) && m_stateMachine.CurrentStateId == "ScanZthDevicesState";
		}

		protected override void OnExecuteCommand(object parameter)
		{
			base.OnExecuteCommand(parameter);
			// The boolean result is discarded; StartDownload itself returns false without acting
			// when a download is already in progress.
			m_downloadProcess.StartDownload(m_userInput.SelectedComPort);
		}
	}
}
