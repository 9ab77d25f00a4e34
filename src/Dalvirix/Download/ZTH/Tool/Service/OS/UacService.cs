/*
 * Reports whether the current process runs with administrator rights by checking the current
 * Windows identity against the built-in Administrator role; it is evaluated again on every read.
 */
using System.Security.Principal;

namespace Dalvirix.Download.ZTH.Tool.Service.OS
{
    internal class UacService : UacServiceIfc, ServiceIfc
    {
        public bool HasProcessAdminPriviledge
        {
            get
            {
                WindowsIdentity secIdentity = WindowsIdentity.GetCurrent();
                WindowsPrincipal principal = new WindowsPrincipal(secIdentity);
                return principal.IsInRole(WindowsBuiltInRole.Administrator);
            }
        }

        public void OnSetup(ServiceLocator locator)
        {
        }
    }
}
