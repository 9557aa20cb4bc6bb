/*
 * Attached properties that run a command when a ScrollViewer is at its top or bottom, either the
 * viewer itself or one found inside a templated Control. Setting BottomCommand or TopCommand
 * triggers a change callback. That callback binds at once for a ScrollViewer, or waits for Loaded
 * for another Control. Binding subscribes to MouseMove to test the offset and to CanExecuteChanged
 * to keep IsEnabled in step. Parameters are read whenever the command runs or CanExecute is
 * checked.
 */
using System.Windows;
using System.Windows.Controls;
using ProjectCore.mvvm.Contracts;
using ProjectBase.extension;

namespace ProjectCore.mvvm
{
    /// <summary>
    /// ScrollViewer 绑定命令。
    /// </summary>
    public static class ScrollViewerCommand
    {
	    #region Atteached BottomCommand

	    public static DependencyProperty BottomCommandProperty =
	        DependencyProperty.RegisterAttached("BottomCommand", typeof(IActionCommand<object>), typeof(ScrollViewerCommand),
	            new PropertyMetadata(null, BottomCommandChanged));

	    private static void BottomCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	    {
	        // A value that is not an IActionCommand becomes null here, and BindingBottomCommand
	        // then returns without binding.
	        var command = e.NewValue as IActionCommand<object>;
	        if (d is ScrollViewer)
	        {
	            var Scroll = d as ScrollViewer;
	            BindingBottomCommand(Scroll, command);
	        }
	        else if (d is Control)
	        {
	            var ctrl = d as Control;
	            if (ctrl == null) return;
	            // A templated control has no visual children until it is loaded, so the inner
	            // ScrollViewer is looked up on Loaded rather than now. The handler detaches itself, so
	            // a control loaded again does not bind the command twice.
	            RoutedEventHandler loaded = null;
	            loaded = (o, args) =>
	                {
	                    ctrl.Loaded -= loaded;
	                    var uiParent = d as UIElement;
	                    if (uiParent == null) return;
	                    // Searched from d, the control carrying the property. If no viewer is
	                    // found, BindingBottomCommand receives null and does nothing.
	                    ScrollViewer Scroll = uiParent.FindChildOfType<ScrollViewer>();
                        BindingBottomCommand(Scroll, command);
	                };
	            ctrl.Loaded += loaded;
	        }
	    }

        /// <summary>
        /// 绑定Scroll滑动到最下方时执行的命令
        /// </summary>
        /// <param name="Scroll"></param>
        /// <param name="command"></param>
	    private static void BindingBottomCommand(ScrollViewer Scroll, IActionCommand<object> command)
	    {
	        if (Scroll == null || command == null) return;

	        // The test runs on pointer movement over the viewer, not on scroll changes. So the
	        // command can run repeatedly while the pointer moves at the bottom.
	        Scroll.MouseMove += (o, args) =>
	        {
	            // With ScrollableHeight 1000 and ViewportHeight 400, any offset of 600 or more
	            // counts as the bottom. The positive-offset check means an offset of 0 never
	            // triggers.
	            if (Scroll.VerticalOffset > 0 &&
	                Scroll.VerticalOffset >= Scroll.ScrollableHeight - Scroll.ViewportHeight)
	            {
	                // The MouseMove sender is the ScrollViewer itself. So the parameter must be
	                // set on the ScrollViewer, not on an outer Control.
	                command.Execute(GetBottomCommandParameter(o as DependencyObject));
	            }
	        };
	        // Re-evaluated whenever the command reports a change, so a command that cannot execute
	        // disables the viewer.
	        command.CanExecuteChanged += (o, args) =>
	        {
	            Scroll.IsEnabled = command.CanExecute(GetBottomCommandParameter(Scroll));
	        };
	        // Sets the initial state, since CanExecuteChanged only fires on later changes.
	        Scroll.IsEnabled = command.CanExecute(GetBottomCommandParameter(Scroll));
	    }

