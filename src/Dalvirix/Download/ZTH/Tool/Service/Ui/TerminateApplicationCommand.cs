using System.Windows;

namespace Dalvirix.Download.ZTH.Tool.Service.Ui
{
    /// <summary>
    /// Shuts the application down once the base handling has run.
    /// </summary>
    internal class TerminateApplicationCommand : DownloadCommandAbs
    {
        protected override void OnExecuteCommand(object parameter)
        {
            base.OnExecuteCommand(parameter);
            Application.Current.Shutdown();
        }
    }
}
