/*
 * Code-behind for a user control that shows message text, a time, an optional picture, a head icon
 * and an accessory area with a file number and count. The constructor fills the text and time and
 * sets the accessory's visibility, and public setters adjust the other parts later. Touching the
 * button or the content picture runs Emotion_Manager.Current.ClickAnima on that element's
 * ScaleTransform, once with true and once with false, then forwards the touch to button_Click or
 * Image_Click subscribers.
 */
using Microsoft.Phone.Controls;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace ProjectCore.Controls
{
    public partial class BubbleMsg : UserControl
    {
        public BubbleMsg()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Unlike the parameterless constructor, this one hands the raw content string and
        /// rtb_content to EmotionParse and sets tb_time. It shows g_Accessory only when vis is
        /// true, so the accessory is collapsed by default.
        /// </summary>
        public BubbleMsg(String content, String time, bool vis = false)
        {
            this.InitializeComponent();

            Emotion_Manager.Current.EmotionParse(this.rtb_content, content);
            this.tb_time.Text = time;
            if (vis)
            {
                this.g_Accessory.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.g_Accessory.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        public void SetRichTextBoxVisibility(bool flag)
        {
            if (flag)
            {
                this.rtb_content.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.rtb_content.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        public void setContentPic(String imageUri)
        {
            // A null imageUri leaves the picture and its visibility unchanged. An ill-formed
            // string makes the Uri constructor throw. RelativeOrAbsolute accepts both relative
            // paths and full URIs.
            if (imageUri != null)
            {
                this.i_ContentPic.Visibility = System.Windows.Visibility.Visible;
                this.i_ContentPic.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageUri, UriKind.RelativeOrAbsolute));
            }
        }

        public void setFileNumAndCount(String num, String count)
        {
            this.tbl_num.Text = num;
            this.tbl_count.Text = count;
        }

        public void setAccessoryVisbility(bool vis)
        {
            if (vis)
            {
                this.g_Accessory.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.g_Accessory.Visibility = System.Windows.Visibility.Collapsed;
            }
        }

        public void setheadIcon(String headpath)
        {
            // As in setContentPic, a null path keeps the current head image.
            if (headpath != null)
            {
                this.i_myhead.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(headpath, UriKind.RelativeOrAbsolute));
            }
        }

        /// <summary>
        /// Both events are raised from ManipulationStarted handlers, so subscribers hear of a touch
        /// as soon as it begins, with the original sender and ManipulationStartedEventArgs.
        /// </summary>
        public event RoutedEventHandler button_Click;
        public event RoutedEventHandler Image_Click;

        private void btn_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            var trans = this.btn.RenderTransform as ScaleTransform;
            Emotion_Manager.Current.ClickAnima(trans, true);
            Emotion_Manager.Current.ClickAnima(trans, false);

            if (this.button_Click != null)
            {
                this.button_Click(sender, e);
            }

        }

        private void i_ContentPic_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            var trans = this.i_ContentPic.RenderTransform as ScaleTransform;
            Emotion_Manager.Current.ClickAnima(trans, true);
            Emotion_Manager.Current.ClickAnima(trans, false);

            if (this.Image_Click != null)
            {
                this.Image_Click(sender, e);
            }
        }
    }
}
