/*
 * A download state that installs the ZTH driver when the state machine enters it.
 */
namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadState
{
    #region usings

    using Welvirel.Base.Util;

    using Dalvirix.Download.ZTH.Tool.View;
    using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;

    #endregion

    internal class InstallZthDriverState : State
    {
        #region Member Variables

        private readonly ZthDriverInstallerServiceIfc m_driverInstaller;

        #endregion

        #region Constructor

        public InstallZthDriverState(ZthDriverInstallerServiceIfc driverInstaller)
            : base("InstallZthDriverState")
        {
            m_driverInstaller = driverInstaller;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Base entry logic runs first; the install call then holds up the entering transition
        /// until InstallDriver returns.
        /// </summary>
        protected internal override void OnEnterState(State predecessor)
        {
            base.OnEnterState(predecessor);

            // Call only synchron to current State-Transition. 
            m_driverInstaller.InstallDriver();
        }

        #endregion
    }
}
