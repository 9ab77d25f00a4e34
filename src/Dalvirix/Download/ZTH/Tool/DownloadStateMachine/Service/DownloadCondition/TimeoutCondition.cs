/*
 * Becomes valid once a deadline started by StartTimeout has passed; until StartTimeout is called
 * it is never valid.
 */
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.DownloadStateMachine.Service.DownloadCondition
{
    #region usings

    using System;

    using Dalvirix.Download.ZTH.Tool.Service.OS;

    #endregion

    internal class TimeoutCondition : ConditionAbs
    {
        #region Member Variables

        private readonly DateTimeServiceIfc m_dateTimeService;
        private readonly TimeSpan m_timeout;

        /// <summary>
        /// Null until StartTimeout runs; each later call pushes the deadline out again.
        /// </summary>
        private DateTime? m_expireTime;

        #endregion

        #region Constructor

        public TimeoutCondition(DateTimeServiceIfc dateTimeService, TimeSpan timeout)
        {
            m_dateTimeService = dateTimeService;
            m_timeout = timeout;
        }

        #endregion

        #region Public Methods and Operators

        public override bool IsConditionValid
        {
            get
            {
                // Must be strictly later than the deadline: started at t=0 with a 30 s timeout, it
                // turns valid only once Now exceeds t=30 s.
                return m_expireTime != null && m_expireTime < m_dateTimeService.Now;
            }
        }

        public void StartTimeout()
        {
            m_expireTime = m_dateTimeService.Now + m_timeout;
        }

        #endregion
    }
}
