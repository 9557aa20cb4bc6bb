/*
 * A phone page that shows a title, a message and one button with caller-supplied text; clicking
 * the button raises CloseEvent, with the button as sender, when anyone has subscribed.
 */
using System;
using Microsoft.Phone.Controls;
using System.Windows;
using System.Windows.Controls;

namespace ProjectCore.Controls
{
    public partial class AlertPopupPage : PhoneApplicationPage
    {
        public event EventHandler CloseEvent;

        public AlertPopupPage() { }

        public AlertPopupPage(string title, string msg, string ok)
        {
            InitializeComponent();
            TipTitle.Text = title;
            Msg.Text = msg;
            Ok.Content = ok;
            Ok.Click += (s, e) => { if (CloseEvent != null) CloseEvent(s, e); };
        }
    }
}
