/*
 * Lists every dialog a dialog service can be asked to show by identifier, covering admin rights,
 * driver installation, device attach and detach, and download results.
 */
namespace Dalvirix.Download.ZTH.Tool.Service.Ui
{
	/// <summary>
	/// Identifies the available dialogs.
	/// </summary>
	public enum DialogId
	{
		ShowAdminRightsRequired,
		ShowDetachZthDevice,
		ShowDriverInstallationFailed,
		ShowDriverInstallationSuccessful,
		ShowAttachZthDevice,
		ShowDeviceVersionNewer,
		ShowDownloadFailed,
        ShowDownloadEndedWithExpectedApplicationProgrammed,
        ShowDownloadEndedWithUnexpectedApplicationProgrammed
	}
}
