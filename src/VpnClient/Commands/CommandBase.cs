/*
 * Base for these commands: subclasses supply CanExecute and Execute, and CanExecuteChanged is
 * handed to CommandManager.RequerySuggested. WPF therefore re-queries CanExecute itself, and no
 * subclass raises the event.
 */
using System;
using System.Windows.Input;

namespace VpnClient.Commands
{
    public abstract class CommandBase:ICommand
    {
        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);
    }
}
