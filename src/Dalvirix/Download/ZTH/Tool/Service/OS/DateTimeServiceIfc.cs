using System;

namespace Dalvirix.Download.ZTH.Tool.Service.OS
{
    /// <summary>
    /// Source of the current time for timeouts.
    /// </summary>
    public interface DateTimeServiceIfc : ServiceIfc
    {
        DateTime Now { get; }
    }
}
