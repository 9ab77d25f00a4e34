using System;
using System.Threading;
using Dalvirix.Download.ZTH.Tool.Service.DownloadProcess;
using Welvirel.Base.Util;
using Timer = System.Timers.Timer;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
    /// <summary>
    /// Advances the running download cyclically while the state is active.
    /// </summary>
    class DownloadInProgressState : State, IDisposable
    {
        /// <summary>
        /// Period of the download steps. A step that takes longer causes the following ticks to be
        /// skipped; see OnTimerTick.
        /// </summary>
        private const double DOWNLOAD_EXECUTION_INTERVAL_MS = 10.0;

        private readonly DownloadProcessServiceIfc m_downloadProcess;
        private readonly Timer m_timer;
        private readonly object m_syncObject;

        public DownloadInProgressState(DownloadProcessServiceIfc downloadProcess)
            : base("DownloadInProgressState")
        {
            m_downloadProcess = downloadProcess;

            m_timer = new Timer(DOWNLOAD_EXECUTION_INTERVAL_MS);
            m_timer.Stop();
            m_timer.Elapsed += OnTimerTick;

            m_syncObject = new object();
        }

        ~DownloadInProgressState()
        {
            Dispose(false);
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected internal override void OnEnterState(State predecessor)
        {
            base.OnEnterState(predecessor);
            m_timer.Start();
        }

        protected internal override void OnLeaveState(State nextState)
        {
            base.OnLeaveState(nextState);
            m_timer.Stop();
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (m_syncObject)
                {
                    m_timer.Dispose();
                }

                GC.SuppressFinalize(this);
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // A tick is dropped while the previous step still runs, so steps never overlap.
            if (Monitor.TryEnter(m_syncObject))
            {
                try
                {
                    m_downloadProcess.RunDownload();
                }
                finally
                {
                    Monitor.Exit(m_syncObject);
                }
            }
        }
    }
}
