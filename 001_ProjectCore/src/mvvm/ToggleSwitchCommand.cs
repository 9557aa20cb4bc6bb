/*
 * Attached properties that bind a ToggleSwitch to an IActionCommand<object>: a click runs the
 * command, and IsEnabled follows the command's CanExecute. CommandChanged swaps out the earlier
 * wiring through the stored Unwire action. It then subscribes to Click and CanExecuteChanged and
 * syncs IsEnabled once right away. CommandParameter is read on every click and every CanExecute
 * check, so it can change after the command is set.
 */
using System;
using System.Windows;
using ProjectCore.mvvm.Contracts;
using Microsoft.Phone.Controls;

namespace ProjectCore.mvvm
{
    /// <summary> 
    /// ToggleSwitch
    /// <example> 
    /// <toolkit:ToggleSwitch mvvm:ToggleSwitchCommand.Command="{Binding   OpenCommand}" />
    /// </example>
    /// </summary> 
    public static class ToggleSwitchCommand
    {
        public static DependencyProperty CommandProperty = DependencyProperty.RegisterAttached("Command",
                                                                                                typeof(IActionCommand<object>),
                                                                                                typeof(ToggleSwitchCommand),
                                                                                                new PropertyMetadata(null, CommandChanged));


        public static DependencyProperty CommandParameterProperty = DependencyProperty.RegisterAttached("CommandParameter",
                                                                                                        typeof(object),
                                                                                                        typeof(ToggleSwitchCommand),
                                                                                                        null);

        /// <summary>
        /// Undoes the wiring of the command set before, so a new command replaces it.
        /// </summary>
        private static DependencyProperty UnwireProperty = DependencyProperty.RegisterAttached("Unwire", typeof(Action), typeof(ToggleSwitchCommand), null);


        /// <summary>
        /// Only ToggleSwitch targets are wired; any other element, or a null or non-command value,
        /// returns here.
        /// </summary>
        private static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as ToggleSwitch;
            var command = e.NewValue as IActionCommand<object>;

            if (button == null || command == null)
                return;

            // Unwire removes both handlers of the earlier command, so it no longer runs on click
            // or changes IsEnabled.
            var unwire = d.GetValue(UnwireProperty) as Action;
            if (unwire != null) unwire();
            EventHandler<RoutedEventArgs> click = (o, args) => { command.Execute(GetCommandParameter(o as DependencyObject)); };
            // Reads the parameter from d, the element the command was set on, each time the
            // command signals a change.
            EventHandler changed = (o, args) => { button.IsEnabled = command.CanExecute(GetCommandParameter(d)); };
            button.Click += click;
            command.CanExecuteChanged += changed;
            d.SetValue(UnwireProperty, new Action(() => { button.Click -= click; command.CanExecuteChanged -= changed; }));
            // Sets the starting state, since CanExecuteChanged may not fire before the first
            // click. For example, a command whose CanExecute returns false leaves the switch
            // disabled from the start.
            button.IsEnabled = command.CanExecute(GetCommandParameter(d)); ;

        }


        public static IActionCommand<object> GetCommand(DependencyObject obj)
        {
            return obj.GetValue(CommandProperty) as IActionCommand<object>;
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
