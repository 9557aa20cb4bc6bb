using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Media;

namespace ProjectBase.extension
{
    public static class CollectionExtension
    {
        /// <summary>
        /// Adds the items in order; a null source adds nothing.
        /// </summary>
        public static void AddRange<T>(this ObservableCollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null || items == null)
            {
                return;
            }
            foreach (T item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Index of the first item matching predicate, or -1.
        /// </summary>
        public static int FristIndexOf<T>(this ObservableCollection<T> collection, Func<T, bool> predicate)
        {
            for (int i = 0; i < collection.Count; i++)
            {
                if (predicate(collection[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Runs action on each item, over a copy, so action may change the collection.
        /// </summary>
        public static void ForEach<T>(this ObservableCollection<T> collection, Action<T> action)
        {
            foreach (T item in new List<T>(collection))
            {
                action(item);
            }
        }

        /// <summary>
        /// First visual descendant of type T (breadth first), or null.
        /// </summary>
        public static T FindChildOfType<T>(this DependencyObject root) where T : DependencyObject
        {
            if (root == null)
            {
                return null;
            }
            Queue<DependencyObject> queue = new Queue<DependencyObject>();
            queue.Enqueue(root);
            while (queue.Count > 0)
            {
                DependencyObject current = queue.Dequeue();
                int count = VisualTreeHelper.GetChildrenCount(current);
                for (int i = 0; i < count; i++)
                {
                    DependencyObject child = VisualTreeHelper.GetChild(current, i);
                    T found = child as T;
                    if (found != null)
                    {
                        return found;
                    }
                    queue.Enqueue(child);
                }
            }
            return null;
        }
    }
}
