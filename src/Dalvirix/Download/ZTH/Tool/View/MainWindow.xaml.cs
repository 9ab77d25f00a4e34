/*
 * Main window that creates the ZthDownloadApplication, binds a view model built from its service
 * locator and starts the state machine. It also listens to the download library's static exception
 * event, turning each exception into an error dialog, and on closing unsubscribes and disposes the
 * application.
 */
namespace Dalvirix.Download.ZTH.Tool.View
{
   using System;
   using System.Globalization;
   using System.Reflection;
   using System.Windows;

   using Dalvirix.Download.ZTH.Tool.Service.DownloadLib;
   using Dalvirix.Download.ZTH.Tool.ViewModel;
   using Dalvirix.Download.ZTH.Tool.ZthApplication;

   using Welvirel.Base.Util;

   /// <summary>
   /// Interaction logic for MainWindow.xaml
   /// </summary>
   public partial class MainWindow : Window, IDisposable
   {
      /// <summary>
      /// Variable that keeps a reference on the Application that uses the DownloadLib
      /// </summary>
      private readonly ZthDownloadApplication m_application;

      public MainWindow()
      {
         this.InitializeComponent();

         Version version = Assembly.GetExecutingAssembly().GetName().Version;
         // Version 1.2 gives "ZTH Download Tool V01.02"; D2 pads each part to two digits.
         this.Title = string.Format(CultureInfo.InvariantCulture, "ZTH Download Tool V{0:D2}.{1:D2}", version.Major, version.Minor);

         this.Closed += this.OnMainFormClosed;

         // Static event: it holds a reference to this window until the handler is removed in
         // OnMainFormClosed.
         DownloadApiAccess.DownloadExceptionEvent += this.OnDownloadLibException;
         this.m_application = new ZthDownloadApplication();

         this.DataContext = new MainWindowViewModel(this.m_application.ServiceLocator);

         // Started only after the DataContext is set.
         this.m_application.StartStateMachine();
      }

      ~MainWindow()
      {
         this.Dispose(false);
      }

      protected virtual void Dispose(bool disposing)
      {
         // The finalizer path passes false, so only Dispose() disposes the application.
         if (this.m_application != null)
         {
            if (disposing)
            {
               this.m_application.Dispose();
               GC.SuppressFinalize(this);
            }
         }
      }

      private void OnMainFormClosed(object sender, EventArgs e)
      {
         DownloadApiAccess.DownloadExceptionEvent -= this.OnDownloadLibException;
         this.m_application.Dispose();
      }

      private void OnDownloadLibException(object sender, EventArgs<Exception> e)
      {
         // The dialog's confirm command is the UserInputService's TerminateApplicationCommand.
         GenericDialogViewModel dialog = new GenericDialogViewModel
         {
            Title = "Error",
            Message = e.Data.Message,
            DialogConfirmCommand = this.m_application.ServiceLocator.UserInputService.TerminateApplicationCommand
         };

         this.m_application.ServiceLocator.DialogService.ShowDialog(dialog);
      }

      public void Dispose()
      {
         this.Dispose(true);
      }
   }
}
