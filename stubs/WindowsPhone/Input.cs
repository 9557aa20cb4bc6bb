// Stand-in for the Windows Phone (Silverlight) platform: System.Windows.Input (keys, input event args, focus).
using System;

namespace System.Windows.Input
{
    public enum Key
    {
        /// <summary>
        /// Only a handful of Silverlight's Key members exist here.
        /// </summary>
        None = 0, Back = 1, Enter = 3, Space = 9, Unknown = 255
    }

    public class KeyEventArgs : RoutedEventArgs
    {
        public KeyEventArgs(Key key)
        {
            Key = key;
        }

        public Key Key { get; private set; }
        public bool Handled { get; set; }
    }

    public delegate void KeyEventHandler(object sender, KeyEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);

    public class GestureEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public class ManipulationStartedEventArgs : RoutedEventArgs
    {
        public bool Handled { get; set; }
    }

    public class InputScope : DependencyObject
    {
    }

    public static class FocusManager
    {
        private static object focused;

        /// <summary>The element last focused through Control.Focus() (null until then).</summary>
        public static object GetFocusedElement()
        {
            return focused;
        }

        internal static void SetFocusedElement(object element)
        {
            focused = element;
        }
    }
}
