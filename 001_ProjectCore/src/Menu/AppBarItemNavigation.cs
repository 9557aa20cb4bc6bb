using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;

namespace ProjectCore.Menu
{
    /// <summary>
    /// App bar behaviour that navigates the associated page's NavigationService when its item is
    /// clicked.
    /// </summary>
    public class AppBarItemNavigation : AppBarItemBehavior
    {
        public static readonly DependencyProperty TargetPageProperty =
            DependencyProperty.Register("TargetPage", typeof(string), typeof(AppBarItemNavigation), new PropertyMetadata(string.Empty));
        /// <summary>
        /// Gets or sets the Target Page for the <see cref="Frame"/> to navigate to. Use <value>String.Empty</value> for GoBack.
        /// </summary>
        public string TargetPage
        {
            get { return (string)GetValue(TargetPageProperty); }
            set { SetValue(TargetPageProperty, value); }
        } 
        /// <summary>
        /// An empty or whitespace TargetPage means go back, and with no back history the click does
        /// nothing. Any other value must be a relative URI; otherwise the Uri constructor throws.
        /// </summary>
        protected override void OnItemClick()
        {
            var navigation = AssociatedObject.NavigationService;
            if (string.IsNullOrWhiteSpace(TargetPage))
            {
                if (navigation.CanGoBack)
                    // navigate back
                    navigation.GoBack();
            }
            else
            {
                // Navigate to a new page
                navigation.Navigate(new System.Uri(TargetPage, UriKind.Relative));
            }
        }
    }
}
