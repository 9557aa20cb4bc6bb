/*
 * A trigger action that runs a command when its XAML trigger fires, or when code calls
 * TriggerCommand. Invoke resolves the ICommand through ResolveCommand and wraps the associated
 * element, the CommandParameter value and the trigger's event args in an ExCommandParameter. It
 * executes the command only if CanExecute accepts that same wrapper. The command comes from the
 * bound Command property, or failing that from a public instance property of the associated
 * element whose name equals CommandName.
 */
using System;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows;
using System.Reflection;

namespace ProjectCore.mvvm
{
    /// <summary>
    /// CommandAction for Triggering in XAML
    /// Command,CommandParameterの定義
    /// </summary>
    public class ExInvokeCommandAction : TriggerAction<DependencyObject>
    {
        #region CommandName

        private string commandName;

        /// <summary>
        /// A plain CLR property, not a dependency property, so it can be set in XAML as a literal
        /// but cannot be bound.
        /// </summary>
        public string CommandName
        {
            get
            {
                return this.commandName;
            }

            set
            {
                if (this.CommandName != value)
                {
                    this.commandName = value;
                }
            }
        }
        #endregion
        /// <summary>
        /// Passes null, so the wrapper's EventArgs is null for handlers reached this way.
        /// </summary>
        public void TriggerCommand()
        {
            Invoke(null);
        }
        #region Command

        public ICommand Command
        {
            get
            {
                return (ICommand)GetValue(CommandProperty);
            }
            set
            {
                SetValue(CommandProperty, value);
            }
        }
        public static readonly DependencyProperty CommandProperty =
          DependencyProperty.Register("Command", typeof(ICommand), typeof(ExInvokeCommandAction), null);
        #endregion

        #region CommandParameter

        public object CommandParameter
        {
            get
            {
                return GetValue(CommandParameterProperty);
            }
            set
            {
                SetValue(CommandParameterProperty, value);
            }
        }
        public static readonly DependencyProperty CommandParameterProperty =
            DependencyProperty.Register("CommandParameter", typeof(object), typeof(ExInvokeCommandAction), null);
        #endregion

        #region Invoke

        protected override void Invoke(object parameter)
        {
            // Before the action is attached nothing runs, even if Command is set.
            if (AssociatedObject != null)
            {
                ICommand command = ResolveCommand();
                ExCommandParameter cpp = new ExCommandParameter()
                {
                    Sender = AssociatedObject,
                    Parameter = GetValue(CommandParameterProperty),
                    EventArgs = parameter as EventArgs,
                };
                if (command != null && command.CanExecute(cpp))
                {
                    command.Execute(cpp);
                }
            }
        }
        #endregion

        #region ResolveCommand

        /// <summary>
        /// Command wins whenever it is non-null, and reflection looks at the element itself, not at
        /// its DataContext. The name test is ordinal and case-sensitive, so a CommandName of save
        /// will not find a property Save. A null CommandName matches nothing, which leaves the
        /// result null and makes Invoke do nothing.
        /// </summary>
        private ICommand ResolveCommand()
        {
            ICommand command = null;
            if (Command != null)
            {
                command = Command;
            }
            else if (AssociatedObject != null)
            {
                Type type = AssociatedObject.GetType();
                System.Reflection.PropertyInfo[] piis = type.GetProperties(BindingFlags.Public | BindingFlags.Instance);
                foreach (PropertyInfo pi in piis)
                {
                    if (typeof(ICommand).IsAssignableFrom(pi.PropertyType)
                        && string.Equals(pi.Name, CommandName, StringComparison.Ordinal))
                    {
                        command = (ICommand)pi.GetValue(AssociatedObject, null);
                    }
                }
            }
            return command;
        }
        #endregion
    }
}
