/*
 * Distinguishes the two kinds of application bar entry, a button or a menu item.
 */
using System.Windows;
using Microsoft.Phone.Controls;

namespace ProjectCore.Controls
{
    public enum AppBarItemType
    {
        Button,
        MenuItem
    }
}
