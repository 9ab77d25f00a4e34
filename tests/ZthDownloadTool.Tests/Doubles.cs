using System;
using System.Collections.Generic;
using System.ComponentModel;
using Dalvirix.Download.ZTH.Tool.Service;
using Dalvirix.Download.ZTH.Tool.Service.DownloadStateMachine;
using Dalvirix.Download.ZTH.Tool.Service.OS;
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Dalvirix.Download.ZTH.Tool.ViewModel;
using Welvirel.Base.Util;

namespace ZthDownloadTool.Tests
{
    // Small doubles for the services that only Windows has (registry, WMI, UAC, pnputil, windows).

    internal sealed class ZthDriverDouble : ZthDriverServiceIfc
    {
        private bool m_isZthAttached;

        public bool IsDriverInstalled { get; set; }
        public Version InstalledDriverVersion { get; set; }
        public ICollection<string> ZthPorts { get; } = new List<string>();

        public bool IsZthAttached
        {
            get { return m_isZthAttached; }
            set { m_isZthAttached = value; PropertyChanged.RisePropertyChanged(this, "IsZthAttached"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void ScanAttachedDevices() { }
        public void ScanInstalledZTHDriver() { }
        public void OnSetup(ServiceLocator locator) { }
    }

    internal sealed class UacDouble : UacServiceIfc
    {
        public bool HasProcessAdminPriviledge { get; set; }
        public void OnSetup(ServiceLocator locator) { }
    }

    internal sealed class DialogDouble : DialogServiceIfc
    {
        public List<DialogId> Shown { get; } = new List<DialogId>();
        public bool IsDialogConfirmed { get; private set; }

        public void ShowDialog(DialogId dialogId)
        {
            IsDialogConfirmed = false;
            Shown.Add(dialogId);
        }

        public void ShowDialog(GenericDialogViewModel viewModel) { }
        public void Confirm() { IsDialogConfirmed = true; }
        public void OnSetup(ServiceLocator locator) { }
    }

    internal sealed class DriverInstallerDouble : ZthDriverInstallerServiceIfc
    {
        public bool Succeeds { get; set; }
        public int InstallCount { get; private set; }
        public bool IsInstallationInProgress { get; private set; }
        public bool IsInstallationSuccessful { get; private set; }
        public Version InstallableDriverVersion { get; } = new Version(2, 12, 28, 0);

        public void InstallDriver()
        {
            InstallCount++;
            IsInstallationSuccessful = Succeeds;
        }

        public void OnSetup(ServiceLocator locator) { }
    }

    internal sealed class DateTimeDouble : DateTimeServiceIfc
    {
        public DateTime Now { get; set; } = new DateTime(2026, 12, 1);
        public void OnSetup(ServiceLocator locator) { }
    }

    /// <summary>Mirrors the id of the state machine that the factory built.</summary>
    internal sealed class StateMachineDouble : StateMachineServiceIfc
    {
        private string m_currentStateId = string.Empty;

        public string CurrentStateId
        {
            get { return m_currentStateId; }
            set { m_currentStateId = value; PropertyChanged.RisePropertyChanged(this, "CurrentStateId"); }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void StartStateMachine() { }
        public void OnSetup(ServiceLocator locator) { }
    }
}