	    public static IActionCommand<object> GetBottomCommand(DependencyObject obj)
	    {
	        return obj.GetValue(BottomCommandProperty) as IActionCommand<object>;
	    }

	    public static void SetBottomCommand(DependencyObject obj, IActionCommand<object> value)
	    {
	        obj.SetValue(BottomCommandProperty, value);
	    }

	    #endregion

	    #region Atteached BottomCommandParameter

	    public static DependencyProperty BottomCommandParameterProperty =
	        DependencyProperty.RegisterAttached("BottomCommandParameter", typeof(object), typeof(ScrollViewerCommand),
	        new PropertyMetadata(null));

	    public static object GetBottomCommandParameter(DependencyObject obj)
	    {
	        // Tolerates null because the MouseMove sender is cast with as.
	        if (obj == null) return null;
	        return obj.GetValue(BottomCommandParameterProperty);
	    }

	    public static void SetBottomCommandParameter(DependencyObject obj, object value)
	    {
	        obj.SetValue(BottomCommandParameterProperty, value);
	    }

	    #endregion

        #region Atteached TopCommand

        public static DependencyProperty TopCommandProperty =
            DependencyProperty.RegisterAttached("TopCommand", typeof(IActionCommand<object>), typeof(ScrollViewerCommand),
                new PropertyMetadata(null, TopCommandChanged));

        private static void TopCommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var command = e.NewValue as IActionCommand<object>;
            if (d is ScrollViewer)
            {
                var Scroll = d as ScrollViewer;
                BindingTopCommand(Scroll, command);
            }
            else if (d is Control)
            {
                var ctrl = d as Control;
                if (ctrl == null) return;
                // Detaches itself, as for BottomCommand.
                RoutedEventHandler loaded = null;
                loaded = (o, args) =>
                {
                    ctrl.Loaded -= loaded;
                    var uiParent = d as UIElement;
                    if (uiParent == null) return;
                    ScrollViewer Scroll = uiParent.FindChildOfType<ScrollViewer>();
                    BindingTopCommand(Scroll, command);
                };
                ctrl.Loaded += loaded;
            }
        }

        /// <summary>
        /// 绑定Scroll滑动到最上方时执行的命令
        /// </summary>
        /// <param name="Scroll"></param>
        /// <param name="command"></param>
        private static void BindingTopCommand(ScrollViewer Scroll, IActionCommand<object> command)
        {
            if (Scroll == null || command == null) return;

            Scroll.MouseMove += (o, args) =>
            {
                // The top is an offset of exactly 0. Unlike the bottom test, this also holds for
                // content that cannot scroll, so the command runs on every mouse move there.
                if (Scroll.VerticalOffset == 0)
                {
                    command.Execute(GetTopCommandParameter(o as DependencyObject));
                }
            };
            command.CanExecuteChanged += (o, args) =>
            {
                Scroll.IsEnabled = command.CanExecute(GetTopCommandParameter(Scroll));
            };
            // When both commands are set on one viewer, each writes IsEnabled, so the latest
            // CanExecute result from either one decides it.
            Scroll.IsEnabled = command.CanExecute(GetTopCommandParameter(Scroll));
        }

        public static IActionCommand<object> GetTopCommand(DependencyObject obj)
        {
            return obj.GetValue(TopCommandProperty) as IActionCommand<object>;
        }

        public static void SetTopCommand(DependencyObject obj, IActionCommand<object> value)
        {
            obj.SetValue(TopCommandProperty, value);
        }

        #endregion

        #region Atteached TopCommandParameter

        public static DependencyProperty TopCommandParameterProperty =
            DependencyProperty.RegisterAttached("TopCommandParameter", typeof(object), typeof(ScrollViewerCommand),
            new PropertyMetadata(null));

        public static object GetTopCommandParameter(DependencyObject obj)
        {
            if (obj == null) return null;
            return obj.GetValue(TopCommandParameterProperty);
        }

        public static void SetTopCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(TopCommandParameterProperty, value);
        }

        #endregion
    }
}
