using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Interactivity;

namespace ProjectCore.Controls
{
    /// <summary>
    /// Represents a collection used to store parameter objects.
    /// </summary>
    public class ParameterCollection : DependencyObjectCollection<Parameter>, IAttachedObject
    {
        DependencyObject _associatedObject;

        /// <summary>
        /// Gets the object to which the attached object is attached.
        /// </summary>
        public DependencyObject AssociatedObject
        {
            get { return _associatedObject; }
        }

        /// <summary>
        /// Attaches the instance of the <see cref="T:System.Windows.Interactivity.IAttachedObject"/> to a specified <see cref="T:System.Windows.DependencyObject"/>.
        /// </summary>
        /// <param name="dependencyObject">The object to which the <see cref="T:System.Windows.Interactivity.IAttachedObject"/> will be attached.</param>
        public void Attach(DependencyObject dependencyObject)
        {
            // The object is stored before the parameters are attached. Only parameters already in
            // the collection at this point are attached here.
            _associatedObject = dependencyObject;

            foreach (var parameter in this)
            {
                parameter.Attach(_associatedObject);
            }
        }

        /// <summary>
        /// Detaches this instance from its associated <see cref="T:System.Windows.DependencyObject"/>.
        /// </summary>
        public void Detach()
        {
            // Reverse order from Attach: the parameters are detached first, then the associated
            // object is cleared.
            foreach (var parameter in this)
            {
                parameter.Detach();
            }

            _associatedObject = null;
        }
    }
}
