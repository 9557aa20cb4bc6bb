/*
 * Shows one text in tbl_content. The string constructor appends a semicolon, so abc displays as
 * abc;, while the parameterless one leaves tbl_content untouched.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;
using ProjectCore.Protocol;
using ProjectCore.Util;

namespace ProjectCore.Controls
{
    public partial class PersonNameControl : UserControl
    {
        public PersonNameControl()
        {
            InitializeComponent();
        }
        public PersonNameControl(string  str)
        {
            InitializeComponent();
            this.tbl_content.Text = str + ";";
        }
    }
}
