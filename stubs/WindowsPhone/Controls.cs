// Stand-in for the Windows Phone (Silverlight) platform: System.Windows.Controls (+ .Primitives, .Navigation, .Shapes, .Documents).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Navigation;

namespace System.Windows.Controls
{
    public class Control : FrameworkElement
    {
        private bool isEnabled = true;
        private double fontSize = 11;

        public Brush Foreground { get; set; }
        public Brush BorderBrush { get; set; }
        public double FontSize { get { return fontSize; } set { fontSize = value; } }
        public bool IsEnabled { get { return isEnabled; } set { isEnabled = value; } }

        /// <summary>Makes this the FocusManager's focused element: LostFocus on the previous one, then GotFocus here.</summary>
        public bool Focus()
        {
            // Unlike Silverlight, where Focus returns false for a control that is disabled or
            // cannot take focus, this stub ignores IsEnabled and always returns true. It also
            // raises LostFocus on the previous element and then GotFocus here directly, from
            // inside this call.
            object previous = FocusManager.GetFocusedElement();
            if (previous == this) return true;
            FocusManager.SetFocusedElement(this);
            UIElement p = previous as UIElement;
            if (p != null) p.RaiseLostFocus();
            RaiseGotFocus();
            return true;
        }

        protected virtual void OnKeyDown(KeyEventArgs e) { }
        protected virtual void OnKeyUp(KeyEventArgs e) { }

        internal override void OnKeyDownCore(KeyEventArgs e) { OnKeyDown(e); }
        internal override void OnKeyUpCore(KeyEventArgs e) { OnKeyUp(e); }
    }

    public class ContentControl : Control
    {
        private object content;

        public object Content
        {
            get { return content; }
            set
            {
                object old = content;
                if (old == value) return;
                UIElement.SetParent(old, null);
                content = value;
                UIElement.SetParent(value, this);
                OnContentChanged(old, value);
            }
        }

        protected virtual void OnContentChanged(object oldContent, object newContent) { }

        internal override UIElement[] GetVisualChildren()
        {
            UIElement c = content as UIElement;
            return c == null ? new UIElement[0] : new UIElement[] { c };
        }
    }

