/*
 * Trigger action that sends the app's root Frame one page back; it throws NotSupportedException
 * when the root visual is not a Frame, and does nothing when there is no back history.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace ProjectCore.Controls
{
    public class GoBackAction : TriggerAction<DependencyObject>
    {
        protected override void Invoke(object parameter)
        {
            var frame = Application.Current.RootVisual as Frame;
            if (frame == null)
            {
                throw new NotSupportedException();
            }

            if (frame.CanGoBack)
            {
                frame.GoBack();
            }
        }
    }
}
