using System;
using System.Threading;
using System.Timers;
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;
using Welvirel.Base.Util;
using Timer = System.Timers.Timer;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
    /// <summary>
    /// Macro providing the possibility to scan for known ZTH device attached to the host.
    /// </summary>
    class ScanZthDevicesState : State, IDisposable
    {
        #region -- interface IDisposable --
        /// <summary>
        /// Implementation of the IDisposable interface.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
        }
        #endregion

        /// <summary>
        /// Polling period. A scan that takes longer than this causes the following ticks to be
        /// skipped; see OnTimerTick.
        /// </summary>
        private const double SCAN_EXECUTION_INTERVAL_MS = 150.0;

        private readonly UserInputServiceIfc m_userInput;
        private readonly ZthDriverServiceIfc m_zthDriver;
        private readonly Timer m_timer;
        private readonly object m_syncObject;

        /// <summary>
        /// Constructor of the service class.
        /// </summary>
        /// <param name="userInput">
        /// Service instance reference to the user input service instance
        /// </param>
        /// <param name="zthDriver">
        /// Service instance reference to the ZTH driver service instance
        /// </param>
        public ScanZthDevicesState(UserInputServiceIfc userInput, ZthDriverServiceIfc zthDriver)
            : base("ScanZthDevicesState")
        {
            m_userInput = userInput;
            m_zthDriver = zthDriver;

            // System.Timers.Timer raises Elapsed on thread pool threads, not on the UI thread.
            m_timer = new Timer(SCAN_EXECUTION_INTERVAL_MS);
            m_timer.Stop();
            m_timer.Elapsed += OnTimerTick;

            m_syncObject = new object();
        }

        /// <summary>
        /// Destructor.
        /// </summary>
        ~ScanZthDevicesState()
        {
            Dispose(false);
        }

        /// <summary>
        /// From State base class: 
        /// Base method provided by the state class in order to perform special activities
        /// after the state enter.
        /// </summary>
        /// <param name="predecessor"></param>
        protected internal override void OnEnterState(State predecessor)
        {
            base.OnEnterState(predecessor);

            // Cleared on entry so that a start request set before entering this state is not acted
            // on.
            m_userInput.IsStartDownload = false;

            // initiate to start cyclic task
            m_timer.Start();
        }

        /// <summary>
        /// Stops the cyclic device scan when the state is left.
        /// </summary>
        /// <param name="nextState"></param>
        protected internal override void OnLeaveState(State nextState)
        {
            base.OnLeaveState(nextState);
            // Elapsed can still fire once after Stop, so a scan may run shortly after the state is
            // left.
            m_timer.Stop();
        }

        /// <summary>
        /// Actually disposes stuff - and is called by the destructor and the
        /// IDisposable::Dispose method.
        /// </summary>
        /// <param name="disposing">
        /// boolean telling us whether this is a call from Dispose() or a
        /// call from the destructor.
        /// </param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // dispose managed resources
                lock (m_syncObject)
                {
                    // Disposing inside the lock waits for a running tick to finish first.
                    m_timer.Dispose();
                }

                // suppress unnecessary call of destructor, as we have done our cleanup job here.
                GC.SuppressFinalize(this);
            }
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            // TryEnter drops the tick instead of queueing it while the previous scan still holds
            // the lock, so slow scans never pile up.
            if (Monitor.TryEnter(m_syncObject))
            {
                try
                {
                    var thread = Thread.CurrentThread;
                    // decrease current thread's priority
                    var originalThreadPriority = thread.Priority;
                    // Lowered so the WMI query competes less with other work. The priority is set
                    // back below, also when the scan throws, because the pool thread is reused for
                    // later work items.
                    thread.Priority = ThreadPriority.BelowNormal;
                    try
                    {
                        m_zthDriver.ScanAttachedDevices();
                    }
                    finally
                    {
                        // restore thread's priority to original one
                        thread.Priority = originalThreadPriority;
                    }
                }
                finally
                {
                    Monitor.Exit(m_syncObject);
                }
            }
        }
    }
}
