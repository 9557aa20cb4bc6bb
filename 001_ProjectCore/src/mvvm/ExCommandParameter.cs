/*
 * Bundles an event's sender, its EventArgs and an extra value into one object, so a single command
 * parameter can carry all three.
 */
using System;
using System.Windows;

namespace ProjectCore.mvvm
{
    public class ExCommandParameter
    {
        public DependencyObject Sender
        {
            get;
            set;
        }

        public EventArgs EventArgs
        {
            get;
            set;
        }

        public object Parameter
        {
            get;
            set;
        }

    }
}
