/*
 * Code-behind for a chat-style message bubble. The content constructor renders text through
 * Emotion_Manager.EmotionParse into rtb_content, shows the time and sets the accessory grid's
 * visibility. Public setters fill in the file number and count, the head icon and an optional
 * content picture later. The touch handlers play an Emotion_Manager.ClickAnima press and then a
 * release on the touched element's ScaleTransform before raising button_Click or Image_Click to
 * subscribers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using ProjectCore.Model;
using System.Windows.Automation.Peers;
using ProjectCore.Util;

namespace ProjectCore.Controls
{
    public partial class BubbleMsgOther : UserControl 
    {
        /// <summary>
        /// Used when the bubble is built from XAML; it sets no content, time or accessory state.
        /// </summary>
        public BubbleMsgOther()
        {
            InitializeComponent();

        }

        /// <summary>
        /// vis defaults to false, so a bubble created with only content and time has its accessory
        /// grid collapsed.
        /// </summary>
        public BubbleMsgOther(string content, string time, bool vis = false)
        {
            InitializeComponent();

            Emotion_Manager.Current.EmotionParse(rtb_content, content);
            tb_time.Text = time;
            if (vis)
            {
                this.g_Accessory.Visibility = System.Windows.Visibility.Visible;
            }
            else
            {
                this.g_Accessory.Visibility = System.Windows.Visibility.Collapsed;
            } 

        }
        /// <summary>
        /// Both values are shown exactly as passed, with no number formatting applied.
        /// </summary>
        public void setFileNumAndCount(string num, string count)
        { 
            tbl_num.Text= num ;
            tbl_count.Text = count;  
        }

        public  void   setAccessoryVisbility(bool vis)
        { 
          if(vis)
          {
              this.g_Accessory.Visibility = System.Windows.Visibility.Visible;
              return;
          }
          this.g_Accessory.Visibility = System.Windows.Visibility.Collapsed;
             
        
        }
        /// <summary>
        /// A null path leaves the current head image in place; both relative and absolute URI
        /// strings are accepted.
        /// </summary>
        public void setheadIcon(string headpath)
        {
            if (headpath != null)
            {
                this.i_myhead.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(headpath, UriKind.RelativeOrAbsolute));
            }
        }
        /// <summary>
        /// This method only ever makes the picture visible. A null argument leaves both its source
        /// and its visibility as they were, so a picture shown earlier stays shown.
        /// </summary>
        public void setContentPic(string imageUri)
        {
            if (imageUri != null)
            {
                this.i_ContentPic.Visibility = System.Windows.Visibility.Visible;
                this.i_ContentPic.Source = new System.Windows.Media.Imaging.BitmapImage(new Uri(imageUri, UriKind.RelativeOrAbsolute));
            }
          
        }
        public event RoutedEventHandler button_Click;

        public event RoutedEventHandler Image_Click;

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            if (this.button_Click != null)
            {
                button_Click(sender, e);
            }
        }

        /// <summary>
        /// Both animation calls run back to back before the event fires, and the
        /// ManipulationStartedEventArgs is passed on as the routed args.
        /// </summary>
        private void Border_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            ScaleTransform scaleTransform = this.btn.RenderTransform as ScaleTransform;
            Emotion_Manager.Current.ClickAnima(scaleTransform, true);
            Emotion_Manager.Current.ClickAnima(scaleTransform, false);
            if (this.button_Click != null)
            {
                button_Click(sender, e);
            }
        }

         
        

        private void i_ContentPic_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {
            ScaleTransform scaleTransform = this.i_ContentPic.RenderTransform as ScaleTransform;
            Emotion_Manager.Current.ClickAnima(scaleTransform, true);
            Emotion_Manager.Current.ClickAnima(scaleTransform, false);
            if (this.Image_Click != null)
            {
                Image_Click(sender, e);
            }


        }
       
    }
}
