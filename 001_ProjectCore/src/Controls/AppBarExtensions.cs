/*
 * Extension methods on a Windows Phone application bar that find a button or menu item by its
 * displayed text, and add or remove buttons. Every method first throws ArgumentNullException when
 * the bar itself is null.
 */
using Microsoft.Phone.Shell;
using System;
using System.Linq;

namespace ProjectCore.Controls
{
    public static class AppBarExtensions
    {
        /// <summary>
        /// Matches on Text, so the first item whose caption equals id wins when captions repeat.
        /// The result is null when nothing matches.
        /// </summary>
        public static IApplicationBarMenuItem FindItem(this IApplicationBar appBar, AppBarItemType type, string id)
        {
            if (appBar == null)
                throw new ArgumentNullException("Application bar not found.");

            IApplicationBarMenuItem item = null;
            switch (type)
            {
                case AppBarItemType.Button:
                    // Buttons and MenuItems are non-generic lists, so Cast is needed before LINQ
                    // can filter them.
                    item = appBar.Buttons.Cast<IApplicationBarMenuItem>().FirstOrDefault(i => i.Text == id);
                    break;

                case AppBarItemType.MenuItem:
                    item = appBar.MenuItems.Cast<IApplicationBarMenuItem>().FirstOrDefault(i => i.Text == id);
                    break;

                // Unknown enum values throw instead of returning null, so a null result always
                // means "not found".
                default:
                    throw new ArgumentException("Application bar item type not supported.");
            }

            return item;
        }

        public static void RemoveItem(this IApplicationBar appBar, IApplicationBarMenuItem item)
        {
            if (appBar == null)
                throw new ArgumentNullException("Application bar not found.");

            appBar.Buttons.Remove(item);
        }

        public static void AddItem(this IApplicationBar appBar, IApplicationBarMenuItem item)
        {
            if (appBar == null)
                throw new ArgumentNullException("Application bar not found.");

            // The IndexOf check keeps AddItem idempotent: adding an item that is already present
            // leaves a single copy.
            int index = appBar.Buttons.IndexOf(item);
            if (index < 0)
            {
                appBar.Buttons.Add(item);
            }
        }
    }
}
