// Stand-in for the Windows Phone platform: Microsoft.Phone.* (pages, frame, toolkit controls, shell, tasks, device and network info).
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.UserData { internal static class NamespacePlaceholder { } }

namespace Microsoft.Phone.Controls
{
    public class PhoneApplicationPage : Page
    {
        public IApplicationBar ApplicationBar { get; set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        /// <summary>Raises BackKeyPress; returns true when a handler cancelled it.</summary>
        public bool RaiseBackKeyPress()
        {
            // Nothing else raises BackKeyPress in this stub. On the phone, the hardware Back
            // button raises it through OnBackKeyPress, and cancelling the event stops the back
            // navigation.
            CancelEventArgs e = new CancelEventArgs();
            EventHandler<CancelEventArgs> h = BackKeyPress;
            if (h != null) h(this, e);
            return e.Cancel;
        }
    }

    /// <summary>The root frame: Navigate(Uri) shows a new PhoneApplicationPage (see Frame).</summary>
    public class PhoneApplicationFrame : Frame
    {
        internal override object CreatePage(Uri source)
        {
            // The source Uri is ignored, so every navigation yields a blank page. The phone frame
            // instead creates the page class that the Uri's XAML file names.
            return new PhoneApplicationPage();
        }
    }

    public sealed class WebBrowser : Control
    {
        /// <summary>The last string given to NavigateToString.</summary>
        public string NavigatedString { get; private set; }

        public void NavigateToString(string html)
        {
            // This only records the markup. Nothing is rendered, and no Navigating, Navigated or
            // LoadCompleted events are raised, unlike the real control.
            NavigatedString = html;
        }
    }

    public class ToggleSwitch : ContentControl
    {
        public event EventHandler<RoutedEventArgs> Click;

        public void RaiseClick()
        {
            EventHandler<RoutedEventArgs> h = Click;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    /// <summary>Toolkit context-menu item (no menu is drawn here).</summary>
    public class MenuItem : Control
    {
        public object Header { get; set; }
        public event RoutedEventHandler Click;

        public void RaiseClick()
        {
            RoutedEventHandler h = Click;
            if (h != null) h(this, new RoutedEventArgs { OriginalSource = this });
        }
    }

    public class PerformanceProgressBar : Control
    {
        public bool IsIndeterminate { get; set; }
    }

    public delegate bool AutoCompleteFilterPredicate<T>(string search, T item);

    public interface ISelectionAdapter
    {
    }

    public class PopulatingEventArgs : RoutedEventArgs
    {
        public PopulatingEventArgs(string parameter)
        {
            Parameter = parameter;
        }

        public string Parameter { get; private set; }
        public bool Cancel { get; set; }
    }

    public class PopulatedEventArgs : RoutedEventArgs
    {
        public PopulatedEventArgs(IEnumerable data)
        {
            Data = data;
        }

        public IEnumerable Data { get; private set; }
    }

    public class RoutedPropertyChangingEventArgs<T> : RoutedEventArgs
    {
        public RoutedPropertyChangingEventArgs(T oldValue, T newValue)
        {
            OldValue = oldValue;
            NewValue = newValue;
        }

        public T OldValue { get; private set; }
        public T NewValue { get; private set; }
        public bool Cancel { get; set; }
    }

    /// <summary>
    /// Setting Text to a new value calls OnTextChanged (raises TextChanged); changing IsDropDownOpen calls
    /// OnDropDownOpening/Opened or OnDropDownClosing/Closed (the latter raises DropDownClosed), as the toolkit does.
    /// </summary>
    public class AutoCompleteBox : Control
    {
        public static readonly DependencyProperty ItemsSourceProperty =
            DependencyProperty.Register("ItemsSource", typeof(IEnumerable), typeof(AutoCompleteBox), null);

        private string text = string.Empty;
        private bool isDropDownOpen;
        private int minimumPrefixLength = 1;

        public IEnumerable ItemsSource
        {
            get { return (IEnumerable)GetValue(ItemsSourceProperty); }
            set { SetValue(ItemsSourceProperty, value); }
        }

        public string Text
        {
            get { return text; }
            set
            {
                string v = value ?? string.Empty;
                if (v == text) return;
                text = v;
                // Changing Text never populates or opens the drop-down here. The toolkit filters
                // ItemsSource once the text reaches MinimumPrefixLength and MinimumPopulateDelay
                // has passed.
                OnTextChanged(new RoutedEventArgs { OriginalSource = this });
            }
        }

        public bool IsDropDownOpen
        {
            get { return isDropDownOpen; }
            set
            {
                if (value == isDropDownOpen) return;
                bool old = isDropDownOpen;
                RoutedPropertyChangingEventArgs<bool> changing = new RoutedPropertyChangingEventArgs<bool>(old, value);
                if (value) OnDropDownOpening(changing); else OnDropDownClosing(changing);
                if (changing.Cancel) return;
                isDropDownOpen = value;
                RoutedPropertyChangedEventArgs<bool> changed = new RoutedPropertyChangedEventArgs<bool>(old, value);
                if (value) OnDropDownOpened(changed); else OnDropDownClosed(changed);
            }
        }

        public AutoCompleteFilterPredicate<object> ItemFilter { get; set; }
        public int MinimumPrefixLength { get { return minimumPrefixLength; } set { minimumPrefixLength = value; } }
        public int MinimumPopulateDelay { get; set; }
        public InputScope InputScope { get; set; }

        public event RoutedEventHandler TextChanged;
        public event RoutedPropertyChangedEventHandler<bool> DropDownClosed;

        protected virtual void OnSelectionChanged(SelectionChangedEventArgs e) { }

        protected virtual void OnTextChanged(RoutedEventArgs e)
        {
            RoutedEventHandler h = TextChanged;
            if (h != null) h(this, e);
        }

        protected virtual ISelectionAdapter GetSelectionAdapterPart()
        {
            // This is always null here because no template is applied. The toolkit returns an
            // adapter wrapping the template's selector part.
            return null;
        }

        protected virtual void OnDropDownClosed(RoutedPropertyChangedEventArgs<bool> e)
        {
            RoutedPropertyChangedEventHandler<bool> h = DropDownClosed;
            if (h != null) h(this, e);
        }

        /// <summary>
        /// These hooks are empty, so no DropDownClosing, DropDownOpened or DropDownOpening events
        /// exist or fire, unlike the toolkit; only DropDownClosed is raised.
        /// </summary>
        protected virtual void OnDropDownClosing(RoutedPropertyChangingEventArgs<bool> e) { }
        protected virtual void OnDropDownOpened(RoutedPropertyChangedEventArgs<bool> e) { }
        protected virtual void OnDropDownOpening(RoutedPropertyChangingEventArgs<bool> e) { }
        /// <summary>
        /// These are empty and populating never starts here, so the toolkit's Populating and
        /// Populated events have no counterpart.
        /// </summary>
        protected virtual void OnPopulated(PopulatedEventArgs e) { }
        protected virtual void OnPopulating(PopulatingEventArgs e) { }
    }
}

namespace Microsoft.Phone.Shell
{
    public interface IApplicationBarMenuItem
    {
        bool IsEnabled { get; set; }
        string Text { get; set; }
        event EventHandler Click;
    }

