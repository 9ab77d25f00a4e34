/*
 * Builds and shows the tool's non-modal message dialogs and tracks whether the user confirmed the
 * most recent one. Both public ShowDialog overloads funnel into the private
 * ShowDialog(GenericDialog), which resets the confirmed flag, centres the window over the main
 * window and subscribes to the view model's confirm command. The DialogId overload fills a fresh
 * view model with a title, message and confirm command for each case, and two cases add update and
 * device version lines through UpdateVersions. OnSetup must run before any dialog that shows
 * versions, because it supplies the firmware and download library services those lines read.
 */
using System;
using System.Text;
using System.Windows;
using Dalvirix.Download.ZTH.Tool.ViewModel;
using Dalvirix.Download.ZTH.Tool.View;
using Dalvirix.Download.ZTH.Tool.Service.AppFirmware;
using System.Globalization;
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;

namespace Dalvirix.Download.ZTH.Tool.Service.Ui
{
    class DialogService : DialogServiceIfc
    {
        /// <summary>
        /// The confirm command currently subscribed; it is kept so its handler can be removed when
        /// the next dialog replaces it.
        /// </summary>
        DownloadCommandAbs m_confirmCommand;

        /// <summary>
        /// Set to false whenever a dialog is shown and to true when that dialog's confirm command
        /// runs, so it reflects only the latest dialog.
        /// </summary>
        bool m_isConfirmed;
        public bool IsDialogConfirmed
        {
            get { return m_isConfirmed; }
        }

        private AppFirmwareServiceIfc m_appFirmwareService;
        private DownloadLibraryServiceIfc m_downloadLibraryService;

        public DialogService()
        { }

        private void SetConfirmCommand(DownloadCommandAbs newActiveCommand)
        {
            // Unsubscribing the previous command stops a confirmation on an older dialog from
            // marking the newer dialog as confirmed.
            if (m_confirmCommand != null)
            {
                m_confirmCommand.CommandExecuted -= OnConfirmCommandExecuted;
            }
            m_confirmCommand = newActiveCommand;
            // A null confirm command is allowed; in that case nothing can set the flag for this
            // dialog.
            if (m_confirmCommand != null)
            {
                m_confirmCommand.CommandExecuted += OnConfirmCommandExecuted;
            }
        }

        /// <summary>
        /// Lets callers supply a prepared view model; its DialogConfirmCommand, possibly null, is
        /// the command that gets tracked.
        /// </summary>
        public void ShowDialog(GenericDialogViewModel viewModel)
        {
            GenericDialog dialog = new GenericDialog { ViewModel = viewModel };
            ShowDialog(dialog);
        }

        private void ShowDialog(GenericDialog dialog)
        {
            m_isConfirmed = false;

            dialog.ShowInTaskbar = false;
            dialog.Topmost = true;
            // Ties the dialog to the main window so that CenterOwner centres it over that window.
            dialog.Owner = Application.Current.MainWindow;
            dialog.WindowStartupLocation = WindowStartupLocation.CenterOwner;

            SetConfirmCommand(dialog.ViewModel.DialogConfirmCommand);
            // Show returns without waiting for the user, unlike Window.ShowDialog, so the
            // confirmed flag can only become true later, when the confirm command runs.
            dialog.Show();
        }
        private void OnConfirmCommandExecuted(Object sender, EventArgs e)
        {
            m_isConfirmed = true;
        }

