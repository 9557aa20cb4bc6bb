/*
 * Handler signature taking a sender and a MyCleanUpVirtualizedItemEventArgs.
 */
using System.Windows;

namespace ProjectCore.Controls
{
    public delegate void MyCleanUpVirtualizedItemEventHandler(object sender, MyCleanUpVirtualizedItemEventArgs e);
}
