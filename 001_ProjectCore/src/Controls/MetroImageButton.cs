/*
 * Button subclass with the same pair of image dependency properties as ImageButton, registered
 * against this type. Reading ImageBackSource through the CLR wrapper returns ImageSource when the
 * back image is null, which lets one image serve both states.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace ProjectCore.Controls
{
    public class MetroImageButton : Button
    {

        /// <summary>
        /// 依赖属性
        /// </summary>
        public static readonly DependencyProperty ImageSourceProperty =
                    DependencyProperty.Register("ImageSource", typeof(ImageSource), typeof(MetroImageButton), null);


        public ImageSource ImageSource
        {
            get
            {
                return (ImageSource)this.GetValue(ImageSourceProperty);
            }
            set
            {
                this.SetValue(ImageSourceProperty, value);
            }
        }


        /// <summary>
        /// 依赖属性
        /// </summary>
        public static readonly DependencyProperty ImageBackSourceProperty =
                    DependencyProperty.Register("ImageBackSource", typeof(ImageSource), typeof(MetroImageButton), null);


        /// <summary>
        /// Setting null here stores null, so the getter falls back to ImageSource again.
        /// </summary>
        public ImageSource ImageBackSource
        {
            get
            {
                ImageSource source = (ImageSource)GetValue(ImageBackSourceProperty);
                // Only callers of this getter get the fallback; a binding that goes straight to
                // ImageBackSourceProperty reads null when it is unset.
                if (source == null)
                {
                    source = (ImageSource)GetValue(ImageSourceProperty);
                }
                return source;
            }
            set
            {
                if (value == null)
                {
                    SetValue(ImageBackSourceProperty, value);
                }
                else
                {
                    SetValue(ImageBackSourceProperty, value);
                }

            }
        }
    }
}
