/*
 * User control that shows the text given to its constructor in tbl_content. On ManipulationStarted
 * it raises Image_Click, passing that text as the sender.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace ProjectCore.Controls
{
    public partial class InputContactControl : UserControl
    {
        public event RoutedEventHandler Image_Click;

        public InputContactControl()
        {
            InitializeComponent();
        }

        public InputContactControl(String content)
        {
            InitializeComponent();
            tbl_content.Text = content;
        }

        private void Image_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            if (Image_Click != null)
            {
                // Handlers receive the displayed string as sender, not the control, so they must
                // cast sender to string.
                Image_Click(tbl_content.Text, e);
            }
        }
    }
}
