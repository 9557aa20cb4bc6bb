/*
 * A user control with a Message string dependency property that its XAML can show; registered with
 * null metadata, so it has no change callback and defaults to null.
 */
using System.Windows;
using System.Windows.Controls;

namespace ProjectCore.Controls
{
    public partial class ProgressMessage : UserControl
    {
        public static readonly DependencyProperty MessageProperty =
            DependencyProperty.Register("Message", typeof(string),
            typeof(ProgressMessage), null);

        public string Message
        {
            get { return (string)GetValue(MessageProperty); }
            set { SetValue(MessageProperty, value); }
        }

        public ProgressMessage()
        {
            this.InitializeComponent();
        }

    }
}
