/*
 * Attached properties that run an IActionCommand<object> when any UIElement is tapped. Setting
 * Command triggers CommandChanged, which calls the Unwire action stored on the element to detach
 * the previous handler. It then attaches a new Tap handler and stores a fresh Unwire action. The
 * handler reads CommandParameter from the element at tap time, so later changes to the parameter
 * take effect. CanExecute is never consulted, so the element stays enabled whatever the command's
 * state.
 */
using System;
using System.Windows;
using System.Windows.Input;
using ProjectCore.mvvm.Contracts;
using System.Windows.Controls.Primitives;

namespace ProjectCore.mvvm
{
    /// <summary> 
    /// 支持所有继承自System.Windows.UIElement的控件
    /// <example> 
    /// <Image  f:TapCommand.Command="{Binding   ClickCommand}"/>
    /// </example>
    /// </summary> 

    public class TapCommand
    {
        public static DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command",
                                                                                                typeof(IActionCommand<object>),
                                                                                                typeof(TapCommand),
                                                                                                new PropertyMetadata(null, CommandChanged));

        public static DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached("CommandParameter",
                                                                                                        typeof(object),
                                                                                                        typeof(TapCommand),
                                                                                                        null);

        /// <summary>
        /// Undoes the wiring of the command set before, so a new command replaces it.
        /// </summary>
        private static DependencyProperty UnwireProperty = DependencyProperty.RegisterAttached("Unwire", typeof(Action), typeof(TapCommand), null);


        /// <summary>
        /// Returns without change when the target is not a UIElement or the new value is null or
        /// not an IActionCommand&lt;object&gt;.
        /// </summary>
        static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as System.Windows.UIElement;
            var command = e.NewValue as IActionCommand<object>;

            if (button == null || command == null)
                return;

            // Unwiring first keeps one handler per element: set Command to A, then B, and a tap
            // runs only B, not both.
            var unwire = d.GetValue(UnwireProperty) as Action;
            if (unwire != null) unwire();
            EventHandler<GestureEventArgs> tap = (o, args) =>
                              {
                                  // The sender is the tapped element, so its current
                                  // CommandParameter is passed.
                                  command.Execute(GetCommandParameter(o as DependencyObject));
                              };
            button.Tap += tap;
            // The stored action captures this exact delegate, which is what lets the next
            // CommandChanged remove it.
            d.SetValue(UnwireProperty, new Action(() => button.Tap -= tap));
        }



        public static IActionCommand<object> GetCommand(DependencyObject obj)
        {
            return (IActionCommand<object>)obj.GetValue(CommandProperty);
        }
        public static void SetCommand(DependencyObject obj, IActionCommand<object> value)
        {
            obj.SetValue(CommandProperty, value);
        }

        public static object GetCommandParameter(DependencyObject obj)
        {
            return obj.GetValue(CommandParameterProperty);
        }
        public static void SetCommandParameter(DependencyObject obj, object value)
        {
            obj.SetValue(CommandParameterProperty, value);
        }
    }
}
