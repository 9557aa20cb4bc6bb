/*
 * A pair of hooks, Deactivate and Activate, with no arguments or results.
 */
namespace ProjectCore.mvvm.Contracts
{
    public interface ITombstoneFriendly
    {
        void Deactivate();

        void Activate();
    }
}
