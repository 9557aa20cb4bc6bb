/*
 * Holds a Field and Value string pair as dependency properties and implements IAttachedObject so
 * that it can be attached to another object. Attach only records that object, and Detach forgets
 * it; neither changes the object.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Interactivity;
using System.Windows.Media.Animation;
using ProjectCore.Model;

namespace ProjectCore.Controls
{
    public class Parameter : DependencyObject, IAttachedObject
    {
        /// <summary>
        /// Null metadata means no default value and no change callback, so both properties read
        /// null until set.
        /// </summary>
        public static readonly DependencyProperty FieldProperty = DependencyProperty.Register(
            "Field", typeof (string), typeof (Parameter), null);

        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof (string), typeof (Parameter), null);

        private DependencyObject _associatedObject;

        public string Field { get { return (string) GetValue(FieldProperty); } set { SetValue(FieldProperty, value); } }

        public string Value { get { return (string) GetValue(ValueProperty); } set { SetValue(ValueProperty, value); } }


        public DependencyObject AssociatedObject
        {
            get { return _associatedObject; }
        }

        /// <summary>
        /// Replaces any object attached before, without detaching it first.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            _associatedObject = dependencyObject;
        }

        public void Detach()
        {
            _associatedObject = null;
        }
    }
}
