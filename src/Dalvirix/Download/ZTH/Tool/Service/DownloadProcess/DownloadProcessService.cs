/*
 * Wraps the download library in a start-then-poll process that exposes IsDownloadInProgress and a
 * 0-to-1 DownloadProgress with change notification. OnSetup must run first to obtain the library.
 * StartDownload sets the COM port and starts the library, and each later RunDownload call advances
 * it and refreshes progress until the library reports success or error.
 */
using System;
using System.ComponentModel;
using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
using Welvirel.Base.Util;
namespace Dalvirix.Download.ZTH.Tool.Service.DownloadProcess
{
	internal class DownloadProcessService : DownloadProcessServiceIfc, ServiceIfc, INotifyPropertyChanged
	{
		private DownloadLibraryServiceIfc m_downloadLibrary;

		private bool m_isDownloadInProgress;

		private double m_downloadProgress;

		public bool IsDownloadInProgress
		{
			get
			{
				return m_isDownloadInProgress;
			}
			set
			{
				if (m_isDownloadInProgress != value)
				{
					m_isDownloadInProgress = value;
					PropertyChanged.RisePropertyChanged(this, "IsDownloadInProgress");
				}
			}
		}

		public double DownloadProgress
		{
			get
			{
				return m_downloadProgress;
			}
			private set
			{
				// Equality is tested against double.Epsilon, so only a value that actually differs
				// raises a notification.
				if (Math.Abs(m_downloadProgress - value) > double.Epsilon)
				{
					m_downloadProgress = value;
					PropertyChanged.RisePropertyChanged(this, "DownloadProgress");
				}
			}
		}

		public event PropertyChangedEventHandler PropertyChanged;

		public void OnSetup(ServiceLocator locator)
		{
			m_downloadLibrary = locator.DownloadLibraryService;
		}

		public bool StartDownload(string comPortName)
		{
			bool result = true;
			if (IsDownloadInProgress)
			{
				result = false;
			}
			else
			{
				IsDownloadInProgress = true;
				DownloadProgress = 0.0;
				if (result)
				{
					result = m_downloadLibrary.SetComPortSettings(comPortName);
				}
				if (result)
				{
					m_downloadLibrary.StartDownload();
				}
				// A failed COM port setup drops the in-progress flag back to false, so a later
				// StartDownload call can try again.
				IsDownloadInProgress = result;
			}
			return result;
		}

		public void RunDownload()
		{
			if (!IsDownloadInProgress)
			{
				return;
			}
			m_downloadLibrary.RunDownload();
			LibraryState libraryState = m_downloadLibrary.LibraryState;
			if (libraryState == LibraryState.DownloadError || libraryState == LibraryState.DownloadSuccess)
			{
				// An error also reports full progress; only the library state tells the two
				// outcomes apart.
				DownloadProgress = 1.0;
				IsDownloadInProgress = false;
				return;
			}
			// The cast makes this a floating-point division, so 3 of 12 sectors gives 0.25.
			DownloadProgress = (double)m_downloadLibrary.NrOfSectorsAlreadyDownloaded / m_downloadLibrary.NrOfSectorsToDownload;
		}
	}
}
