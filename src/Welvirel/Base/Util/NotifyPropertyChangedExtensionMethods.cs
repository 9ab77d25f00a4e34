/*
 * Raises PropertyChanged for one property through an extension on the handler delegate; a null
 * handler, meaning there are no subscribers, is skipped silently.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Welvirel.Base.Util
{
    public static class NotifyPropertyChangedExtensionMethods
    {
        public static void RisePropertyChanged(this PropertyChangedEventHandler handler, Object sender, String propertyName)
        {
            if (handler != null)
            {
                handler(sender, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
