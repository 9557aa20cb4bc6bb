/*
 * Passes its command parameter to an action that can be replaced at run time.
 */
using System;
using ProjectCore.mvvm.Contracts;

namespace ProjectCore.mvvm
{
    /// <summary>
    /// Runs its action with the command parameter. OverrideAction swaps the action and sets
    /// Overridden; CanExecute is always true.
    /// </summary>
    public class ActionCommand<T> : IActionCommand<T>
    {
        private Action<T> _action;

        public ActionCommand(Action<T> action)
        {
            _action = action;
        }

        public bool Overridden { get; set; }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            // A null parameter, or one that is not a T, runs the action with default(T). For
            // example, ActionCommand<int> given "5" passes 0.
            if (_action != null)
                _action(parameter is T ? (T)parameter : default(T));
        }

        public void OverrideAction(Action<T> action)
        {
            _action = action;
            // Overridden is never cleared here, but its public setter lets callers reset it.
            Overridden = true;
        }

        public void RaiseCanExecuteChanged()
        {
            // The handler is copied first, so a subscriber removed on another thread between the
            // check and the call cannot cause a NullReferenceException.
            var handler = CanExecuteChanged;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }
    }
}
