/*
 * Wraps MessageBox.Show so callers get true only for an OK answer; allowCancel adds a Cancel
 * button.
 */
using System.Windows;
using ProjectCore.mvvm.Contracts;

namespace ProjectCore.mvvm
{
    public class Dialog : IDialog
    {
        public bool ShowMessage(string title, string message, bool allowCancel)
        {
            return MessageBox.Show(message, title, allowCancel ? MessageBoxButton.OKCancel : MessageBoxButton.OK) == MessageBoxResult.OK;
        }
    }
}
