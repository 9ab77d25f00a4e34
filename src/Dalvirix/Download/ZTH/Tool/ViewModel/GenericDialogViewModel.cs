/*
 * Holds bindable content for a generic dialog: a title, a message, two detail lines and a
 * DownloadCommandAbs to run on confirmation. Each setter stores the value and raises
 * PropertyChanged with the property's name, so a bound view refreshes after any assignment.
 */
using System;
using System.ComponentModel;
using Dalvirix.Download.ZTH.Tool.Service.Ui;
using Welvirel.Base.Util;

namespace Dalvirix.Download.ZTH.Tool.ViewModel
{
    public class GenericDialogViewModel : INotifyPropertyChanged
    {
        public String Title
        {
            get { return m_title; }
            set 
            { 
                // The event is raised on every assignment, even when the new value equals the old
                // one.
                m_title = value;
                PropertyChanged.RisePropertyChanged(this, "Title"); 
            }
        }

        public String Message
        {
            get { return m_message; }
            set 
            { 
                m_message = value;
                PropertyChanged.RisePropertyChanged(this, "Message"); 
            }
        }

        /// <summary>
        /// The two detail lines are independent properties, each set and notified separately.
        /// </summary>
        public String DetailMessage0
        {
            get { return m_detailMessage0; }
            set 
            { 
                m_detailMessage0 = value;
                PropertyChanged.RisePropertyChanged(this, "DetailMessage0"); 
            }
        }

        public String DetailMessage1
        {
            get { return m_detailMessage1; }
            set 
            { 
                m_detailMessage1 = value;
                PropertyChanged.RisePropertyChanged(this, "DetailMessage1"); 
            }
        }

        public DownloadCommandAbs DialogConfirmCommand
        {
            get { return m_dialogConfirmCommand; }
            set 
            { 
                m_dialogConfirmCommand = value;
                PropertyChanged.RisePropertyChanged(this, "DialogConfirmCommand"); 
            }
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// The texts start as empty strings, so bindings show blank text; DialogConfirmCommand
        /// stays null until it is assigned.
        /// </summary>
        public GenericDialogViewModel()
        {
            m_title = string.Empty;
            m_message = string.Empty;
            m_detailMessage0 = string.Empty;
            m_detailMessage1 = string.Empty;
        }

        #endregion

        #region Members

        private String m_title;
        private String m_message;
        private String m_detailMessage0;
        private String m_detailMessage1;
        private DownloadCommandAbs m_dialogConfirmCommand;

        #endregion
    }
}
