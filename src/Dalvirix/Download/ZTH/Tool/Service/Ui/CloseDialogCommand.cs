/*
 * Command that runs the base execution step and then closes the window it was given at
 * construction.
 */
using System.Windows;
namespace Dalvirix.Download.ZTH.Tool.Service.Ui
{
	internal class CloseDialogCommand : DownloadCommandAbs
	{
		private readonly Window m_dialogToClose;

		public CloseDialogCommand(Window dialogToClose)
		{
			m_dialogToClose = dialogToClose;
		}

		protected override void OnExecuteCommand(object parameter)
		{
			base.OnExecuteCommand(parameter);
			m_dialogToClose.Close();
		}
	}
}
