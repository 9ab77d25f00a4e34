/*
 * Drives the shared state machine on the WPF dispatcher and publishes its current state id for
 * binding. OnSetup builds the machine through StatemachineFactory from the service locator and
 * subscribes to its state-change event. StartStateMachine then starts a timer whose ticks call Run
 * every 200 ms. Each state change is copied into CurrentStateId, which raises PropertyChanged.
 * OnSetup must run before StartStateMachine, since the ticks use the machine it creates.
 */
using System;
using System.ComponentModel;
using System.Windows.Threading;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.Service.DownloadStateMachine
{
    internal class StateMachineService : StateMachineServiceIfc, ServiceIfc, INotifyPropertyChanged, IDisposable
    {
        public StateMachineService()
        {
            m_currentStateId = string.Empty;

            // DispatcherTimer raises Tick on the dispatcher of the thread that created it, so Run
            // and every state callback execute there, one tick at a time.
            m_timer = new DispatcherTimer();
            m_timer.Tick += OnTimerTick;
            m_timer.Interval = TimeSpan.FromMilliseconds(STATE_MACHINE_EXECUTION_INTERVAL_MS);
        }

        ~StateMachineService()
        {
            Dispose(false);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The timer is stopped before the factory is disposed, so no further tick calls
                // Run.
                m_timer.Stop();
                m_factory.Dispose();
                GC.SuppressFinalize(this);
            }
        }

        private void OnStateChanged(object sender, EventArgs<string> e)
        {
            CurrentStateId = e.Data;
        }

        private void OnTimerTick(object sender, EventArgs e)
        {
            m_statemachine.Run();
        }

        #region StateMachineServiceIfc Members

        public String CurrentStateId
        {
            get { return m_currentStateId; }
            set 
            { 
                // Only a real change raises PropertyChanged; assigning the same id again stays
                // silent.
                if (m_currentStateId != value)
                {
                    m_currentStateId = value;
                    PropertyChanged.RisePropertyChanged(this, "CurrentStateId");
                }
            }
        }

        public void StartStateMachine()
        {
            m_timer.Start();
        }

        #endregion

        #region ServiceIfc Members

        public void OnSetup(ServiceLocator locator)
        {
            m_factory = new StatemachineFactory(locator);
            m_statemachine = m_factory.StateMachine;
            m_statemachine.CurrentStatemachineStateChanged += OnStateChanged;
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            Dispose(true);
        }

        #endregion

        #region Members

        private String m_currentStateId;
        private readonly DispatcherTimer m_timer;
        private const int STATE_MACHINE_EXECUTION_INTERVAL_MS = 200;
        private Welvirel.Base.Util.StateMachine m_statemachine;
        private StatemachineFactory m_factory;

        #endregion
    }
}
