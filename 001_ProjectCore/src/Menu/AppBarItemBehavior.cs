using System;
using System.Windows;
using System.Windows.Interactivity;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;
using ProjectCore.Controls;

namespace ProjectCore.Menu
{
    /// <summary>
    /// Hooks the Click of the page's app bar item named by Type and Id (its display Text) and
    /// runs OnItemClick on it.
    /// </summary>
    public abstract class AppBarItemBehavior : Behavior<PhoneApplicationPage>
    {
        public AppBarItemType Type { get; set; }

        public string Id { get; set; }

        private IApplicationBarMenuItem _item;

        protected override void OnAttached()
        {
            base.OnAttached();
            _item = AssociatedObject.ApplicationBar.FindItem(Type, Id);
            if (_item != null)
                _item.Click += OnClick;
        }

        protected override void OnDetaching()
        {
            if (_item != null)
                _item.Click -= OnClick;
            base.OnDetaching();
        }

        private void OnClick(object sender, EventArgs e)
        {
            OnItemClick();
        }

        protected abstract void OnItemClick();
    }
}
