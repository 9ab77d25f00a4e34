/*
 * Runs when the selected COM port changes: with no port selected it clears the download library's
 * firmware info, otherwise it points the library at the new port and reads the device's firmware
 * info. The resulting value is what VersionOnDeviceNewerCondition later checks.
 */
namespace Dalvirix.Download.ZTH.Tool.Service.Ui
{
    #region usings

    using System;
    using System.Windows.Input;

    using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;

    #endregion

    internal class ComPortChangedCommand : ICommand
    {
        #region Member Variables

        private readonly DownloadLibraryServiceIfc m_libraryService;
        private readonly UserInputServiceIfc m_userInputService;

        #endregion

        #region Constructors

        public ComPortChangedCommand(DownloadLibraryServiceIfc libraryService, UserInputServiceIfc userInputService)
        {
            m_libraryService = libraryService;
            m_userInputService = userInputService;
        }

        #endregion        
        
        #region Properties

        #endregion

        #region ICommand Implementation

        /// <summary>
        /// Always executable; the parameter is ignored here and in Execute.
        /// </summary>
        public bool CanExecute(object parameter)
        {
            return true;
        }

        /// <summary>
        /// CanExecute never changes, so subscribing throws NotSupportedException and removing a
        /// handler does nothing.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add
            {
                throw new NotSupportedException();
            }

            remove
            {
            }
        }

        /// <summary>
        /// An empty string counts as no port, the same as null; the port is set before the read so
        /// that the read goes through the newly selected port.
        /// </summary>
        public void Execute(object parameter)
        {
            // Only trigger firmware read when a new comport has been selected, else trigger clean firmware info
            if (String.IsNullOrEmpty(m_userInputService.SelectedComPort))
            {
                // Clean firmware info
                m_libraryService.ApplicationFirmwareInfo = null;
            }
            else
            {
                // Reset the COM port to enable firmware info reading 
                m_libraryService.SetComPortSettings(m_userInputService.SelectedComPort); 

                // Read current firmware version 
                m_libraryService.ReadApplicationFirmwareInfo(); 
            }
        }

        #endregion        
    }
}
