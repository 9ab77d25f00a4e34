namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
    #region usings

    using System;

    using Dalvirix.Download.ZTH.Tool.Service.OS;
    using Dalvirix.Download.ZTH.Tool.Service.ZthDriver;

    #endregion

    /// <summary>
    /// Holds once no ZTH device has been attached for the whole timeout. The countdown starts at
    /// the first check that finds none attached, stops when a device is attached and starts afresh
    /// after the transition of this condition has been taken.
    /// </summary>
    internal class ZthAttachTimeoutCondition : TimeoutCondition
    {
        #region Member Variables

        private readonly ZthDriverServiceIfc m_zthDriver;

        private bool m_isTimeoutStarted;

        #endregion

        #region Constructor

        public ZthAttachTimeoutCondition(ZthDriverServiceIfc zthDriver, DateTimeServiceIfc dateTimeService, TimeSpan timeout)
            : base(dateTimeService, timeout)
        {
            m_zthDriver = zthDriver;
        }

        #endregion

        #region Public Methods and Operators

        public override bool IsConditionValid
        {
            get
            {
                if (m_zthDriver.IsZthAttached)
                {
                    m_isTimeoutStarted = false;
                    return false;
                }

                if (!m_isTimeoutStarted)
                {
                    StartTimeout();
                    m_isTimeoutStarted = true;
                }

                return base.IsConditionValid;
            }
        }

        protected internal override void OnBeforeEnterState()
        {
            base.OnBeforeEnterState();
            m_isTimeoutStarted = false;
        }

        #endregion
    }
}
