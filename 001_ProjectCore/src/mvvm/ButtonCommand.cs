/*
 * Attached properties that bind an IActionCommand<object> to any ButtonBase. When Command changes,
 * CommandChanged removes the previous wiring through a stored closure, hooks Click to Execute and
 * CanExecuteChanged to IsEnabled, and sets IsEnabled at once. Both calls take the button's current
 * CommandParameter.
 */
using System;
using System.Windows;
using System.Windows.Controls.Primitives;
using ProjectCore.mvvm.Contracts;

namespace ProjectCore.mvvm
{
    public static class ButtonCommand
    {
        public static DependencyProperty CommandProperty
            = DependencyProperty.RegisterAttached("Command",
                                                  typeof(IActionCommand<object>), typeof(ButtonCommand), new PropertyMetadata(null, CommandChanged));


        /// <summary>
        /// Has no change callback, so a new parameter is used at the next click, but IsEnabled is
        /// rechecked only when the command raises CanExecuteChanged or is replaced.
        /// </summary>
        public static DependencyProperty CommandParameterProperty
            = DependencyProperty.RegisterAttached("CommandParameter", typeof(object), typeof(ButtonCommand), null);

        /// <summary>
        /// Undoes the wiring of the command set before, so a new command replaces it.
        /// </summary>
        private static DependencyProperty UnwireProperty
            = DependencyProperty.RegisterAttached("Unwire", typeof(Action), typeof(ButtonCommand), null);

        /// <summary>
        /// 当dObj的CommandProperty值发生变化时调用
        /// </summary>
        /// <param name="d"></param>
        /// <param name="e"></param>
        static void CommandChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var button = d as ButtonBase;
            var command = e.NewValue as IActionCommand<object>;
            if(button == null || command == null) return;
            // Running the stored closure first detaches the previous command's handlers, so
            // replacing a command leaves only one Click and one CanExecuteChanged subscription.
            var unwire = d.GetValue(UnwireProperty) as Action;
            if (unwire != null) unwire();
            //设置点击和状态变化时的事件
            RoutedEventHandler click = (o, args) => command.Execute(GetCommandParameter((DependencyObject)o));
            EventHandler changed = (o, args) => button.IsEnabled = command.CanExecute(GetCommandParameter(d));
            button.Click += click;
            command.CanExecuteChanged += changed;
            // The closure captures the exact delegate instances, which is what lets -= remove them
            // later.
            d.SetValue(UnwireProperty, new Action(() => { button.Click -= click; command.CanExecuteChanged -= changed; }));
            //第一次执行时直接设置状态
            button.IsEnabled = command.CanExecute(GetCommandParameter(d));

        }

        /// <summary>
        /// 获取依赖对象的属性值
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public static IActionCommand<object> GetCommand(DependencyObject obj)
        {
            return obj.GetValue(CommandProperty) as IActionCommand<object>;
        }
        /// <summary>
        /// 设置CommandProperty
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="value"></param>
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
