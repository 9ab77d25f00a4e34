/*
 * Dialog window that makes sure its view model's confirm command has run once the window closes. A
 * flag set from the command's CommandExecuting event records whether it already ran. Closing the
 * window without it executes the command with a null parameter.
 */
using System;
using System.Windows;
using Dalvirix.Download.ZTH.Tool.ViewModel;
namespace Dalvirix.Download.ZTH.Tool.View
{
	public partial class GenericDialog : Window
	{
		public static readonly DependencyProperty ViewModelProperty = DependencyProperty.Register("ViewModel", typeof(GenericDialogViewModel), typeof(GenericDialog));

		private bool m_commandExecuted;

		public GenericDialogViewModel ViewModel
		{
			get
			{
				return (GenericDialogViewModel)GetValue(ViewModelProperty);
			}
			set
			{
				SetValue(ViewModelProperty, value);
			}
		}

		public GenericDialog()
		{
			InitializeComponent();
			Closed += OnClosed;
			Loaded += OnLoaded;
		}

		private void OnClosed(object sender, EventArgs e)
		{
			if (!m_commandExecuted)
			{
				ViewModel.DialogConfirmCommand.Execute(null);
			}
			ViewModel.DialogConfirmCommand.CommandExecuting -= OnBeforeExecuteConfirmCommand;
		}

		private void OnLoaded(object sender, RoutedEventArgs e)
		{
			// ViewModel must already be set when the window loads; the handler is attached only
			// once because Loaded is unsubscribed right after.
			ViewModel.DialogConfirmCommand.CommandExecuting += OnBeforeExecuteConfirmCommand;
			Loaded -= OnLoaded;
		}

		private void OnBeforeExecuteConfirmCommand(object sender, EventArgs e)
		{
			m_commandExecuted = true;
		}
	}
}