    public class UserControl : Control
    {
        private UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                UIElement.SetParent(content, null);
                content = value;
                UIElement.SetParent(value, this);
            }
        }

        internal override UIElement[] GetVisualChildren()
        {
            return content == null ? new UIElement[0] : new UIElement[] { content };
        }
    }

    public class Page : UserControl
    {
        /// <summary>Set by the Frame when the page becomes its Content.</summary>
        public NavigationService NavigationService { get; internal set; }
    }

    public interface INavigate
    {
        bool Navigate(Uri source);
    }

    /// <summary>
    /// Navigate(Uri) pushes the current (Uri, Content) on a journal and shows a new page (a PhoneApplicationPage for
    /// PhoneApplicationFrame) whose NavigationService points back here; GoBack restores the previous entry.
    /// </summary>
    public class Frame : ContentControl, INavigate
    {
        private readonly Stack<KeyValuePair<Uri, object>> journal = new Stack<KeyValuePair<Uri, object>>();
        private readonly NavigationService navigationService;

        public Frame()
        {
            navigationService = new NavigationService(this);
        }

        public Uri CurrentSource { get; private set; }
        public Uri Source { get; set; }

        public bool CanGoBack
        {
            get { lock (journal) return journal.Count > 0; }
        }

        public bool Navigate(Uri source)
        {
            lock (journal)
            {
                if (Content != null || CurrentSource != null)
                {
                    journal.Push(new KeyValuePair<Uri, object>(CurrentSource, Content));
                }
            }
            // In Silverlight, Navigate returns at once and loads the page later from the XAML that
            // the Uri names. Here the page is created and Navigated is raised before Navigate
            // returns. The base Frame builds an empty Page whatever the Uri is.
            Content = CreatePage(source);
            CurrentSource = source;
            Source = source;
            RaiseNavigated(source);
            return true;
        }

        public void GoBack()
        {
            KeyValuePair<Uri, object> entry;
            lock (journal)
            {
                if (journal.Count == 0) throw new InvalidOperationException("No entries in back stack.");
                entry = journal.Pop();
            }
            Content = entry.Value;
            CurrentSource = entry.Key;
            Source = entry.Key;
            RaiseNavigated(entry.Key);
        }

        /// <summary>Raised after Navigate/GoBack has changed Content and CurrentSource, on the calling thread.</summary>
        public event NavigatedEventHandler Navigated;

        private void RaiseNavigated(Uri uri)
        {
            NavigatedEventHandler h = Navigated;
            if (h != null) h(this, new NavigationEventArgs(Content, uri));
        }

        internal virtual object CreatePage(Uri source)
        {
            return new Page();
        }

        protected override void OnContentChanged(object oldContent, object newContent)
        {
            Page page = newContent as Page;
            if (page != null) page.NavigationService = navigationService;
        }
    }

    public class TextBox : Control
    {
        private string text = string.Empty;

        public string Text { get { return text; } set { text = value ?? string.Empty; } }
        public bool AcceptsReturn { get; set; }
    }

    public sealed class PasswordBox : Control
    {
        private string password = string.Empty;

        /// <summary>Setting a different value raises PasswordChanged (as in Silverlight).</summary>
        public string Password
        {
            get { return password; }
            set
            {
                string v = value ?? string.Empty;
                if (v == password) return;
                password = v;
                RaisePasswordChanged();
            }
        }

        public event RoutedEventHandler PasswordChanged;

        public void RaisePasswordChanged()
        {
            RoutedEventHandler h = PasswordChanged;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class RichTextBox : Control
    {
        private readonly BlockCollection blocks = new BlockCollection();

        public BlockCollection Blocks { get { return blocks; } }
    }

    public sealed class TextBlock : FrameworkElement
    {
        private string text = string.Empty;

        public string Text { get { return text; } set { text = value ?? string.Empty; } }
    }

    public sealed class Image : FrameworkElement
    {
        private Stretch stretch = Stretch.Uniform;

        public ImageSource Source { get; set; }
        public Stretch Stretch { get { return stretch; } set { stretch = value; } }
    }

    public sealed class UIElementCollection : Collection<UIElement>
    {
        private readonly UIElement owner;

        internal UIElementCollection(UIElement owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            UIElement.SetParent(item, owner);
        }

        protected override void SetItem(int index, UIElement item)
        {
            UIElement.SetParent(this[index], null);
            base.SetItem(index, item);
            UIElement.SetParent(item, owner);
        }

        protected override void RemoveItem(int index)
        {
            UIElement.SetParent(this[index], null);
            base.RemoveItem(index);
        }

        protected override void ClearItems()
        {
            foreach (UIElement e in this) UIElement.SetParent(e, null);
            base.ClearItems();
        }
    }

    public abstract class Panel : FrameworkElement
    {
        private readonly UIElementCollection children;

        protected Panel()
        {
            children = new UIElementCollection(this);
        }

        public UIElementCollection Children { get { return children; } }

        internal override UIElement[] GetVisualChildren()
        {
            UIElement[] a = new UIElement[children.Count];
            children.CopyTo(a, 0);
            return a;
        }
    }

    public class StackPanel : Panel
    {
    }

    public class Grid : Panel
    {
    }

    public class Canvas : Panel
    {
    }

    public sealed class Border : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set
            {
                UIElement.SetParent(child, null);
                child = value;
                UIElement.SetParent(value, this);
            }
        }

        internal override UIElement[] GetVisualChildren()
        {
            return child == null ? new UIElement[0] : new UIElement[] { child };
        }
    }

    /// <summary>Offsets are read-only in Silverlight; here they are settable so tests can place the scroll position.</summary>
    public sealed class ScrollViewer : ContentControl
    {
        public double VerticalOffset { get; set; }
        public double ScrollableHeight { get; set; }
        public double ViewportHeight { get; set; }
    }

    public class ItemsControl : Control
    {
        /// <summary>
        /// ItemsSource is only stored here. Unlike Silverlight, nothing generates items or item
        /// containers from it.
        /// </summary>
        public IEnumerable ItemsSource { get; set; }
    }

    public class ListBox : Selector
    {
    }

    public class Button : ButtonBase
    {
    }

    public class SelectionChangedEventArgs : RoutedEventArgs
    {
        public SelectionChangedEventArgs(IList removedItems, IList addedItems)
        {
            RemovedItems = removedItems;
            AddedItems = addedItems;
        }

        public IList RemovedItems { get; private set; }
        public IList AddedItems { get; private set; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace System.Windows.Controls.Primitives
{
    public abstract class ButtonBase : ContentControl
    {
        public event RoutedEventHandler Click;

        public void RaiseClick()
        {
            RoutedEventHandler h = Click;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public abstract class Selector : ItemsControl
    {
        private int selectedIndex = -1;

        /// <summary>
        /// Unlike Silverlight, setting the index here neither checks it against the items nor
        /// raises SelectionChanged. Only RaiseSelectionChanged raises that event.
        /// </summary>
        public int SelectedIndex { get { return selectedIndex; } set { selectedIndex = value; } }

        public event SelectionChangedEventHandler SelectionChanged;

        public void RaiseSelectionChanged(IList removedItems, IList addedItems)
        {
            SelectionChangedEventHandler h = SelectionChanged;
            if (h != null) h(this, new SelectionChangedEventArgs(removedItems, addedItems) { OriginalSource = this });
        }
    }

    public sealed class Popup : FrameworkElement
    {
        private UIElement child;

        public UIElement Child
        {
            get { return child; }
            set
            {
                UIElement.SetParent(child, null);
                child = value;
                UIElement.SetParent(value, this);
            }
        }

        private bool isOpen;

        /// <summary>Host/test hook (not Silverlight): raised, on the setting thread, each time a popup opens.</summary>
        public static event Action<Popup> Shown;

        /// <summary>Opening raises Shown, then queues a LayoutUpdated on the UI thread, like the first layout pass after a popup opens.</summary>
        public bool IsOpen
        {
            get { return isOpen; }
            set
            {
                bool opening = value && !isOpen;
                isOpen = value;
                if (!opening) return;
                Action<Popup> h = Shown;
                if (h != null) h(this);
                Dispatcher.BeginInvoke(() => RaiseLayoutUpdated());
            }
        }

        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }

        internal override UIElement[] GetVisualChildren()
        {
            return child == null ? new UIElement[0] : new UIElement[] { child };
        }
    }
}

namespace System.Windows.Navigation
{
    public sealed class NavigationService
    {
        private readonly System.Windows.Controls.Frame frame;

        internal NavigationService(System.Windows.Controls.Frame frame)
        {
            this.frame = frame;
        }

        public bool CanGoBack { get { return frame.CanGoBack; } }
        public Uri CurrentSource { get { return frame.CurrentSource; } }

        public void GoBack()
        {
            frame.GoBack();
        }

        public bool Navigate(Uri source)
        {
            return frame.Navigate(source);
        }
    }
}

namespace System.Windows.Navigation
{
    public sealed class NavigationEventArgs : EventArgs
    {
        internal NavigationEventArgs(object content, Uri uri)
        {
            Content = content;
            Uri = uri;
        }

        public object Content { get; private set; }
        public Uri Uri { get; private set; }
    }

    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
}

namespace System.Windows.Shapes
{
    public abstract class Shape : FrameworkElement
    {
    }

    public sealed class Ellipse : Shape
    {
    }

    public sealed class Polyline : Shape
    {
    }
}

namespace System.Windows.Documents
{
    public abstract class TextElement : DependencyObject
    {
    }

    public abstract class Inline : TextElement
    {
    }

    public abstract class Block : TextElement
    {
    }

    public sealed class Run : Inline
    {
        private string text = string.Empty;

        public string Text { get { return text; } set { text = value; } }
    }

    public sealed class InlineUIContainer : Inline
    {
        public UIElement Child { get; set; }
    }

    public sealed class Paragraph : Block
    {
        private readonly InlineCollection inlines = new InlineCollection();

        public InlineCollection Inlines { get { return inlines; } }
    }

    public sealed class InlineCollection : Collection<Inline>
    {
    }

    public sealed class BlockCollection : Collection<Block>
    {
    }
}
