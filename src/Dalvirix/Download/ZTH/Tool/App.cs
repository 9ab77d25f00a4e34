/*
 * Enforces a single running instance. The constructor tries to take a named, machine-wide mutex
 * and shuts the application down if another process already owns it. Dispose closes the mutex.
 */
using System.Windows;
using System;
using System.Threading;

namespace Dalvirix.Download.ZTH.Tool
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application, IDisposable
    {
        public const string APP_RUNNING_MUTEX_NAME = "ZthDownload.Mutex.ApplicationStarted";

        public App()
        {
            bool isUniqueApp;
            // Passing true requests initial ownership, and isUniqueApp comes back false when the
            // named mutex already existed.
            m_appRunningMutex = new Mutex(true, APP_RUNNING_MUTEX_NAME, out isUniqueApp);
            
            if (!isUniqueApp)
            {
                Shutdown();
            }
        }

        ~App()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_appRunningMutex.Close();
                GC.SuppressFinalize(this);
            }
        }

        public void Dispose()
        {
            Dispose(true);
        }

        private Mutex m_appRunningMutex;
    }
}
