/*
 * Supplies local wall-clock time through DateTimeServiceIfc so callers need not read DateTime.Now
 * directly; setup needs nothing.
 */
using System;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.Service.OS
{
    class DateTimeService : DateTimeServiceIfc
    {
        public DateTimeService()
        { }

        public DateTime Now
        {
            get { return DateTime.Now; }
        }

        public void OnSetup(ServiceLocator locator)
        { }
    }
}
