// Stands in for MvvmCross 3's commands (Cirrious.MvvmCross.ViewModels.MvxCommand): execute only when CanExecute says so.
using System;
using System.Windows.Input;

namespace Cirrious.MvvmCross.ViewModels
{
    public interface IMvxCommand : ICommand
    {
        void RaiseCanExecuteChanged();
        void Execute();
    }

    public class MvxCommand<T> : IMvxCommand
    {
        private readonly Action<T> execute;
        private readonly Func<T, bool> canExecute;

        public MvxCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => canExecute == null || canExecute(parameter == null ? default(T) : (T)parameter);

        public void Execute(object parameter)
        {
            if (CanExecute(parameter)) execute(parameter == null ? default(T) : (T)parameter);
        }

        public void Execute() => Execute(null);

        /// <summary>
        /// This stub raises CanExecuteChanged at once on the calling thread, whereas MvvmCross 3
        /// raises it through its main-thread dispatcher.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    public class MvxCommand : MvxCommand<object>
    {
        public MvxCommand(Action execute, Func<bool> canExecute = null)
            : base(_ => execute(), canExecute == null ? (Func<object, bool>)null : _ => canExecute())
        {
        }
    }
}
