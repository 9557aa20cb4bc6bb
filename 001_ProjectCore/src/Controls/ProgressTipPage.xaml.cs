/*
 * Page code-behind that starts its RotationAnimator storyboard as soon as InitializeComponent has
 * built the page.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Phone.Controls;

namespace ProjectCore.Controls
{
    public partial class ProgressTipPage : PhoneApplicationPage
    {
        public ProgressTipPage()
        {
            InitializeComponent();
            this.RotationAnimator.Begin();
        }
    }
}
