/*
 * Base ICommand that is always executable unless a subclass overrides CanExecute. Execute raises
 * CommandExecuting, runs the subclass hook OnExecuteCommand, then raises CommandExecuted;
 * subclasses call OnCanExecuteChanged to notify bound controls.
 */
using System;

namespace Dalvirix.Download.ZTH.Tool.Service.Ui
{
   using System.Windows.Input;

   public class DownloadCommandAbs : ICommand
   {
      public event EventHandler CommandExecuting;
      public event EventHandler CommandExecuted;

      protected virtual void OnExecuteCommand(object parameter)
      {
      }

      protected void OnCanExecuteChanged()
      {
         EventHandler eventHandler = this.CanExecuteChanged;
         if (null != eventHandler)
         {
            eventHandler(this, new EventArgs());
         }
      }

      public virtual bool CanExecute(object parameter)
      {
         return true;
      }

      public event EventHandler CanExecuteChanged;

      public void Execute(object parameter)
      {
         EventHandler eventHandler = this.CommandExecuting;
         if (null != eventHandler)
         {
            eventHandler(this, new EventArgs());
         }

         // If this hook throws, CommandExecuted is not raised.
         this.OnExecuteCommand(parameter);

         EventHandler eventHandler2 = this.CommandExecuted;
         if (null != eventHandler2)
         {
            eventHandler2(this, new EventArgs());
         }
      }
   }
}
