// Stand-in for the Blend Interactivity SDK on Windows Phone: System.Windows.Interactivity (behaviors, trigger actions).
using System;
using System.Windows;

namespace System.Windows.Interactivity
{
    public interface IAttachedObject
    {
        DependencyObject AssociatedObject { get; }
        void Attach(DependencyObject dependencyObject);
        void Detach();
    }

    public abstract class TriggerAction : DependencyObject, IAttachedObject
    {
        private DependencyObject associatedObject;

        protected DependencyObject AssociatedObject { get { return associatedObject; } }

        DependencyObject IAttachedObject.AssociatedObject { get { return associatedObject; } }

        public void Attach(DependencyObject dependencyObject)
        {
            associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            associatedObject = null;
        }

        /// <summary>What a trigger does when it fires: runs Invoke(parameter).</summary>
        public void CallInvoke(object parameter)
        {
            Invoke(parameter);
        }

        protected abstract void Invoke(object parameter);
        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
    }

    public abstract class TriggerAction<T> : TriggerAction where T : DependencyObject
    {
        protected new T AssociatedObject { get { return (T)base.AssociatedObject; } }
    }

    public abstract class Behavior : DependencyObject, IAttachedObject
    {
        private DependencyObject associatedObject;

        protected DependencyObject AssociatedObject { get { return associatedObject; } }

        DependencyObject IAttachedObject.AssociatedObject { get { return associatedObject; } }

        public void Attach(DependencyObject dependencyObject)
        {
            // There is no check here. The real Attach throws when the object is already attached
            // elsewhere or is of the wrong type. In this stub a wrong type fails only later, at
            // the cast in Behavior<T>.AssociatedObject.
            associatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            associatedObject = null;
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected new T AssociatedObject { get { return (T)base.AssociatedObject; } }
    }
}