        public void ShowDialog(DialogId dialogId)
        {
            GenericDialogViewModel viewModel = new GenericDialogViewModel();
            GenericDialog dialog = new GenericDialog { ViewModel = viewModel };

            // A DialogId with no matching case builds a dialog but never shows it.
            switch (dialogId)
            {
                case DialogId.ShowAdminRightsRequired:
                {
                    viewModel.Title = "Error";
                    viewModel.Message = "You need administrator rights to install new driver.";
                    viewModel.DialogConfirmCommand = new TerminateApplicationCommand();
                    ShowDialog(dialog);
                    break;
                }
                case DialogId.ShowDetachZthDevice:
                {
                    viewModel.Title = "Info";
                    viewModel.Message = "Please remove all ZTH devices to process driver installation. Installation might takes several minutes.";
                    viewModel.DialogConfirmCommand = new CloseDialogCommand(dialog);
                    ShowDialog(dialog);
                    break;
                }
                case DialogId.ShowDriverInstallationFailed:
                {
                    viewModel.Title = "Error";
                    viewModel.Message = "ZTH USB driver installation failed.";
                    viewModel.DialogConfirmCommand = new TerminateApplicationCommand();
                    ShowDialog(dialog);
                    break;
                }
                case DialogId.ShowDriverInstallationSuccessful:
                {
                    viewModel.Title = "Info";
                    viewModel.Message = "ZTH USB driver installation successful.";
                    viewModel.DetailMessage0 = "Procedure:\n1. Connect a ZTH device to the PC.\n2. Wait for \"Your device is ready to used\" notification.\n3. Then confirm and restart application.";
                    viewModel.DialogConfirmCommand = new TerminateApplicationCommand();
                    ShowDialog(dialog);
                    break;
                }
                case DialogId.ShowDeviceVersionNewer:
                {
                    viewModel.Title = "Error";
                    viewModel.Message = "The current device software is newer than the tool software.";
                    viewModel.DialogConfirmCommand = new CloseDialogCommand(dialog);
                    // Sets both version lines and replaces the confirm command with another
                    // CloseDialogCommand before the dialog is shown.
                    UpdateVersions(viewModel, dialog);
                    ShowDialog(dialog);
                    break;
                }
                case DialogId.ShowAttachZthDevice:
                {
                    viewModel.Title = "Info";
                    viewModel.Message = "Please connect a ZTH device to the PC and then quit this message.";
                    viewModel.DialogConfirmCommand = new CloseDialogCommand(dialog);
                    ShowDialog(dialog);
                    break;
                }
                case DialogId.ShowDownloadFailed:
                {
                    viewModel.Title = "Error";
                    viewModel.Message = "Error during download occurred.";
                    viewModel.DialogConfirmCommand = new CloseDialogCommand(dialog);
                    ShowDialog(dialog);
                    break;
                }

                case DialogId.ShowDownloadEndedWithExpectedApplicationProgrammed:
                {
                    viewModel.Title = "Info";
                    viewModel.Message = "Software download was successful.";
                    viewModel.DialogConfirmCommand = new CloseDialogCommand(dialog);
                    ShowDialog(dialog);
                    break;
                }

                case DialogId.ShowDownloadEndedWithUnexpectedApplicationProgrammed:
                {
                    viewModel.Title = "Error";
                    viewModel.Message = "Software download was successful. Programmed software version verification failed.";
                    // This case gets its confirm command only from UpdateVersions and assigns none
                    // itself.
                    UpdateVersions(viewModel, dialog);
                    ShowDialog(dialog);
                    break;
                }
            }
        }

        private void UpdateVersions(GenericDialogViewModel newViewModel, GenericDialog dialog)
        {
            VersionConverter versionConverter = new VersionConverter();
            Version softwareUpdateVersion = m_appFirmwareService.UpdateVersion;

            // The converter receives the version and the download library service as its two
            // values, with no target type or parameter. Its result is appended as text, so a null
            // result leaves only the label.
            newViewModel.DetailMessage0 = "Update Version: " + versionConverter.Convert(new Object[] { softwareUpdateVersion, m_downloadLibraryService }, null, null, CultureInfo.InvariantCulture);
            // Reads ApplicationFirmwareInfo without calling ReadApplicationFirmwareInfo first; the
            // download-ended state performs that read before it asks for this dialog.
            Version deviceVersion = m_downloadLibraryService.ApplicationFirmwareInfo;
            newViewModel.DetailMessage1 = "Device Version: " + versionConverter.Convert(new Object[] { deviceVersion, m_downloadLibraryService }, null, null, CultureInfo.InvariantCulture);
            newViewModel.DialogConfirmCommand = new CloseDialogCommand(dialog);
        }
        public void OnSetup(ServiceLocator locator)
        {
            m_appFirmwareService = locator.AppFirmwareService;
            m_downloadLibraryService = locator.DownloadLibraryService;
        }
    }
}
