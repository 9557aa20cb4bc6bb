/*
 * Popup user control with an optional title. It forwards its OK and Cancel button clicks to the
 * Confirm and Cancel events, passing on the original sender and arguments, and raises each event
 * only when it has subscribers.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ProjectCore.Controls.popup
{
    public partial class EditUserNamePop : UserControl
    {
        public event RoutedEventHandler Confirm;
        public event RoutedEventHandler Cancel;
        public EditUserNamePop()
        {
            InitializeComponent();
        }

        public EditUserNamePop(string title)
        {
            InitializeComponent();
            // The parameter has the same name as the element named title, so "this." is what
            // selects the element.
            this.title.Text = title;
        }

        private void OKButton_Click(object sender, RoutedEventArgs e)
        {
            if (Confirm != null)
            {
                Confirm(sender, e);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            if (Cancel != null)
            {
                Cancel(sender, e);
            }
        }
    }
}
