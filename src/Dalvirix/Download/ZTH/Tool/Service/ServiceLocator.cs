/*
 * Holds one settable instance for each of ten service interfaces and, once all are assigned, hands
 * itself to every one of them through OnSetup. The properties must all be filled before Setup
 * runs; nothing checks them beforehand.
 */
using Dalvirix.Download.ZTH.Tool.Service;
using Dalvirix.Download.ZTH.Tool.Service.AppFirmware;
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Dalvirix.Download.ZTH.Tool.Service.OS;
using Dalvirix.Download.ZTH.Tool.Service.DownloadProcess;
using Dalvirix.Download.ZTH.Tool.Service.DownloadStateMachine;
using Dalvirix.Download.ZTH.Tool.Service.Ui;

namespace Dalvirix.Download.ZTH.Tool.Service
{
/// <summary>
/// The properties are plain auto-properties, so any of them can be replaced at any time, including
/// after Setup has run.
/// </summary>
public class ServiceLocator
{
    public AppFirmwareServiceIfc AppFirmwareService
    {
        get;
        set;
    }
    public DownloadLibraryServiceIfc DownloadLibraryService
    {
        get;
        set;
    }
    public DateTimeServiceIfc DateTimeService
    {
        get;
        set;
    }
    public DownloadProcessServiceIfc DownloadProcessService
    {
        get;
        set;
    }
    public StateMachineServiceIfc StateMachineService
    {
        get;
        set;
    }
    public UacServiceIfc UacService
    {   
        get;
        set;
    }
    public DialogServiceIfc DialogService
    {   
        get;
        set;
    }      
    public UserInputServiceIfc UserInputService
    {   
        get;
        set;
    }
    public Service.ZthDriver.ZthDriverServiceIfc ZthDriverService
    {   
        get;
        set;
    }
    public Service.ZthDriver.ZthDriverInstallerServiceIfc ZthDriverInstallerService
    {   
        get;
        set;
    }

    /// <summary>
    /// Calls OnSetup on each service in declaration order, passing this locator. An unassigned
    /// property throws NullReferenceException at its call, and the services before it will already
    /// have been set up.
    /// </summary>
    public void Setup()
    {
        AppFirmwareService.OnSetup(this);
        DownloadLibraryService.OnSetup(this);
        DateTimeService.OnSetup(this);
        DownloadProcessService.OnSetup(this);
        StateMachineService.OnSetup(this);
        UacService.OnSetup(this);
        DialogService.OnSetup(this);
        UserInputService.OnSetup(this);
        ZthDriverService.OnSetup(this);
        ZthDriverInstallerService.OnSetup(this);
    }
}

}
