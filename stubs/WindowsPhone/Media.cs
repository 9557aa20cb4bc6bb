// Stand-in for the Windows Phone (Silverlight) platform: System.Windows.Media (+ .Imaging, .Animation).
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Threading;

namespace System.Windows.Media
{
    public class Brush : DependencyObject
    {
    }

    public abstract class ImageSource : DependencyObject
    {
    }

    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public abstract class GeneralTransform : DependencyObject
    {
        public virtual Point Transform(Point point)
        {
            return point;
        }
    }

    public abstract class Transform : GeneralTransform
    {
    }

    public sealed class ScaleTransform : Transform
    {
        public static readonly DependencyProperty ScaleXProperty =
            DependencyProperty.Register("ScaleX", typeof(double), typeof(ScaleTransform), new PropertyMetadata(1.0));

        public static readonly DependencyProperty ScaleYProperty =
            DependencyProperty.Register("ScaleY", typeof(double), typeof(ScaleTransform), new PropertyMetadata(1.0));

        public double ScaleX { get { return (double)GetValue(ScaleXProperty); } set { SetValue(ScaleXProperty, value); } }
        public double ScaleY { get { return (double)GetValue(ScaleYProperty); } set { SetValue(ScaleYProperty, value); } }
        public double CenterX { get; set; }
        public double CenterY { get; set; }

        public override Point Transform(Point point)
        {
            return new Point(CenterX + (point.X - CenterX) * ScaleX, CenterY + (point.Y - CenterY) * ScaleY);
        }
    }

    public sealed class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }

        public override Point Transform(Point point)
        {
            return new Point(point.X + X, point.Y + Y);
        }
    }

    /// <summary>
    /// Transform is not overridden, so unlike Silverlight this stub returns the point unchanged and
    /// ignores Angle, CenterX and CenterY.
    /// </summary>
    public sealed class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public double CenterX { get; set; }
        public double CenterY { get; set; }
    }

    public abstract class Geometry : DependencyObject
    {
    }

    public sealed class RectangleGeometry : Geometry
    {
    }

    /// <summary>Walks the parents/children tracked by Panel.Children, Content, Child properties (not the XAML tree).</summary>
    public static class VisualTreeHelper
    {
        public static DependencyObject GetParent(DependencyObject reference)
        {
            UIElement e = reference as UIElement;
            return e == null ? null : e.VisualParent;
        }

        public static int GetChildrenCount(DependencyObject reference)
        {
            UIElement e = reference as UIElement;
            return e == null ? 0 : e.GetVisualChildren().Length;
        }

        public static DependencyObject GetChild(DependencyObject reference, int childIndex)
        {
            UIElement e = reference as UIElement;
            if (e == null) throw new ArgumentOutOfRangeException("childIndex");
            return e.GetVisualChildren()[childIndex];
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public abstract class BitmapSource : ImageSource
    {
    }

    public sealed class BitmapImage : BitmapSource
    {
        public BitmapImage()
        {
        }

        /// <summary>
        /// Only the Uri is stored. Unlike Silverlight, nothing is downloaded or decoded and no
        /// image events are raised.
        /// </summary>
        public BitmapImage(Uri uriSource)
        {
            UriSource = uriSource;
        }

        public Uri UriSource { get; set; }
    }
}

namespace System.Windows.Media.Animation
{
    public abstract class Timeline : DependencyObject
    {
        internal DependencyObject Target;
        internal PropertyPath TargetProperty;

        public Duration Duration { get; set; }

        public event EventHandler Completed;

        public void RaiseCompleted()
        {
            EventHandler h = Completed;
            if (h != null) h(this, EventArgs.Empty);
        }
    }

    public sealed class DoubleAnimation : Timeline
    {
        /// <summary>
        /// Begin ignores From and Duration and sets the target straight to To.
        /// </summary>
        public double? From { get; set; }
        public double? To { get; set; }
    }

    public sealed class TimelineCollection : Collection<Timeline>
    {
    }

    /// <summary>
    /// Begin() finishes at once, asynchronously: on the UI thread it sets each DoubleAnimation's To on its target
    /// (when SetTarget/SetTargetProperty named a DependencyProperty) and raises Completed.
    /// </summary>
    public sealed class Storyboard : Timeline
    {
        private readonly TimelineCollection children = new TimelineCollection();

        public TimelineCollection Children { get { return children; } }

        public void Begin()
        {
            Dispatcher.UI.BeginInvoke(() =>
            {
                foreach (Timeline t in new List<Timeline>(children))
                {
                    DoubleAnimation a = t as DoubleAnimation;
                    DependencyProperty dp = a == null || a.TargetProperty == null ? null : a.TargetProperty.Parameter as DependencyProperty;
                    if (a != null && a.Target != null && dp != null && a.To.HasValue)
                    {
                        a.Target.SetValue(dp, a.To.Value);
                    }
                }
                RaiseCompleted();
            });
        }

        public static void SetTarget(Timeline element, DependencyObject value)
        {
            element.Target = value;
        }

        public static void SetTargetProperty(Timeline element, PropertyPath path)
        {
            element.TargetProperty = path;
        }
    }
}