    public interface IApplicationBarIconButton : IApplicationBarMenuItem
    {
        Uri IconUri { get; set; }
    }

    public interface IApplicationBar
    {
        IList Buttons { get; }
        IList MenuItems { get; }
        bool IsVisible { get; set; }
        bool IsMenuEnabled { get; set; }
    }

    public class ApplicationBar : IApplicationBar
    {
        private readonly ArrayList buttons = new ArrayList();
        private readonly ArrayList menuItems = new ArrayList();
        private bool isVisible = true;
        private bool isMenuEnabled = true;

        public IList Buttons { get { return buttons; } }
        public IList MenuItems { get { return menuItems; } }
        public bool IsVisible { get { return isVisible; } set { isVisible = value; } }
        public bool IsMenuEnabled { get { return isMenuEnabled; } set { isMenuEnabled = value; } }
    }

    public class ApplicationBarMenuItem : IApplicationBarMenuItem
    {
        private bool isEnabled = true;

        public bool IsEnabled { get { return isEnabled; } set { isEnabled = value; } }
        public string Text { get; set; }
        public event EventHandler Click;

        public void RaiseClick()
        {
            EventHandler h = Click;
            if (h != null) h(this, EventArgs.Empty);
        }
    }

    public class ApplicationBarIconButton : ApplicationBarMenuItem, IApplicationBarIconButton
    {
        public ApplicationBarIconButton()
        {
        }

        public ApplicationBarIconButton(Uri iconUri)
        {
            IconUri = iconUri;
        }

        public Uri IconUri { get; set; }
    }

    public sealed class LaunchingEventArgs : EventArgs
    {
    }

    public sealed class ActivatedEventArgs : EventArgs
    {
        public ActivatedEventArgs(bool isApplicationInstancePreserved)
        {
            IsApplicationInstancePreserved = isApplicationInstancePreserved;
        }

        public bool IsApplicationInstancePreserved { get; private set; }
    }

    public sealed class DeactivatedEventArgs : EventArgs
    {
    }

    public sealed class ClosingEventArgs : EventArgs
    {
    }

    /// <summary>Lifetime events are raised by the host through RaiseXxx, on the calling thread.</summary>
    public sealed class PhoneApplicationService
    {
        private static PhoneApplicationService current;
        private readonly Dictionary<string, object> state = new Dictionary<string, object>();

