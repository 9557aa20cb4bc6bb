/*
 * Shows a titled message, optionally cancellable, and returns a bool answer.
 */
namespace ProjectCore.mvvm.Contracts
{
    public interface IDialog
    {
        bool ShowMessage(string title, string message, bool allowCancel);
    }
}
