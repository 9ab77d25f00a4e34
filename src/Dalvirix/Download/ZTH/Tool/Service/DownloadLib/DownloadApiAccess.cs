using System;
using System.Runtime.InteropServices;

using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.Service.DownloadLib
{
    /// <summary>
    /// Managed side of the native download library. Strings cross as ANSI char*, and the packed
    /// classes of <see cref="DownloadApiNativeMethods"/> are copied to unmanaged memory and read
    /// back from it. The library is initialized to throw on failure, which arrives here as an
    /// SEHException: calls that return bool then return false, the others raise
    /// <see cref="DownloadExceptionEvent"/>.
    /// </summary>
    public static class DownloadApiAccess
    {
        /// <summary>
        /// Raised with the exception of a failed library call that has no result to report it.
        /// </summary>
        public static event EventHandler<EventArgs<Exception>> DownloadExceptionEvent;

        public static bool InitLib(string targetSettingsFile)
        {
            IntPtr pTargetSettings = Marshal.StringToHGlobalAnsi(targetSettingsFile);
            try
            {
                DownloadApiNativeMethods.InitLib(pTargetSettings, true);
                return true;
            }
            catch (SEHException)
            {
                return false;
            }
            finally
            {
                Marshal.FreeHGlobal(pTargetSettings);
            }
        }

        public static void CleanUpLib()
        {
            Call(DownloadApiNativeMethods.CleanUpLib);
        }

        public static bool ProcessSRecordFile(int productId, string sRecordFile)
        {
            IntPtr pSrecFile = Marshal.StringToHGlobalAnsi(sRecordFile);
            try
            {
                return DownloadApiNativeMethods.ProcessSRecordFile((byte)productId, pSrecFile) == DownloadApiNativeMethods.CONVERT_STATE.CONVERT_SUCCESSFUL;
            }
            catch (SEHException)
            {
                return false;
            }
            finally
            {
                Marshal.FreeHGlobal(pSrecFile);
            }
        }

        public static void SetMpSettings(DownloadApiNativeMethods.MpSettings mpSettings)
        {
            Call(() => CallWithStructure(mpSettings, DownloadApiNativeMethods.SetMpSettings));
        }

        public static bool SetDownloadOptions(DownloadApiNativeMethods.DownloadSettings downloadSettings)
        {
            try
            {
                CallWithStructure(downloadSettings, DownloadApiNativeMethods.SetDownloadSettings);
                return true;
            }
            catch (SEHException)
            {
                return false;
            }
        }

        public static void StartDownload()
        {
            Call(DownloadApiNativeMethods.StartDownload);
        }

        public static void AbortDownload()
        {
            Call(DownloadApiNativeMethods.AbortDownload);
        }

        public static void RunDownload()
        {
            Call(DownloadApiNativeMethods.RunDownload);
        }

        public static ushort GetSectorCount()
        {
            ushort sectorCount = 0;
            Call(() => sectorCount = DownloadApiNativeMethods.GetSectorCount());
            return sectorCount;
        }

        public static DownloadApiNativeMethods.DownloadStateInfo GetDownloadStateInfo()
        {
            DownloadApiNativeMethods.DownloadStateInfo stateInfo = new DownloadApiNativeMethods.DownloadStateInfo();
            Call(() => CallWithStructure(stateInfo, DownloadApiNativeMethods.GetDownloadStateInfo));
            return stateInfo;
        }

        public static DownloadApiNativeMethods.FirmwareInfo ReadApplicationFirmwareInfo()
        {
            DownloadApiNativeMethods.FirmwareInfo firmwareInfo = new DownloadApiNativeMethods.FirmwareInfo();
            Call(() => CallWithStructure(firmwareInfo, DownloadApiNativeMethods.ReadApplicationFirmwareInfo));
            return firmwareInfo;
        }

        /// <summary>
        /// Runs a library call and hands a library failure to the DownloadExceptionEvent listeners.
        /// </summary>
        private static void Call(Action nativeCall)
        {
            try
            {
                nativeCall();
            }
            catch (SEHException exception)
            {
                EventHandler<EventArgs<Exception>> handler = DownloadExceptionEvent;
                if (handler != null)
                {
                    handler(null, new EventArgs<Exception>(exception));
                }
            }
        }

        /// <summary>
        /// Copies the packed structure to unmanaged memory of its size, passes that to the library
        /// and reads the structure back from it, so the library can fill it in.
        /// </summary>
        private static void CallWithStructure(object structure, Action<IntPtr> nativeCall)
        {
            IntPtr pStructure = Marshal.AllocHGlobal(Marshal.SizeOf(structure));
            try
            {
                Marshal.StructureToPtr(structure, pStructure, false);
                nativeCall(pStructure);
                Marshal.PtrToStructure(pStructure, structure);
            }
            finally
            {
                Marshal.FreeHGlobal(pStructure);
            }
        }
    }
}
