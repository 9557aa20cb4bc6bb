/*
 * Exposes a node's parent and its children for walking a tree.
 */
using System.Collections.Generic;

namespace ProjectCore.Controls
{
    public interface ILinqTree<T>
    {
        T Parent { get; }
        IEnumerable<T> Children();
    }
}
