/*
 * A password input with a placeholder: the inner PasswordValue box takes the typed text, and the
 * PasswordTip text block shows the Tip string while the box is empty. The Password dependency
 * property and the inner box are kept in step through UpdatePassword. Its userInitiated flag
 * separates a value the user typed, which must not be written back, from one set from outside,
 * which must be copied in. Focus events from both the inner box and the control set IsFocus, and
 * ChangeStatus combines that with emptiness to choose between the tip and the box.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ProjectCore.Controls
{
    public partial class PasswordBox : UserControl
    {
        public event RoutedEventHandler OnEnter;

        #region 依赖属性

        public static readonly DependencyProperty PasswordProperty = DependencyProperty.Register("Password", typeof(string), typeof(PasswordBox), new PropertyMetadata(string.Empty, OnPasswordPropertyChanged));

        public static readonly DependencyProperty TipProperty = DependencyProperty.Register("Tip", typeof(string), typeof(PasswordBox), new PropertyMetadata(string.Empty, OnTipPropertyChanged));

        public static readonly DependencyProperty DefaultForegroundProperty = DependencyProperty.Register("DefaultForeground", typeof(Brush), typeof(PasswordBox), null);

        public static readonly DependencyProperty IsFocusProperty = DependencyProperty.Register("IsFocus", typeof(bool), typeof(PasswordBox), null);
        #endregion
        public string Password
        {
            get
            {
                return base.GetValue(PasswordProperty) as string;
            }
            set
            {
                base.SetValue(PasswordProperty, value);
            }
        }
        /// <summary>
        /// Runs for every change of Password, including the one UpdatePassword makes itself. The
        /// dependency property skips the callback when the new value equals the old one, so that
        /// nested set ends the cycle. A null value becomes an empty string before it reaches the
        /// inner box.
        /// </summary>
        private static void OnPasswordPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = d as PasswordBox;

            object newValue = e.NewValue;
            string text = (newValue == null) ? string.Empty : newValue.ToString();

            passwordBox.UpdatePassword(text, false); 
        }
        /// <summary>
        /// Focus handlers go on both the inner box and the control itself. The final ChangeStatus
        /// call sets the initial state, with the tip showing while the box is empty and unfocused.
        /// </summary>
        public PasswordBox()
        {
            InitializeComponent();

            

            this.PasswordValue.GotFocus+=new RoutedEventHandler(PasswordValue_GotFocus);
            this.PasswordValue.LostFocus += new RoutedEventHandler(PasswordValue_LostFocus);

            this.PasswordValue.PasswordChanged += new RoutedEventHandler(HandlePasswordChanged);
            this.PasswordValue.KeyUp += new KeyEventHandler(KeyUped);
            this.GotFocus += new RoutedEventHandler(PasswordValue_GotFocus);
            this.LostFocus+=new RoutedEventHandler(PasswordValue_LostFocus);  
                ChangeStatus();
            


        }
        
        
       
        private void HandlePasswordChanged(object sender,RoutedEventArgs e)
        { 
            UpdatePassword(this.PasswordValue.Password, true); 
        }
        private void PasswordValue_GotFocus(object sender, RoutedEventArgs e)
        {
            this.IsFocus = true; 
            ChangeStatus();
        }
        private void PasswordValue_LostFocus(object sender, RoutedEventArgs e)
        {
            this.IsFocus = false; 
            ChangeStatus();

        }
       
        /// <summary>
        /// Hides the box with Opacity 0 rather than collapsing it, so it keeps its place in layout
        /// and can still be tapped to take focus.
        /// </summary>
        private void ChangeStatus()
        { 
            if (this.PasswordValue.Password == "" && (!this.IsFocus))
            {
                this.PasswordValue.Opacity = 0;
                this.PasswordTip.Visibility = Visibility.Visible;
            }
            else
            {
                this.PasswordValue.Opacity = 1;
                this.PasswordTip.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Here the tip depends only on emptiness, not on IsFocus, so clearing the text while
        /// focused shows the tip until the next focus change calls ChangeStatus.
        /// </summary>
        private void UpdatePassword(string newValue, bool userInitiated)
        {
            this.Password = newValue;
            if (!userInitiated)
            {
                this.PasswordValue.Password = newValue;
            }
            if (this.PasswordValue.Password == "")
            {
                this.PasswordValue.Opacity = 0;
                this.PasswordTip.Visibility = Visibility.Visible;
            }
            else
            {
                this.PasswordValue.Opacity = 1;
                this.PasswordTip.Visibility = Visibility.Collapsed;
            }
        }
        public string Tip
        {
            get
            {
                return base.GetValue(TipProperty) as string;
            }
            set
            {
                base.SetValue(TipProperty, value);
            }
        }
        /// <summary>
        /// Writes the text straight into PasswordTip; a null Tip shows as empty.
        /// </summary>
        private static void OnTipPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PasswordBox passwordBox = d as PasswordBox;
            object newValue = e.NewValue;

            string text = (newValue == null) ? string.Empty : newValue.ToString();
            passwordBox.PasswordTip.Text = text;
        }
        public Brush DefaultForeground
        {
            get
            {
                return (Brush)base.GetValue(DefaultForegroundProperty);
            }
            set
            {
                base.SetValue(DefaultForegroundProperty, value);
            }
        }
        public bool IsFocus
        {
            get
            {
                return (bool)base.GetValue(IsFocusProperty);
            }
            set
            {
                base.SetValue(IsFocusProperty, value);
            }
        }
        /// <summary>
        /// Fires OnEnter on key-up of Enter, with this control as sender and new empty args; other
        /// keys are ignored.
        /// </summary>
        protected void KeyUped(object sender, KeyEventArgs e)
        {  
            if (e.Key == Key.Enter)
            {
                if (OnEnter != null)
                {
                    OnEnter(this, new RoutedEventArgs());
                }
            }
        }
        /// <summary>
        /// Marks Space as handled after base handling, so the key-down stops routing past this
        /// control.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        { 
            base.OnKeyDown(e);
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            } 
        }
    }
}
