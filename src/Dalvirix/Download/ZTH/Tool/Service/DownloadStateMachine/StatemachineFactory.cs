/*
 * Builds the download tool's state machine: it creates one object per state, handing each the
 * services it needs from the ServiceLocator, registers them by Id, then attaches guarded
 * transitions and picks the initial state by name. Most paths end back at device scanning, while
 * the driver-install and admin-rights paths end in the shutdown state. The finished machine is
 * exposed through the StateMachine property. The factory keeps the download-in-progress and scan
 * states in a disposable list and disposes them in Dispose, so callers dispose the factory rather
 * than those states.
 */
namespace Dalvirix.Download.ZTH.Tool.Service.DownloadStateMachine
{
   using System;
   using System.Collections.Generic;

   using Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition;
   using Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState;

   using Welvirel.Base.Util;

   public class StatemachineFactory : IDisposable
   {
      /// <summary>
      /// Wait before the download-ended dialog once a download succeeded: 1000 ms, one second,
      /// turned into a TimeSpan for the TimeoutCondition below.
      /// </summary>
      private const int RESTART_FIRMWARE_TIMEOUT_MS = 1000;
      /// <summary>
      /// Window handed to ZthAttachTimeoutCondition, which guards the move from scanning to the
      /// attach-device prompt: 10000 ms, ten seconds.
      /// </summary>
      private const int OS_REGISTER_ATTACHED_DEVICE_TIMEOUT_MS = 10000;

      private readonly StateMachine m_stateMachine;
      /// <summary>
      /// States disposed together with the factory; filled at the end of the constructor.
      /// </summary>
      private readonly List<IDisposable> m_disposables;

      public StateMachine StateMachine
      {
         get
         {
            return this.m_stateMachine;
         }
      }

      /// <summary>
      /// Starts from the state named "CheckDriverVersionState"; that string must equal the Id of a
      /// registered state, or the lookup in the other constructor throws.
      /// </summary>
      public StatemachineFactory(ServiceLocator serviceLocator)
         : this("CheckDriverVersionState", serviceLocator)
      {
         
      }

