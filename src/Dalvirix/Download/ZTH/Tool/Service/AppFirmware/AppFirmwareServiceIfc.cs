using System;
using System.IO;

namespace Dalvirix.Download.ZTH.Tool.Service.AppFirmware
{
    /// <summary>
    /// The application firmware bundled with the tool.
    /// </summary>
    public interface AppFirmwareServiceIfc : ServiceIfc
    {
        /// <summary>Version of the bundled firmware, taken from its file name.</summary>
        Version UpdateVersion { get; }

        /// <summary>The bundled S-record file.</summary>
        FileInfo UpdateDataFile { get; }
    }
}
