/*
 * Base for view models that raise PropertyChanged by one name, several names or a lambda that
 * reads the property; every route ends in the string overload, which hands the call to
 * AppUtil.ExecuteOnUI.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using ProjectBase.Util;

namespace ProjectCore.mvvm
{
    public abstract class BaseNotify : INotifyPropertyChanged
    {

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void RaisePropertyChanged(String propertyName)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                AppUtil.ExecuteOnUI(() => handler(this, new PropertyChangedEventArgs(propertyName)));
            }
        }

        /// <summary>
        /// Raises each name in the order given; an empty list raises nothing.
        /// </summary>
        protected void RaisePropertyChanged(params String[] propertyNames)
        {
            foreach (var propertyName in propertyNames)
                RaisePropertyChanged(propertyName);
        }
        /// <summary>
        /// RaisePropertyChanged(() =&gt; Title) raises "Title", a name the compiler checks.
        /// </summary>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            var propertyName = ExtractPropertyName(propertyExpression);
            RaisePropertyChanged(propertyName);
        }

        /// <summary>
        /// Accepts only a lambda whose body directly reads an instance property with a getter,
        /// private getters allowed; a null argument throws ArgumentNullException, and fields,
        /// static properties, setter-only properties and method calls throw ArgumentException, so
        /// () =&gt; Count works but () =&gt; Count.ToString() throws.
        /// </summary>
        protected String ExtractPropertyName<T>(Expression<Func<T>> propertyExpression)
        {
            if (propertyExpression == null)
                throw new ArgumentNullException("propertyExpression");

            var lambda = propertyExpression as LambdaExpression;
            if (lambda == null)
                throw new ArgumentException("propertyExpression");

            var memberExpression = lambda.Body as MemberExpression;
            if (memberExpression == null)
                throw new ArgumentException("propertyExpression");

            var propertyInfo = memberExpression.Member as PropertyInfo;
            if (propertyInfo == null)
                throw new ArgumentException("propertyExpression");

            var getmethod = propertyInfo.GetGetMethod(true);
            if (getmethod == null)
                throw new ArgumentException("propertyExpression");

            if (getmethod.IsStatic)
                throw new ArgumentException("propertyExpression");

            return memberExpression.Member.Name;
        }
    }
}
