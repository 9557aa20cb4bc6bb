/*
 * A trigger action that navigates the root visual to a relative page address built from TargetPage
 * and its child parameters. When the trigger fires, Invoke checks that the application's
 * RootVisual can navigate. BuildUriString then appends the query string from BuildQueryString to
 * TargetPage. Parameters is the XAML content property, so parameter elements written inside the
 * action are added to it.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using System.Windows.Markup;
using System.Windows.Navigation;

namespace ProjectCore.Controls
{
    /// <summary>
    /// 页面间跳转时的参数列表
    /// 获取方法： NavigationContext.QueryString.TryGetValue("PassParameter", out uri);
    /// </summary>
    [ContentProperty("Parameters")]
    public class NavigateWithQueryStringAction:TriggerAction<DependencyObject>
    {
        /// <summary>
        /// Parameters has no default value in its registration, so each instance gets its own
        /// collection here. XAML children need it to add into, and BuildQueryString reads Count
        /// with no null check.
        /// </summary>
        public NavigateWithQueryStringAction()
        {
            this.Parameters = new ParameterCollection();
        }

        public static readonly DependencyProperty TargetPageProperty =
            DependencyProperty.Register("TargetPage", typeof(string), typeof(NavigateWithQueryStringAction),
            new PropertyMetadata(string.Empty));
        public string TargetPage
        {
            get { return (string)GetValue(TargetPageProperty); }
            set { SetValue(TargetPageProperty, value); }
        }

        public static readonly DependencyProperty ParametersProperty =
           DependencyProperty.Register("Parameters", typeof(ParameterCollection), typeof(NavigateWithQueryStringAction),
           null);
        public ParameterCollection Parameters
        {
            get { return (ParameterCollection)GetValue(ParametersProperty); }
            set { SetValue(ParametersProperty, value); }
        }

        /// <summary>
        /// Throws NotSupportedException when RootVisual is not an INavigate; a null, empty or
        /// whitespace TargetPage makes the call do nothing.
        /// </summary>
        protected override void Invoke(object parameter)
        {
            INavigate navigate = Application.Current.RootVisual as INavigate;
            if (navigate == null)
            {
                throw new NotSupportedException();
            }

            if (!string.IsNullOrWhiteSpace(this.TargetPage))
                navigate.Navigate(new Uri(BuildUriString(), UriKind.Relative));
        }

        private string BuildUriString()
        {
            return this.TargetPage + BuildQueryString();
        }

        private string BuildQueryString()
        {
            string queryString = string.Empty;
            // Aggregate throws on an empty sequence, so this count check is what lets no
            // parameters produce the empty string.
            if (this.Parameters.Count > 0)
            {
                // Example: Field a with Value 1 and Field b with Value 2 give "?a=1&b=2". Values are
                // escaped, so "&", "=" or a space in one stays in it. With no parameters the result
                // is an empty string.
                queryString = "?" + this.Parameters.Select(p => p.Field + "=" + Uri.EscapeDataString(p.Value ?? "")).Aggregate((x, y) => x + "&" + y);
            }
            return queryString;
        }
    }
}
