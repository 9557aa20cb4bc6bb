/*
 * Event data holding an item value and its UIElement, both set once by the internal constructor
 * and exposed read-only, plus a settable Cancel flag that starts false.
 */
using System.Windows;

namespace ProjectCore.Controls {

    public class MyCleanUpVirtualizedItemEventArgs : RoutedEventArgs {

        private bool _cancel;
        private UIElement _element;
        private object _value;

        internal MyCleanUpVirtualizedItemEventArgs(object value, UIElement element) {
            _value = value;
            _element = element;
        }

        public bool Cancel {
            get { return _cancel; }
            set { _cancel = value; }
        }

        public UIElement UIElement {
            get { return _element; }
        }

        public object Value {
            get { return _value; }
        }
    }
}
