/*
 * A TextBox that shows placeholder text in its own brush while empty and unfocused, switches
 * border brushes on focus, and raises an event when Enter is pressed. The Loaded, GotFocus and
 * LostFocus handlers are wired in the constructor and share the CurrentForeground field: it holds
 * the text brush while the placeholder brush is showing, and GotFocus puts it back. The
 * placeholder is written into Text itself, so an empty, unfocused box reads back DefaultText
 * rather than an empty string. The dependency properties have no change callbacks, so new values
 * take effect only at the next load or focus change.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Phone.Controls;

namespace ProjectCore.Controls
{
    public class DefaultTextEdit : TextBox
    {
        /// <summary>
        /// Brush for typed text. Loaded saves it before the placeholder brush replaces Foreground,
        /// LostFocus saves it again when the box is refilled, and GotFocus restores it.
        /// </summary>
        private Brush CurrentForeground;
        /// <summary>
        /// Backing delegate for OnEnter, invoked from OnKeyDown; it is null while no handler is
        /// attached.
        /// </summary>
        private Action onEnter;

        /// <summary>
        /// Placeholder string, written into Text when the box is empty at load or when it loses
        /// focus.
        /// </summary>
        public static readonly DependencyProperty DefaultTextProperty =
                                  DependencyProperty.Register(
                                  "DefaultText", 
                                  typeof(string),
                                  typeof(DefaultTextEdit), 
                                  null);

        /// <summary>
        /// Foreground brush used only while the placeholder is in Text.
        /// </summary>
        public static readonly DependencyProperty DefaultForegroundProperty =
                                  DependencyProperty.Register(
                                  "DefaultForeground",
                                  typeof(Brush),
                                  typeof(DefaultTextEdit),
                                  null);

        /// <summary>
        /// Border brush applied in GotFocus.
        /// </summary>
        public static readonly DependencyProperty FocusBorderBrushProperty =
                                  DependencyProperty.Register(
                                  "FocusBorderBrush",
                                  typeof(Brush),
                                  typeof(DefaultTextEdit),
                                  null);
        /// <summary>
        /// Registered under the name DefaultBorderBrush, which matches the CLR wrapper below rather
        /// than this field's name; Loaded and LostFocus apply it.
        /// </summary>
        public static readonly DependencyProperty DefBorderBrushProperty =
                                  DependencyProperty.Register(
                                  "DefaultBorderBrush",
                                  typeof(Brush),
                                  typeof(DefaultTextEdit),
                                  null);
        /// <summary>
        /// Set true in GotFocus and false in LostFocus; nothing else in this class writes it.
        /// </summary>
        public static readonly DependencyProperty IsFocusProperty =
                                  DependencyProperty.Register(
                                  "IsFocus",
                                  typeof(bool),
                                  typeof(DefaultTextEdit),
                                  null);

        public string DefaultText
        {
            get { return (string) GetValue(DefaultTextProperty); }
            set { SetValue(DefaultTextProperty, value); }
        }

        public Brush DefaultForeground
        {
            get { return (Brush)GetValue(DefaultForegroundProperty); }
            set { SetValue(DefaultForegroundProperty, value); }
        }

        public Brush FocusBorderBrush
        {
            get { return (Brush)GetValue(FocusBorderBrushProperty); }
            set { SetValue(FocusBorderBrushProperty, value); }
        }
        public Brush DefaultBorderBrush
        {
            get { return (Brush)GetValue(DefBorderBrushProperty); }
            set { SetValue(DefBorderBrushProperty, value); }
        }

        public bool IsFocus
        {
            get { return (bool)GetValue(IsFocusProperty); }
            set { SetValue(IsFocusProperty, value); }
        }

        /// <summary>
        /// Lock-free add and remove. Each retries until no other thread replaced onEnter between the
        /// read and the swap.
        /// </summary>
        public event System.Action OnEnter
        {
            add
            {
                Action original;
                Action compareValue;
                do
                {
                    original = onEnter;
                    // Combine with a null original returns just the new handler, so the first
                    // subscription needs no special case.
                    Action newValue = (Action)Delegate.Combine(original, value);
                    // CompareExchange returns the value it found; if that is still original,
                    // newValue was stored and the loop ends.
                    compareValue = Interlocked.CompareExchange<Action>(ref onEnter, newValue, original);
                } while (compareValue != original);
            }
            remove
            {
                Action original;
                Action compareValue;
                do
                {
                    original = onEnter;
                    // Remove yields null once the last handler is gone, and returns original
                    // unchanged if value was never added.
                    Action newValue = (Action)Delegate.Remove(original, value);
                    compareValue = Interlocked.CompareExchange<Action>(ref onEnter, newValue, original);
                } while (compareValue != original);                
            }
        }

        /// <summary>
        /// Return is accepted as input, so Enter both edits the text and, through OnKeyDown, fires
        /// OnEnter.
        /// </summary>
        public DefaultTextEdit():base()
        {
            this.GotFocus += new RoutedEventHandler(DefaultTextEdit_GotFocus);
            this.LostFocus += new RoutedEventHandler(DefaultTextEdit_LostFocus);
            this.Loaded += new RoutedEventHandler(DefaultTextEdit_Loaded);
            this.AcceptsReturn = true;
        }

        /// <summary>
        /// Sets the initial state once, after the control is loaded: the placeholder if empty, and
        /// the unfocused border in every case.
        /// </summary>
        void DefaultTextEdit_Loaded(object sender, RoutedEventArgs e)
        {
            // Captured before the empty check, so the brush in effect at load is kept even when
            // the placeholder brush replaces it.
            CurrentForeground = this.Foreground;

            // Null and empty Text both count as empty. For example, Text "" with DefaultText
            // "Search" shows "Search" in DefaultForeground.
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = DefaultText;
                this.Foreground = DefaultForeground;
            }
            this.BorderBrush = DefaultBorderBrush;
        }

        /// <summary>
        /// Puts the placeholder back, in DefaultForeground, if the box was left empty; typed text
        /// keeps its own colour.
        /// </summary>
        void DefaultTextEdit_LostFocus(object sender, RoutedEventArgs e)
        {
            this.IsFocus = false;
            if (string.IsNullOrEmpty(this.Text))
            {
                this.Text = DefaultText;
                // Saves the brush that was in use while editing, so the next GotFocus restores
                // that brush and not DefaultForeground.
                CurrentForeground = this.Foreground;
                this.Foreground = DefaultForeground;
            }
            // The unfocused border is set whether or not the placeholder was put back.
            this.BorderBrush = DefaultBorderBrush;
        }

        void DefaultTextEdit_GotFocus(object sender, RoutedEventArgs e)
        {
            this.IsFocus = true;
            // when a user first clicks into the TextBox,
            // clear out the help text
            if (this.Text == DefaultText)
            {
                this.Text = "";
            }
            // Runs on every focus, not only when the placeholder was cleared, so typed text is
            // always shown in the saved text brush.
            this.Foreground = CurrentForeground;
            this.BorderBrush = FocusBorderBrush;
        }

         protected override void OnKeyDown(KeyEventArgs e)
         {
             // The TextBox's own key handling runs first; the Enter check comes after it.
             base.OnKeyDown(e);
             // Only Enter raises the event; other keys go through the base handling alone.
             if (e.Key == Key.Enter)
             {
                 // No handler may be attached, so onEnter can be null.
                 if (onEnter != null)
                     onEnter();
             }
         }
    }
}
