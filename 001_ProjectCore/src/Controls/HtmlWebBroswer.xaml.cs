/*
 * User control that shows an HTML string in its embedded browser. Setting the bindable HtmlContent
 * property fires the change callback. The callback normalises null to empty, converts the text
 * with ConvertHelper.Unicode2HTML and navigates to it. Empty content is ignored, so the page
 * already shown stays.
 */
using System.Windows;
using System.Windows.Controls;
using ProjectBase.Util;

namespace ProjectCore.Controls
{
    public partial class HtmlWebBroswer : UserControl
    {
        /// <summary>
        /// The default is an empty string, so a freshly created control never navigates until real
        /// content arrives.
        /// </summary>
        public static readonly DependencyProperty HtmlContentProperty = DependencyProperty.Register("HtmlContent", typeof(string), typeof(HtmlWebBroswer), new PropertyMetadata(string.Empty, OnHtmlContentPropertyChanged));
        public string HtmlContent
        {
            get { return GetValue(HtmlContentProperty) as string; }
            set { SetValue(HtmlContentProperty, value); }
        }

        private static void OnHtmlContentPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var web = d as HtmlWebBroswer;
            // Null becomes empty, so UpdateHtmlContent handles "no content" as one case.
            var newValue = e.NewValue == null ? string.Empty : e.NewValue.ToString();
            web.UpdateHtmlContent(newValue, false);
        }

        private void UpdateHtmlContent(string newValue, bool userInitiated)
        {
            // Returning here does not clear the browser; the previous page remains visible.
            if (string.IsNullOrEmpty(newValue))
                return;
            WebBrowser.NavigateToString(ConvertHelper.Unicode2HTML(newValue));
        }

        public HtmlWebBroswer()
        {
            InitializeComponent();
        }
    }
}
