/*
 * Text entry control built on the Auto suggestion box, with a placeholder tip shown while the box
 * is empty and unfocused. The Text dependency property and Auto.Text are kept in step in both
 * directions through UpdateText, and every change runs ChangeStatus to switch between the tip and
 * the box. Pressing the TriggerChar key once per focus turns the current text into suggestions by
 * appending each TriggerSource entry. Enter raises OnEnter, and a MaxLenght other than -1 stops
 * key-downs at that length.
 */
using System;
using ProjectBase.Util;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using System.Collections;


namespace ProjectCore.Controls
{
    public partial class UserName : UserControl
    {
        public event RoutedPropertyChangedEventHandler<bool> DropDownClosed;
        public event RoutedEventHandler TextChanged;

        public event RoutedEventHandler OnEnter;

        /// <summary>
        /// Set once TriggerChar has built suggestions; HandleGotFocus clears it, so suggestions are
        /// built at most once per focus.
        /// </summary>
        private bool isTrigger;

        public InputScope InputScope
        {
            get { return Auto.InputScope; }
            set { Auto.InputScope = value; }
        }      

        public UserName()
        {
            InitializeComponent();
            Auto.GotFocus += new RoutedEventHandler(HandleGotFocus);
            Auto.LostFocus += new RoutedEventHandler(HandleLostFocus);

            Auto.DropDownClosed += new RoutedPropertyChangedEventHandler<bool>(HandleDropDownClosed);
            Auto.TextChanged += new RoutedEventHandler(HandleTextChanged);

            Auto.ItemFilter += FilterSuggestion;
            // A prefix length of 0 lets Auto offer suggestions before any text is typed.
            Auto.MinimumPrefixLength = 0;
            Auto.MinimumPopulateDelay = 600;

            ChangeStatus();
        }

        bool FilterSuggestion(string search, object value)
        {

            if (value != null && value.ToString() != search && value.ToString().Contains(search))
            {
                return true;
            }
            return false;
        }




        /// <summary>
        /// Shows the tip only when Auto's text is empty and the control is not focused, and closes
        /// the drop-down in that case; otherwise Auto is shown and the tip is collapsed. Auto is
        /// hidden through Opacity rather than Visibility, so it stays in the layout under the tip.
        /// </summary>
        private void ChangeStatus()
        {
            if (Auto.Text == "" && IsFocus == false)
            {
                Auto.Opacity = 0;
                UserNameTip.Visibility = Visibility.Visible;

                Auto.IsDropDownOpen = false;

                return;
            }

            Auto.Opacity = 1;
            UserNameTip.Visibility = Visibility.Collapsed;
        }

        // Detect text changed by user, update value, and raise TextChanged
        void HandleTextChanged(object sender, RoutedEventArgs e)
        {
            // Update string property, fire text changed with user initiated flag true
            UpdateText(Auto.Text, true);
            // The handler is copied to a local before the null check, so an unsubscribe between
            // the check and the call cannot leave it null.
            RoutedEventHandler textChanged = TextChanged;
            if (textChanged != null)
            {
                textChanged(sender, e);
            }
        }

        void HandleDropDownClosed(object sender, RoutedPropertyChangedEventArgs<bool> e)
        {
            RoutedPropertyChangedEventHandler<bool> closed = DropDownClosed;
            if (closed != null)
            {
                closed(sender, e);
            }
        }

        void HandleGotFocus(object sender, RoutedEventArgs e)
        {
            isTrigger = false;
            IsFocus = true;

            ChangeStatus();
        }

        void HandleLostFocus(object sender, RoutedEventArgs e)
        {
            IsFocus = false;

            ChangeStatus();
        }

        /// <summary>
        /// -1 means no limit; any other value is the length at which OnKeyDown starts swallowing
        /// keys.
        /// </summary>
        private int _maxLenght = -1;
        public int MaxLenght
        {
            get
            {
                return _maxLenght;
            }
            set
            {
                _maxLenght = value;
            }
        }

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Defaults to an empty string, and every change, whether from a binding or from typing
        /// through HandleTextChanged, passes through OnTextPropertyChanged.
        /// </summary>
        public static readonly DependencyProperty TextProperty = DependencyProperty.Register(
           "Text", typeof(string), typeof(UserName),
           new PropertyMetadata(string.Empty, OnTextPropertyChanged));

        /// <summary>
        /// Text属性值发生变化时发生调用的方法
        /// </summary>
        /// <param name="d">依赖属性</param>
        /// <param name="e">属性变化的事件参数</param>
        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue;
            // A null value becomes an empty string, so UpdateText never receives null from this
            // path.
            var stringValue = newValue == null ? string.Empty : newValue.ToString();
            ((UserName)d).UpdateText(stringValue, false);
        }

        /// <summary>
        /// Setting Text fires OnTextPropertyChanged, which calls back here with userInitiated false
        /// and writes the same string into Auto.Text. The nesting ends because a dependency
        /// property raises its callback only when the value actually changes. When a change starts
        /// from the Text property, that write is what carries it into Auto.
        /// </summary>
        private void UpdateText(string newValue, bool userInitiated)
        {
            Text = newValue;
            if (!userInitiated)
            {
                Auto.Text = newValue;
            }

            ChangeStatus();
        }

