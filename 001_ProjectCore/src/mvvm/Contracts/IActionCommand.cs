/*
 * An ICommand with an added Overridden flag and a method to signal CanExecute changes.
 */
using System.Windows.Input;

namespace ProjectCore.mvvm.Contracts
{
    public interface IActionCommand : ICommand
    {
        bool Overridden { get; set; }

        void RaiseCanExecuteChanged();
    }
}
