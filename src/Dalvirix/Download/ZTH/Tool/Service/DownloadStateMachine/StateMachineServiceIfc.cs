using System;
using System.ComponentModel;

namespace Dalvirix.Download.ZTH.Tool.Service.DownloadStateMachine
{
    /// <summary>
    /// Runs the download state machine and publishes the id of its current state.
    /// </summary>
    public interface StateMachineServiceIfc : ServiceIfc, INotifyPropertyChanged
    {
        String CurrentStateId { get; }

        void StartStateMachine();
    }
}
