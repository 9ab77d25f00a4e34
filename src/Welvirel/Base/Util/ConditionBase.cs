using System;

namespace Welvirel.Base.Util
{
    /// <summary>
    /// Lets listeners follow the status of a condition.
    /// </summary>
    public class ConditionBase
    {
        /// <summary>Raised with the new status whenever a condition reports a change.</summary>
        public event EventHandler<EventArgs<bool>> ConditionStatusChanged;

        protected void NotifyConditionStatus(bool status)
        {
            EventHandler<EventArgs<bool>> handler = ConditionStatusChanged;
            if (handler != null)
            {
                handler(this, new EventArgs<bool>(status));
            }
        }
    }
}
