/*
 * A typed action command whose executed action can be replaced through OverrideAction.
 */
using System;
using System.Windows.Input;
using System.Windows;
namespace ProjectCore.mvvm.Contracts
{
    public interface IActionCommand<T> : IActionCommand, ICommand
    {
        void OverrideAction(Action<T> action);
    }
}
