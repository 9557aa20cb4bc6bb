/*
 * Subclasses the toolkit AutoCompleteBox and overrides its selection, text, selection-adapter,
 * drop-down and populate hooks. Each override only forwards to the base implementation, so the
 * control behaves exactly as AutoCompleteBox does. Each hook gives a place to add behavior before
 * or after the base step.
 */
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Microsoft.Phone.Controls;
using System.Windows.Threading;

namespace ProjectCore.Controls
{
    public class CusAutoBox : AutoCompleteBox
    {
        public CusAutoBox() : base()
        {
            var t = ItemsSourceProperty.GetMetadata(typeof(System.Collections.IEnumerable));
        }

        /// <summary>
        /// Keep the base call in each override below. Without it, the base class's own handling of
        /// that step would be skipped.
        /// </summary>
        protected override void OnSelectionChanged(SelectionChangedEventArgs e)
        {
            base.OnSelectionChanged(e);
        }

        protected override void OnTextChanged(RoutedEventArgs e)
        {
            base.OnTextChanged(e);
        }

        /// <summary>
        /// Returns whatever adapter the base class resolves. A different adapter returned here
        /// would change how the drop-down list reports selection.
        /// </summary>
        protected override ISelectionAdapter GetSelectionAdapterPart()
        {
            return base.GetSelectionAdapterPart();
        }

        protected override void OnDropDownClosed(RoutedPropertyChangedEventArgs<bool> e)
        {
            base.OnDropDownClosed(e);
        }

        protected override void OnDropDownClosing(RoutedPropertyChangingEventArgs<bool> e)
        {
            base.OnDropDownClosing(e);
        }

        protected override void OnDropDownOpened(RoutedPropertyChangedEventArgs<bool> e)
        {
            base.OnDropDownOpened(e);
        }

        protected override void OnDropDownOpening(RoutedPropertyChangingEventArgs<bool> e)
        {
            base.OnDropDownOpening(e);
        }

        protected override void OnPopulated(PopulatedEventArgs e)
        {
            base.OnPopulated(e);
        }

        protected override void OnPopulating(PopulatingEventArgs e)
        {
            base.OnPopulating(e);
        }
    }
}
