/*
 * A popup that shows a message with a set border opacity and opens with a two-stage scale
 * animation. The constructor hooks ScaleXStory's completion to ScaleYStory, so StartShowStrory
 * starts the X scale and the Y scale follows only after it ends.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Controls
{
    public partial class TipPopup : UserControl
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="msg"></param>
        /// <param name="height"></param>
        public TipPopup(string msg,double height, double opacity)
        {
            InitializeComponent();

            txtMsg.Text = msg;
            MenuBorder.Opacity = opacity;

            this.ScaleXStory.Completed += new EventHandler(ScaleXStory_Completed);
        }

        void ScaleXStory_Completed(object sender, EventArgs e)
        {
            ScaleYStory.Begin();
        }

        /// <summary>
        /// 开始显示动画
        /// </summary>
        public void StartShowStrory(bool IsDownShow)
        {
            // The scale pivot sits at x = 480 / 2 = 240.
            this.ManagerTranform.CenterX = 480/2D;
            if (IsDownShow)
            {
                ManagerTranform.CenterY = 0;
            }
            else ManagerTranform.CenterY = 0;
            ScaleXStory.Begin();
        }
    }
}