        public PhoneApplicationService()
        {
            if (current == null) current = this;
        }

        public static PhoneApplicationService Current
        {
            get
            {
                if (current == null) new PhoneApplicationService();
                return current;
            }
        }

        public IDictionary<string, object> State { get { return state; } }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;
        public event EventHandler<ClosingEventArgs> Closing;

        public void RaiseLaunching()
        {
            EventHandler<LaunchingEventArgs> h = Launching;
            if (h != null) h(this, new LaunchingEventArgs());
        }

        public void RaiseActivated(bool isApplicationInstancePreserved)
        {
            EventHandler<ActivatedEventArgs> h = Activated;
            if (h != null) h(this, new ActivatedEventArgs(isApplicationInstancePreserved));
        }

        public void RaiseDeactivated()
        {
            EventHandler<DeactivatedEventArgs> h = Deactivated;
            if (h != null) h(this, new DeactivatedEventArgs());
        }

        public void RaiseClosing()
        {
            EventHandler<ClosingEventArgs> h = Closing;
            if (h != null) h(this, new ClosingEventArgs());
        }
    }
}

namespace Microsoft.Phone.Tasks
{
    public sealed class EmailComposeTask
    {
        /// <summary>The last task Show() was called on.</summary>
        public static EmailComposeTask LastShown { get; set; }

        public string Subject { get; set; }
        public string Body { get; set; }

        public void Show()
        {
            // This only records the task. No compose screen opens, unlike the phone, which hands
            // Subject and Body to the email app.
            LastShown = this;
        }
    }
}

namespace Microsoft.Phone.Info
{
    public static class DeviceStatus
    {
        /// <summary>
        /// The name is fixed but writable here. On the phone, DeviceName is read-only and reports
        /// the device's own name.
        /// </summary>
        private static string deviceName = "StandInPhone";

        public static string DeviceName { get { return deviceName; } set { deviceName = value; } }
    }
}

namespace Microsoft.Phone.Net.NetworkInformation
{
    public enum NetworkInterfaceType
    {
        None = 0,
        Unknown = 1,
        Ethernet = 6,
        Wireless80211 = 71,
        MobileBroadbandGsm = 145,
        MobileBroadbandCdma = 146
    }

    public enum NetworkNotificationType { InterfaceConnected, InterfaceDisconnected, CharacteristicUpdate }

    public sealed class NetworkInterfaceInfo
    {
        public NetworkInterfaceInfo(NetworkInterfaceType interfaceType)
        {
            InterfaceType = interfaceType;
        }

        public NetworkInterfaceType InterfaceType { get; private set; }
    }

    public class NetworkNotificationEventArgs : EventArgs
    {
        public NetworkNotificationEventArgs(NetworkInterfaceInfo networkInterface, NetworkNotificationType notificationType)
        {
            NetworkInterface = networkInterface;
            NotificationType = notificationType;
        }

        public NetworkInterfaceInfo NetworkInterface { get; private set; }
        public NetworkNotificationType NotificationType { get; private set; }
    }

    public static class NetworkInterface
    {
        /// <summary>
        /// The value starts as Wireless80211 and can be set. On the phone this property is
        /// read-only and reflects the live connection.
        /// </summary>
        private static NetworkInterfaceType networkInterfaceType = NetworkInterfaceType.Wireless80211;

        public static NetworkInterfaceType NetworkInterfaceType
        {
            get { return networkInterfaceType; }
            set { networkInterfaceType = value; }
        }
    }

    public static class DeviceNetworkInformation
    {
        /// <summary>
        /// The value starts true and can be set, unlike the phone's read-only value.
        /// </summary>
        private static bool isNetworkAvailable = true;

        public static bool IsNetworkAvailable { get { return isNetworkAvailable; } set { isNetworkAvailable = value; } }

        public static event EventHandler<NetworkNotificationEventArgs> NetworkAvailabilityChanged;

        /// <summary>
        /// Sets IsNetworkAvailable and NetworkInterface.NetworkInterfaceType, then raises NetworkAvailabilityChanged
        /// (InterfaceConnected or InterfaceDisconnected) on the calling thread.
        /// </summary>
        public static void RaiseNetworkAvailabilityChanged(bool isAvailable, NetworkInterfaceType type)
        {
            isNetworkAvailable = isAvailable;
            NetworkInterface.NetworkInterfaceType = type;
            EventHandler<NetworkNotificationEventArgs> h = NetworkAvailabilityChanged;
            if (h != null)
            {
                h(null, new NetworkNotificationEventArgs(new NetworkInterfaceInfo(type),
                    isAvailable ? NetworkNotificationType.InterfaceConnected : NetworkNotificationType.InterfaceDisconnected));
            }
        }
    }
}
