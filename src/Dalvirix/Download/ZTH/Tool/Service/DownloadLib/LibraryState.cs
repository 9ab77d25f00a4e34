namespace Dalvirix.Download.ZTH.Tool.Service.DownloadLib
{
    /// <summary>
    /// Summary of the native library's download state.
    /// </summary>
    public enum LibraryState
    {
        Idle,
        DownloadInProgress,
        DownloadSuccess,
        DownloadError
    }
}
