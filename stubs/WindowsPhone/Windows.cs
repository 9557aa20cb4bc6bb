// Stand-in for the Windows Phone (Silverlight) platform: System.Windows (dependency properties, routed events, UIElement, Application).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);

    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public Dispatcher Dispatcher
        {
            get { return Dispatcher.UI; }
        }

        public object GetValue(DependencyProperty dp)
        {
            lock (values)
            {
                object v;
                if (values.TryGetValue(dp, out v)) return v;
            }
            return dp.DefaultValue;
        }

        /// <summary>Stores the value; the PropertyChangedCallback runs only if the effective value really changes (Equals).</summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            lock (values)
            {
                values[dp] = value;
            }
            OnValueChanged(dp, old, value);
        }

        public void ClearValue(DependencyProperty dp)
        {
            object old = GetValue(dp);
            lock (values)
            {
                values.Remove(dp);
            }
            OnValueChanged(dp, old, dp.DefaultValue);
        }

        private void OnValueChanged(DependencyProperty dp, object old, object value)
        {
            if (Equals(old, value)) return;
            PropertyMetadata m = dp.Metadata;
            if (m != null && m.PropertyChangedCallback != null)
            {
                m.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(dp, old, value));
            }
        }
    }

    public sealed class DependencyProperty
    {
        private DependencyProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metadata)
        {
            Name = name;
            PropertyType = propertyType;
            OwnerType = ownerType;
            Metadata = metadata;
            if (metadata != null && metadata.HasDefaultValue && (metadata.DefaultValue != null || !propertyType.IsValueType))
            {
                DefaultValue = metadata.DefaultValue;
            }
            else
            {
                DefaultValue = propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
            }
        }

        internal string Name { get; private set; }
        internal Type PropertyType { get; private set; }
        internal Type OwnerType { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }
        internal object DefaultValue { get; private set; }

        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, ownerType, defaultMetadata);
        }

        public PropertyMetadata GetMetadata(Type forType)
        {
            // forType is ignored. The registration metadata, or a new one holding just the
            // default, is returned for any type.
            return Metadata ?? new PropertyMetadata(DefaultValue);
        }

        public override string ToString()
        {
            return OwnerType.Name + "." + Name;
        }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
            HasDefaultValue = true;
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
            PropertyChangedCallback = propertyChangedCallback;
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            HasDefaultValue = true;
            PropertyChangedCallback = propertyChangedCallback;
        }

        internal bool HasDefaultValue { get; private set; }
        public object DefaultValue { get; private set; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public sealed class DependencyPropertyChangedEventArgs
    {
        internal DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class DependencyObjectCollection<T> : DependencyObject, IList<T> where T : DependencyObject
    {
        private readonly List<T> items = new List<T>();

        public T this[int index] { get { return items[index]; } set { items[index] = value; } }
        public int Count { get { return items.Count; } }
        public bool IsReadOnly { get { return false; } }
        public void Add(T item) { items.Add(item); }
        public void Clear() { items.Clear(); }
        public bool Contains(T item) { return items.Contains(item); }
        public void CopyTo(T[] array, int arrayIndex) { items.CopyTo(array, arrayIndex); }
        public IEnumerator<T> GetEnumerator() { return items.GetEnumerator(); }
        IEnumerator IEnumerable.GetEnumerator() { return items.GetEnumerator(); }
        public int IndexOf(T item) { return items.IndexOf(item); }
        public void Insert(int index, T item) { items.Insert(index, item); }
        public bool Remove(T item) { return items.Remove(item); }
        public void RemoveAt(int index) { items.RemoveAt(index); }
    }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);

    public class RoutedPropertyChangedEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangedEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
    }

    public delegate void RoutedPropertyChangedEventHandler<T>(object sender, RoutedPropertyChangedEventArgs<T> e);

    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    /// <summary>Events are raised on the element only (no bubbling); RaiseXxx methods let tests and the host drive them.</summary>
    public class UIElement : DependencyObject
    {
        private double opacity = 1.0;

        /// <summary>Visual parent, tracked by Panel.Children, ContentControl/UserControl.Content, Popup.Child, InlineUIContainer.Child.</summary>
        internal DependencyObject VisualParent;

        public Visibility Visibility { get; set; }
        public double Opacity { get { return opacity; } set { opacity = value; } }
        public Transform RenderTransform { get; set; }

        public GeneralTransform TransformToVisual(UIElement visual)
        {
            // visual is ignored and a new ScaleTransform is returned, so no real offset between
            // elements is computed as Silverlight does.
            return new ScaleTransform();
        }

        public event RoutedEventHandler GotFocus;
        public event RoutedEventHandler LostFocus;
        public event KeyEventHandler KeyDown;
        public event KeyEventHandler KeyUp;
        public event MouseEventHandler MouseMove;
        public event EventHandler<GestureEventArgs> Tap;
        public event EventHandler<ManipulationStartedEventArgs> ManipulationStarted;

        public void RaiseGotFocus()
        {
            RoutedEventHandler h = GotFocus;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
        }

        public void RaiseLostFocus()
        {
            RoutedEventHandler h = LostFocus;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
        }

        /// <summary>Calls Control.OnKeyDown first (as Silverlight does), then the KeyDown handlers unless Handled.</summary>
        public KeyEventArgs RaiseKeyDown(Key key)
        {
            KeyEventArgs e = new KeyEventArgs(key) { OriginalSource = this };
            OnKeyDownCore(e);
            KeyEventHandler h = KeyDown;
            if (!e.Handled && h != null) h(this, e);
            return e;
        }

        /// <summary>Calls Control.OnKeyUp first, then the KeyUp handlers unless Handled.</summary>
        public KeyEventArgs RaiseKeyUp(Key key)
        {
            KeyEventArgs e = new KeyEventArgs(key) { OriginalSource = this };
            OnKeyUpCore(e);
            KeyEventHandler h = KeyUp;
            if (!e.Handled && h != null) h(this, e);
            return e;
        }

        public void RaiseMouseMove()
        {
            MouseEventHandler h = MouseMove;
            if (h != null) h(this, new MouseEventArgs { OriginalSource = this });
        }

        public void RaiseTap()
        {
            EventHandler<GestureEventArgs> h = Tap;
            if (h != null) h(this, new GestureEventArgs { OriginalSource = this });
        }

        public void RaiseManipulationStarted()
        {
            EventHandler<ManipulationStartedEventArgs> h = ManipulationStarted;
            if (h != null) h(this, new ManipulationStartedEventArgs { OriginalSource = this });
        }

        internal virtual UIElement[] GetVisualChildren() { return new UIElement[0]; }

        internal virtual void OnKeyDownCore(KeyEventArgs e) { }
        internal virtual void OnKeyUpCore(KeyEventArgs e) { }

        internal static void SetParent(object child, DependencyObject parent)
        {
            UIElement e = child as UIElement;
            if (e != null) e.VisualParent = parent;
        }
    }

    public class FrameworkElement : UIElement
    {
        private double width = double.NaN;
        private double height = double.NaN;
        private object dataContext;
        private bool dataContextSet;

        public double Width { get { return width; } set { width = value; } }
        public double Height { get { return height; } set { height = value; } }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public object Tag { get; set; }
        public string Name { get; set; }

        /// <summary>Inherited from the tracked visual parent unless set locally (as in Silverlight).</summary>
        public object DataContext
        {
            get
            {
                if (dataContextSet) return dataContext;
                FrameworkElement p = VisualParent as FrameworkElement;
                return p == null ? null : p.DataContext;
            }
            set
            {
                dataContext = value;
                dataContextSet = true;
            }
        }

        public event RoutedEventHandler Loaded;
        public event EventHandler LayoutUpdated;

        public void RaiseLoaded()
        {
            // Nothing raises Loaded or LayoutUpdated on its own here. Silverlight raises them when
            // the element joins the live tree and after layout passes.
            RoutedEventHandler h = Loaded;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
        }

        public void RaiseLayoutUpdated()
        {
            EventHandler h = LayoutUpdated;
            if (h != null) h(this, EventArgs.Empty);
        }
    }

    public struct Point
    {
        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) : this()
        {
            Width = width;
            Height = height;
        }

        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this()
        {
            TimeSpan = timeSpan;
        }

        public TimeSpan TimeSpan { get; private set; }
    }

    public sealed class PropertyPath
    {
        public PropertyPath(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; private set; }
    }

    public class ResourceDictionary : DependencyObject
    {
        private readonly Dictionary<object, object> items = new Dictionary<object, object>();

        public object this[object key]
        {
            get { object v; return items.TryGetValue(key, out v) ? v : null; }
            set { items[key] = value; }
        }

        public int Count { get { return items.Count; } }
        public void Add(object key, object value) { items.Add(key, value); }
        public bool Contains(object key) { return items.ContainsKey(key); }
        public void Remove(object key) { items.Remove(key); }
        public void Clear() { items.Clear(); }
    }

    public class Application
    {
        private static Application current;

        public Application()
        {
            current = this;
            Resources = new ResourceDictionary();
        }

        /// <summary>The last Application created (one a process).</summary>
        public static Application Current
        {
            get { return current; }
        }

        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; set; }
    }

    public class Deployment : DependencyObject
    {
        private static readonly Deployment current = new Deployment();

        public static Deployment Current
        {
            get { return current; }
        }
    }

    public enum MessageBoxButton { OK, OKCancel }

    public enum MessageBoxResult { None = 0, OK = 1, Cancel = 2, Yes = 6, No = 7 }

    public static class MessageBox
    {
        private static MessageBoxResult nextResult = MessageBoxResult.OK;

        /// <summary>What every Show returns (OK unless a test sets another); it stays until changed.</summary>
        public static MessageBoxResult NextResult { get { return nextResult; } set { nextResult = value; } }
        public static string LastText { get; set; }
        public static string LastCaption { get; set; }
        public static int ShowCount { get; set; }

        public static MessageBoxResult Show(string messageBoxText, string caption, MessageBoxButton button)
        {
            LastText = messageBoxText;
            LastCaption = caption;
            ShowCount++;
            // No dialog is shown, nothing blocks, and the button argument is ignored. The phone
            // instead displays a modal box and waits for the user to choose.
            return nextResult;
        }
    }

    public class VisualStateManager : DependencyObject
    {
        /// <summary>Name of the last state requested (no visual states are played).</summary>
        public static string LastState { get; set; }

        public static bool GoToState(System.Windows.Controls.Control control, string stateName, bool useTransitions)
        {
            LastState = stateName;
            // This is always true, even for a state that no template defines. Silverlight returns
            // false when the state cannot be found.
            return true;
        }
    }

    public abstract class FrameworkTemplate : DependencyObject
    {
    }

    public class DataTemplate : FrameworkTemplate
    {
    }
}

namespace System.Windows.Markup
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }
    }
}

namespace System.ComponentModel
{
    public static class DesignerProperties
    {
        public static bool IsInDesignTool
        {
            get { return false; }
        }
    }
}

namespace System.Net
{
    public static class HttpUtility
    {
        /// <summary>Real encoding through System.Net.WebUtility.UrlEncode (space as '+', upper-case hex).</summary>
        public static string UrlEncode(string url)
        {
            return WebUtility.UrlEncode(url);
        }
    }
}

// Namespaces the project only imports; an empty namespace is not visible to other assemblies, so each holds an internal placeholder.
namespace System.Windows.Ink { internal static class NamespacePlaceholder { } }
namespace System.Windows.Automation.Peers { internal static class NamespacePlaceholder { } }
namespace System.Windows.Resources { internal static class NamespacePlaceholder { } }
namespace System.Net.Browser { internal static class NamespacePlaceholder { } }
