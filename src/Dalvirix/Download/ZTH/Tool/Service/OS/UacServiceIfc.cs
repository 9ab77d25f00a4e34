namespace Dalvirix.Download.ZTH.Tool.Service.OS
{
    /// <summary>
    /// Tells whether the process runs with the rights to install a driver.
    /// </summary>
    public interface UacServiceIfc : ServiceIfc
    {
        bool HasProcessAdminPriviledge { get; }
    }
}