      /// <summary>
      /// initialState is a state Id, not a type name; the locator's service properties are read
      /// once here and passed into the states and conditions.
      /// </summary>
      public StatemachineFactory(string initialState, ServiceLocator serviceLocator)
      {
         // Used only to resolve initialState; Dictionary.Add throws ArgumentException if two
         // states report the same Id.
         Dictionary<string, State> states = new Dictionary<string, State>();

         CheckDriverVersionState checkDriverVersionState = new CheckDriverVersionState();
         CheckFirmwareVersionState checkFirmwareVersionState = new CheckFirmwareVersionState();
         DownloadInProgressState downloadInProgressState = new DownloadInProgressState(serviceLocator.DownloadProcessService);
         InstallZthDriverState installZthDriverState = new InstallZthDriverState(serviceLocator.ZthDriverInstallerService);
         NewDriverInstallNeededState newDriverInstallNeededState = new NewDriverInstallNeededState();
         ScanZthDevicesState scanZthDevicesState = new ScanZthDevicesState(serviceLocator.UserInputService, serviceLocator.ZthDriverService);
         ShowAdminRightsRequiredState showAdminRightsRequiredState = new ShowAdminRightsRequiredState(serviceLocator.DialogService);
         ShowAttachZthDeviceState showAttachZthDeviceState = new ShowAttachZthDeviceState(serviceLocator.DialogService);
         ShowDetachZthDeviceState showDetachZthDeviceState = new ShowDetachZthDeviceState(serviceLocator.DialogService);
         ShowDeviceVersionNewerState showDeviceVersionNewerState = new ShowDeviceVersionNewerState(serviceLocator.DialogService, serviceLocator.DownloadLibraryService, serviceLocator.DownloadProcessService);
         ShowDownloadEndedState showDownloadEndedState = new ShowDownloadEndedState(serviceLocator.DialogService, serviceLocator.AppFirmwareService, serviceLocator.DownloadLibraryService);
         ShowDownloadFailedState showDownloadFailedState = new ShowDownloadFailedState(serviceLocator.DialogService, serviceLocator.DownloadLibraryService, serviceLocator.DownloadProcessService);
         ShowDriverInstallationFailedState showDriverInstallationFailedState = new ShowDriverInstallationFailedState(serviceLocator.DialogService);
         ShowDriverInstallationSuccessfulState showDriverInstallationSuccessfulState = new ShowDriverInstallationSuccessfulState(serviceLocator.DialogService);
         ShutdownState shutdownState = new ShutdownState();
         WaitRestartFirmwareState waitRestartFirmwareState = new WaitRestartFirmwareState();

         states.Add(checkDriverVersionState.Id, checkDriverVersionState);
         states.Add(checkFirmwareVersionState.Id, checkFirmwareVersionState);
         states.Add(showDownloadEndedState.Id, showDownloadEndedState);
         states.Add(showDownloadFailedState.Id, showDownloadFailedState);
         states.Add(downloadInProgressState.Id, downloadInProgressState);
         states.Add(installZthDriverState.Id, installZthDriverState);
         states.Add(newDriverInstallNeededState.Id, newDriverInstallNeededState);
         states.Add(scanZthDevicesState.Id, scanZthDevicesState);
         states.Add(showAdminRightsRequiredState.Id, showAdminRightsRequiredState);
         states.Add(showAttachZthDeviceState.Id, showAttachZthDeviceState);
         states.Add(showDetachZthDeviceState.Id, showDetachZthDeviceState);
         states.Add(showDeviceVersionNewerState.Id, showDeviceVersionNewerState);
         states.Add(showDriverInstallationFailedState.Id, showDriverInstallationFailedState);
         states.Add(showDriverInstallationSuccessfulState.Id, showDriverInstallationSuccessfulState);
         states.Add(shutdownState.Id, shutdownState);
         states.Add(waitRestartFirmwareState.Id, waitRestartFirmwareState);

         // Setup Transitions
         checkDriverVersionState.AddTransition(new Transition(new DriverUpToDateCondition(serviceLocator.ZthDriverService, serviceLocator.ZthDriverInstallerService), scanZthDevicesState));
         // With the line above: an up-to-date driver goes straight to scanning, while a missing
         // driver or a newer available driver both lead to NewDriverInstallNeededState.
         checkDriverVersionState.AddTransition(new Transition(new NoDriverInstalledCondition(serviceLocator.ZthDriverService), newDriverInstallNeededState));
         checkDriverVersionState.AddTransition(new Transition(new NewerDriverAvailableCondition(serviceLocator.ZthDriverService, serviceLocator.ZthDriverInstallerService), newDriverInstallNeededState));

         // An invalid version, or a device version older than or equal to the application
         // firmware, starts the download; a newer device version shows a dialog whose confirmation
         // returns to scanning, not to downloading.
         checkFirmwareVersionState.AddTransition(new Transition(new VersionInvalidCondition(serviceLocator.DownloadLibraryService), downloadInProgressState));
         checkFirmwareVersionState.AddTransition(new Transition(new VersionOnDeviceNewerCondition(serviceLocator.DownloadLibraryService, serviceLocator.AppFirmwareService), showDeviceVersionNewerState));
         checkFirmwareVersionState.AddTransition(new Transition(new VersionOnDeviceOlderOrEqualCondition(serviceLocator.DownloadLibraryService, serviceLocator.AppFirmwareService), downloadInProgressState));

         // A failed download shows an error dialog and then rescans; a successful one first waits
         // for the firmware restart.
         downloadInProgressState.AddTransition(new Transition(new DownloadErrorCondition(serviceLocator.DownloadLibraryService), showDownloadFailedState));
         downloadInProgressState.AddTransition(new Transition(new DownloadSuccessfulCondition(serviceLocator.DownloadLibraryService), waitRestartFirmwareState));

         // Both install outcomes show a dialog, and confirming either leads to shutdown (see
         // below).
         installZthDriverState.AddTransition(new Transition(new InstallFailedCondition(serviceLocator.ZthDriverInstallerService), showDriverInstallationFailedState));
         installZthDriverState.AddTransition(new Transition(new InstallSuccessfulCondition(serviceLocator.ZthDriverInstallerService), showDriverInstallationSuccessfulState));

         // Installing needs admin rights: without them a notice is shown and the tool shuts down;
         // with them an attached ZTH device must be detached (via dialog) before the install
         // starts, and a detached one goes straight to installing.
         newDriverInstallNeededState.AddTransition(new Transition(new AdminRightsMissingCondition(serviceLocator.UacService), showAdminRightsRequiredState));
         newDriverInstallNeededState.AddTransition(new Transition(new AdminRightsAvailableAndZthAttachedCondition(serviceLocator.ZthDriverService, serviceLocator.UacService), showDetachZthDeviceState));
         newDriverInstallNeededState.AddTransition(new Transition(new AdminRightsAvailableAndZthNotAttachedCondition(serviceLocator.ZthDriverService, serviceLocator.UacService), installZthDriverState));

         // Trace: once ZthAttachTimeoutCondition reports the 10 s window elapsed, the attach
         // prompt appears and its confirmation returns here; a start request from user input moves
         // on to the firmware check.
         scanZthDevicesState.AddTransition(new Transition(new ZthAttachTimeoutCondition(serviceLocator.ZthDriverService, serviceLocator.DateTimeService, TimeSpan.FromMilliseconds(OS_REGISTER_ATTACHED_DEVICE_TIMEOUT_MS)), showAttachZthDeviceState));
         scanZthDevicesState.AddTransition(new Transition(new StartDownloadCondition(serviceLocator.UserInputService), checkFirmwareVersionState));

         // Every dialog state leaves only through DialogConfirmedCondition: admin-rights and both
         // install-result dialogs go to shutdown, detach continues to installation, and the rest
         // return to scanning.
         showAdminRightsRequiredState.AddTransition(new Transition(new DialogConfirmedCondition(serviceLocator.DialogService), shutdownState));
         showAttachZthDeviceState.AddTransition(new Transition(new DialogConfirmedCondition(serviceLocator.DialogService), scanZthDevicesState));
         showDetachZthDeviceState.AddTransition(new Transition(new DialogConfirmedCondition(serviceLocator.DialogService), installZthDriverState));
         showDeviceVersionNewerState.AddTransition(new Transition(new DialogConfirmedCondition(serviceLocator.DialogService), scanZthDevicesState));
         showDownloadEndedState.AddTransition(new Transition(new DialogConfirmedCondition(serviceLocator.DialogService), scanZthDevicesState));
         showDownloadFailedState.AddTransition(new Transition(new DialogConfirmedCondition(serviceLocator.DialogService), scanZthDevicesState));
         showDriverInstallationFailedState.AddTransition(new Transition(new DialogConfirmedCondition(serviceLocator.DialogService), shutdownState));
         showDriverInstallationSuccessfulState.AddTransition(new Transition(new DialogConfirmedCondition(serviceLocator.DialogService), shutdownState));

         // One instance is shared: it guards the only transition out of waitRestartFirmwareState
         // and is also handed to that state through its TimeoutCondition property.
         TimeoutCondition restartFirmwareTimeout = new TimeoutCondition(serviceLocator.DateTimeService, TimeSpan.FromMilliseconds(RESTART_FIRMWARE_TIMEOUT_MS));
         waitRestartFirmwareState.AddTransition(new Transition(restartFirmwareTimeout, showDownloadEndedState));
         waitRestartFirmwareState.TimeoutCondition = restartFirmwareTimeout;

         // Transitions live on the State objects, so the machine only needs its starting state.
         this.m_stateMachine = new StateMachine();
         // Throws KeyNotFoundException if initialState is not one of the Ids registered above.
         this.m_stateMachine.InitialState = states[initialState];

         // Only these two states are tracked for disposal.
         this.m_disposables = new List<IDisposable>();
         m_disposables.Add(downloadInProgressState);
         m_disposables.Add(scanZthDevicesState);
      }

      ~StatemachineFactory()
      {
         // Dispose(false) releases nothing here; the tracked states are disposed only through
         // Dispose().
         this.Dispose(false);
      }

      protected virtual void Dispose(bool disposing)
      {
         if (disposing)
         {
            // Disposes in the order added, download state first, then scan state; SuppressFinalize
            // then skips the finalizer.
            this.m_disposables.ForEach((d) => d.Dispose());
            GC.SuppressFinalize(this);
         }
      }

      public void Dispose()
      {
         this.Dispose(true);
      }
   }
}
