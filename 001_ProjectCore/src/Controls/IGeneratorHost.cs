/*
 * Contract for a host that creates, prepares and clears the container elements for items in its
 * View list, and tells which items are their own containers.
 */
using System.Windows;
using System.Collections;

namespace ProjectCore.Controls
{
    internal interface IGeneratorHost
    {
        void ClearContainerForItem(DependencyObject container, object item);
        DependencyObject GetContainerForItem(object item);
        bool IsHostForItemContainer(DependencyObject container);
        bool IsItemItsOwnContainer(object item);
        void PrepareItemContainer(DependencyObject container, object item);

        IList View { get; }
    }
}
