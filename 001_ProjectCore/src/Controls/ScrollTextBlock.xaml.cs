/*
 * A marquee text control. Setting Text copies it into the inner text block and, when the text is
 * estimated wider than the control, starts a timer every 40 ms. Each tick marshals to the UI
 * thread and shifts the text one pixel, reversing at either end.
 */
using System.Windows;
using System.Windows.Threading;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media;
namespace ProjectCore.Controls
{
    public partial class ScrollTextBlock : UserControl
    {
        private Timer timer;
        /// <summary>
        /// Direction of travel; true moves the text one pixel left per tick.
        /// </summary>
        private bool left = false;
        public string Text
        {
            get
            {
                return GetValue(TextProperty) as string;
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text",
            typeof(string), typeof(ScrollTextBlock),
            new PropertyMetadata(string.Empty, OnTextPropertyChanged));

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ScrollTextBlock stb = d as ScrollTextBlock;
            stb.textBlock.Text = stb.Text;
            stb.StartScroll();
        }

        public ScrollTextBlock()
        {
            this.InitializeComponent();
        }

        void StartScroll()
        {
            // Text width is estimated as FontSize times character count. With FontSize 20, 15
            // characters (300) exceed Width 200 and start the timer, but 8 characters (160) do
            // not. An unset Width is NaN, so the test fails and nothing scrolls. A second call
            // only reschedules the existing timer.
            if (FontSize * Text.Length > Width)
            {
                if (timer == null)
                    timer = new Timer(TimerCallback);
                timer.Change(40, 40);
            }
        }

        void TimerCallback(object state)
        {
            // System.Threading.Timer fires on a pool thread, so the transform is changed through
            // the dispatcher.
            Deployment.Current.Dispatcher.BeginInvoke(() =>
            {
                TranslateTransform move = textBlock.RenderTransform as TranslateTransform;
                if (move == null)
                    textBlock.RenderTransform = move = new TranslateTransform();
                // Turns at the right end (text start at 0) and at the left end (text end at Width).
                if (move.X >= 0)
                    left = true;
                else if (move.X <= Width - FontSize * Text.Length)
                    left = false;
                move.X += left ? -1 : 1;
            });
        }
    }
}
