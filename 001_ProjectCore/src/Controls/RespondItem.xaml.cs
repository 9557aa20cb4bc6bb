/*
 * Builds one reply entry from a SubjectReplieInfo. The creator name and time go to text blocks,
 * and the content is trimmed and parsed by Emotion_Manager into rtb_content. A picture marker
 * shows when images exist, and the comment list shows only when comments are present. Both events
 * pass the stored reply info as sender, not the control or the chosen comment.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ProjectCore.Model;


namespace ProjectCore.Controls
{
    /// <summary>
    /// 回应消息项
    /// </summary>
    public partial class RespondItem 
    {
        #region Event
        // 定义代理及与其相关的事件
        public event RoutedEventHandler CommentEvent;
        public event RoutedEventHandler SeleteItem;
        #endregion

        private SubjectReplieInfo Info;

        public RespondItem()
        {
            this.InitializeComponent();
           
        }

        /// <summary>
        /// A null info leaves every control at its XAML state and Info null, so later events pass a
        /// null sender.
        /// </summary>
        public RespondItem(SubjectReplieInfo info)
        {
            InitializeComponent();

            if (info == null) return;

            this.Info = info;

            username.Text = info.creator_name;
            time.Text = info.create_time_s;
            // content must be non-null here, since Trim is called on it directly.
            Emotion_Manager.Current.EmotionParse(rtb_content, info.content.Trim());
            if(info.images!=null && info.images.Count>0)
                i_pic.Visibility = Visibility.Visible;
            if (info.comments != null)
            {
                if (info.comments.Count > 0)
                {
                    sp_comment.Visibility = Visibility.Visible;
                    this.CommentList.ItemsSource = info.comments;
                }
                   
                else sp_comment.Visibility = Visibility.Collapsed;
            }
            else sp_comment.Visibility = Visibility.Collapsed;
        }

        private void MenuItem_Click(object sender, RoutedEventArgs e)
        {
            
            if (this.CommentEvent != null)
                this.CommentEvent(this.Info, e);
        }

        private void i_pic_ManipulationStarted(object sender, ManipulationStartedEventArgs e)
        {

        }

        private void CommentList_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           
            if (this.SeleteItem != null)
                this.SeleteItem(this.Info, e);
            // Clearing the selection lets the same comment be picked again.
            this.CommentList.SelectedIndex = -1;
        }
    }
}