        /// <summary>
        /// Once Auto.Text is at or past MaxLenght, every key-down is marked handled and the base
        /// call is skipped. With MaxLenght 4 and text "abcd", the next key-down stops here.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            //限制输入的最大文字数
            if ((_maxLenght != -1) && Auto.Text.Length >= _maxLenght)
            {
                e.Handled = true;
                return;
            }

            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (!isTrigger && e.Key == TriggerChar)
            {
                isTrigger = true;

                var tips = new List<string>();
                TriggerSource.ForEach(x => tips.Add(string.Format("{0}{1}", Auto.Text, x)));

                Auto.ItemsSource = tips;
            }
            else if (e.Key == Key.Enter)
            {
                if (OnEnter != null)
                {
                    OnEnter(this, new RoutedEventArgs());
                }
                
            }
        }

        public string Tip
        {
            get { return (string)GetValue(TipProperty); }
            set { SetValue(TipProperty, value); }
        }

        public static readonly DependencyProperty TipProperty = DependencyProperty.Register(
        "Tip", typeof(string), typeof(UserName),
        new PropertyMetadata(string.Empty, OnTipPropertyChanged));

        /// <summary>
        /// Tip属性值发生变化时发生调用的方法
        /// </summary>
        /// <param name="d">依赖属性</param>
        /// <param name="e">属性变化的事件参数</param>
        private static void OnTipPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue;
            var stringValue = newValue == null ? string.Empty : newValue.ToString();
            ((UserName)d).UserNameTip.Text = stringValue;
        }

        public double TipHeight
        {
            get
            { return (double)GetValue(TipHeightProperty); }
            set { SetValue(TipHeightProperty, value); }
        }

        public static readonly DependencyProperty TipHeightProperty = DependencyProperty.Register(
           "TipHeight", typeof(double), typeof(UserName),
           new PropertyMetadata((double)80, OnHeightPropertyChanged));

        /// <summary>
        /// The value is turned into a string and parsed with ConvertHelper.GetDouble; any result at
        /// or below 0 falls back to 80, and the final value sizes both the tip and Auto.
        /// </summary>
        private static void OnHeightPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var newValue = e.NewValue;
            var stringValue = newValue == null ? string.Empty : newValue.ToString();
            var height = ConvertHelper.GetDouble(stringValue);
            height = height <= 0 ? 80 : height;

            ((UserName)d).UserNameTip.Height = height;
            ((UserName)d).Auto.Height = height;
        }

        public IEnumerable ItemsSource
        {
            get { return GetValue(ItemsSourceProperty) as IEnumerable; }
            set { SetValue(ItemsSourceProperty, value); }
        }

        /// <summary>
        /// The default is an empty string, which is itself an IEnumerable.
        /// </summary>
        public static readonly DependencyProperty ItemsSourceProperty = DependencyProperty.Register(
            "ItemsSource", typeof(IEnumerable), typeof(UserName),
            new PropertyMetadata(string.Empty, OnItemsSourcePropertyChanged));

        /// <summary>
        /// ItemsSource属性值发生变化时发生调用的方法
        /// </summary>
        /// <param name="d">依赖属性</param>
        /// <param name="e">属性变化的事件参数</param>
        private static void OnItemsSourcePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var userName = (UserName)d;

            // Auto is cleared first and then given the new value only if it is a List<string>; any
            // other IEnumerable leaves Auto with no items.
            userName.Auto.ItemsSource = null;
            var items = e.NewValue as List<string>;
            userName.Auto.ItemsSource = items;
        }

        /// <summary>
        /// Written by the focus handlers and read by ChangeStatus; it defaults to false.
        /// </summary>
        public bool IsFocus
        {
            get { return (bool)GetValue(IsFocusProperty); }
            set { SetValue(IsFocusProperty, value); }
        }

        public static readonly DependencyProperty IsFocusProperty = DependencyProperty.Register(
        "IsFocus", typeof(bool), typeof(UserName), null);


        public Brush DefaultForeground
        {
            get { return (Brush)GetValue(DefaultForegroundProperty); }
            set { SetValue(DefaultForegroundProperty, value); }
        }

        public static readonly DependencyProperty DefaultForegroundProperty = DependencyProperty.Register(
        "DefaultForeground", typeof(Brush), typeof(UserName), null);

        public List<string> TriggerSource
        {
            get { return GetValue(TriggerSourceProperty) as List<string>; }
            set { SetValue(TriggerSourceProperty, value); }
        }

        public static readonly DependencyProperty TriggerSourceProperty = DependencyProperty.Register(
        "TriggerSource", typeof(List<string>), typeof(UserName), null);

        public Key TriggerChar
        {
            get { return (Key)GetValue(TriggerCharProperty); }
            set { SetValue(TriggerCharProperty, value); }
        }

        public static readonly DependencyProperty TriggerCharProperty = DependencyProperty.Register(
        "TriggerChar", typeof(Key), typeof(UserName), new PropertyMetadata(Key.None));
    }
}
