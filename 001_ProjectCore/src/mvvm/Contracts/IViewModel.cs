/*
 * Page-facing view model contract: settable delegates for visual states, going back and navigation
 * plus a dialog, with methods for key presses and back requests, and the app bar commands it
 * exposes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
namespace ProjectCore.mvvm.Contracts
{
    public interface IViewModel
    {
        Action<string, bool> GoToVisualState { get; set; }

        bool CancelBackRequest();

        void HandleKeyDown(object sender, KeyEventArgs e);

        Action GoBack { get; set; }

        IDialog Dialog { get; set; }

        Action<string> RequestNavigation { get; set; }

        IEnumerable<IActionCommand<object>> ApplicationBindings { get; }
    }
}
