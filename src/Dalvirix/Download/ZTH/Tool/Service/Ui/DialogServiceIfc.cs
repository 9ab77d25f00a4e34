/*
 * Shows a dialog either from a predefined identifier or from a supplied view model, and exposes
 * whether it was confirmed.
 */
using Dalvirix.Download.ZTH.Tool.ViewModel;

namespace Dalvirix.Download.ZTH.Tool.Service.Ui
{
	public interface DialogServiceIfc : ServiceIfc
	{
		bool IsDialogConfirmed { get; }

		void ShowDialog(DialogId dialogId);

		void ShowDialog(GenericDialogViewModel viewModel);
	}
}
