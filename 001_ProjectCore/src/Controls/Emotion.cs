/*
 * Turns message text containing codes such as "{/:笑}" into RichTextBox content with inline
 * animated GIF images; it can also add plain image paragraphs and run a press-scale animation.
 * Emotion_Manager is a lazily created single instance whose constructor loads a fixed table of
 * Emotion entries, and EmotionParse uses GetEmotionSource to map each code in the text to its
 * image path. The table is built once per instance and is exposed as a settable
 * ObservableCollection, so lookups see any later edits to it. Emotion is a plain record that pairs
 * a code, a display name and a relative image path.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Ink;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using System.Collections.ObjectModel;
using System.Windows.Media.Imaging;
using System.Windows.Media.Animation;

using ImageTools;
using ImageTools.IO.Gif;
using ImageTools.IO;
using ImageTools.Controls;

namespace ProjectCore.Controls
{
    public class Emotion_Manager
    {
        /// <summary>
        /// The single shared instance, created on the first read of Current.
        /// </summary>
        private static Emotion_Manager current;

        /// <summary>
        /// Filled once by the constructor; GetEmotionSource scans whatever this holds at call time.
        /// </summary>
        public ObservableCollection<Emotion> EmotionList { get; set; }

        public static Emotion_Manager Current
        {
            get 
            {
                if (current == null)
                {
                    // Assigns and returns in one step, so the first caller and all later callers
                    // get the same object.
                    return current=new Emotion_Manager();
                }
                return current;
            }

        }

        /// <summary>
        /// Private, so instances come only through Current.
        /// </summary>
        private Emotion_Manager()
        {
            EmotionList=GetEmotion();
        }

        /// <summary>
        /// Linear scan using ordinal string equality. aSrc must include the braces: "{/:笑}" returns
        /// "/PicSource/Emotion/laugh.gif", and an unknown code returns null.
        /// </summary>
        public string GetEmotionSource(string aSrc)
        {
            for(int i=0;i<EmotionList.Count;i++)
            {
                if (EmotionList[i].ImageCode == aSrc)
                {
                    return EmotionList[i].ImageURL;
                }
            }  
            return null;
        }

        /// <summary>
        /// Appends one Paragraph to rtb and splits content at each "{/:...}" code. Known codes
        /// become 48x48 animated images, the "{/:图片}" marker cuts off the text, and unknown codes
        /// stay as text. For example, "ab{/:笑}cd" gives the run "ab", the laugh image, then the run
        /// "cd".
        /// </summary>
        public void EmotionParse(RichTextBox rtb,string content)
        {
            // If there is no "{/:" at all, the whole content becomes one run, added after the
            // if-block.
            int imageIndex= content.IndexOf("{/:");
            Paragraph paragraph1 = new Paragraph();
            if (imageIndex != -1)
            {
                while (content.IndexOf("{/:") != -1)
                {
                    // Recomputed on each pass because every branch shortens content.
                    imageIndex = content.IndexOf("{/:");
                    string aimageString = content.Substring(imageIndex);
                    // endIndex is relative to aimageString, so imageIndex+endIndex is the position
                    // of '}' in content. For "ab{/:笑}cd", imageIndex is 2 and endIndex is 4.
                    int endIndex = aimageString.IndexOf("}");
                    if (endIndex != -1)
                    {
                        // Takes the code with both braces (5 characters in the example) so it can
                        // match ImageCode exactly.
                        String ImageEndString = content.Substring(imageIndex, endIndex + 1);
                        string emotionSrc = this.GetEmotionSource(ImageEndString);
                        if (emotionSrc != null)
                        {
                            Run run = new Run();
                            // Text before the code; when the code starts the content this is
                            // empty, and an empty run is still added.
                            run.Text = content.Substring(0, imageIndex);
                            paragraph1.Inlines.Add(run);
                            AnimatedImage image = new AnimatedImage();
                            image.Width = 48;
                            image.Height = 48;
                            image.HorizontalAlignment = HorizontalAlignment.Left;
                            image.VerticalAlignment = VerticalAlignment.Center;
                            // Registers the GIF decoder with ImageTools before the ExtendedImage
                            // loads; this happens on every matched code.
                            Decoders.AddDecoder<GifDecoder>();
                            ExtendedImage bitmap = new ExtendedImage();
                            bitmap.UriSource = new Uri(emotionSrc, UriKind.Relative);
                            image.Source = bitmap;
                            InlineUIContainer container = new InlineUIContainer();
                            container.Child = image;
                            paragraph1.Inlines.Add(container);
                            // Parsing continues after the closing brace, with "cd" in the example.
                            content = aimageString.Substring(endIndex+1);
                        }
                        else if (ImageEndString == "{/:图片}")
                        {
                            int index = content.IndexOf("{/:图片}");
                            // Remove(index) drops the marker and everything after it. No "{/:"
                            // comes before the marker, so the loop ends and the prefix becomes the
                            // last run.
                            content = content.Remove(index);
                        }
                        else 
                        {
                            // Keeps the unknown code's text up to but excluding '}'. For
                            // "x{/:zz}y" the run is "x{/:zz" and content becomes "}y", which no
                            // longer holds "{/:", so the loop moves on.
                            string s = content.Substring(0, endIndex+imageIndex);
                            Run run = new Run();
                            run.Text = s;
                            paragraph1.Inlines.Add(run);
                            content = content.Substring(endIndex+imageIndex);
                        }
                    }
                    else
                    {
                        // A "{/:" with no later '}' stops parsing, and the remaining content,
                        // including that opener, becomes the last run.
                        break;
                    }
                }
                // Whatever is left after the last code, possibly empty, closes the paragraph.
                Run lastRun = new Run();
                lastRun.Text = content;
                paragraph1.Inlines.Add(lastRun);
                rtb.Blocks.Add(paragraph1);
                return;
            }
            Run run1 = new Run();
            run1.Text = content;
            paragraph1.Inlines.Add(run1);
            rtb.Blocks.Add(paragraph1);
        }

        /// <summary>
        /// Adds one Paragraph per path in images, each holding a uniformly stretched Image loaded
        /// from a relative URI; null or empty input adds nothing.
        /// </summary>
        public void InsertImage(RichTextBox rtb,ObservableCollection<string> images)
        {
            if (images == null ||images.Count==0)
            {
                return;
            }
            for (int i = 0; i < images.Count;i++ )
            {
                Paragraph paragraph1 = new Paragraph();
                InlineUIContainer container = new InlineUIContainer();
                Image image = new Image() {Stretch=Stretch.Uniform };
                var origimage = new BitmapImage(new Uri(images[i], UriKind.Relative));
                image.Source = origimage;
                container.Child = image;
                paragraph1.Inlines.Add(container);
                rtb.Blocks.Add(paragraph1);
            }
        }

        /// <summary>
        /// Scales scaleTransform on both axes. When selete is true it shrinks from 1.0 to 0.95 over
        /// 0.3 s; when false it grows from 0.95 back to 1.0 over 0.5 s. The starting values are
        /// fixed, so a call made mid-animation first jumps to From.
        /// </summary>
        public void ClickAnima(ScaleTransform scaleTransform,bool selete)
        {
            DoubleAnimation x = new DoubleAnimation();
            DoubleAnimation y = new DoubleAnimation();
            Storyboard skStoryboard = new Storyboard();
            if (selete)
            {
                x.From = 1.0;
                x.To = 0.95;              
                x.Duration = new Duration(TimeSpan.FromSeconds(0.3));
                y.From = 1.0;
                y.To = 0.95;
                y.Duration = new Duration(TimeSpan.FromSeconds(0.3));
            }
            else
            {
                x.From = 0.95;
                x.To = 1.0;
                x.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                y.From = 0.95;
                y.To = 1.0;
                y.Duration = new Duration(TimeSpan.FromSeconds(0.5));
            }
            // Targets are set on each animation rather than on the storyboard, so X and Y can
            // point at different properties of the same transform.
            Storyboard.SetTarget(x,scaleTransform);
            Storyboard.SetTargetProperty(x, new PropertyPath(ScaleTransform.ScaleXProperty));
            Storyboard.SetTarget(y, scaleTransform);
            Storyboard.SetTargetProperty(y, new PropertyPath(ScaleTransform.ScaleYProperty));

            skStoryboard.Children.Add(x);
            skStoryboard.Children.Add(y);
            skStoryboard.Begin();
        }

        /// <summary>
        /// Returns a new list on each call. Every ImageCode is "{/:" + ImageName + "}", the same
        /// form EmotionParse cuts out of the text.
        /// </summary>
        private ObservableCollection<Emotion> GetEmotion()
        {
            ObservableCollection<Emotion> emotionList = new ObservableCollection<Emotion>()
            {
                new Emotion(){ImageCode="{/:你好}",ImageName="你好",ImageURL="/PicSource/Emotion/hello.gif"},
                new Emotion(){ImageCode="{/:好棒}",ImageName="好棒",ImageURL="/PicSource/Emotion/great.gif"},
                new Emotion(){ImageCode="{/:笑}",ImageName="笑",ImageURL="/PicSource/Emotion/laugh.gif"},
                new Emotion(){ImageCode="{/:献花}",ImageName="献花",ImageURL="/PicSource/Emotion/flower.gif"},
                new Emotion(){ImageCode="{/:吻}",ImageName="吻",ImageURL="/PicSource/Emotion/kiss.gif"},
                new Emotion(){ImageCode="{/:感动}",ImageName="感动",ImageURL="/PicSource/Emotion/move.gif"},
                new Emotion(){ImageCode="{/:兴奋}",ImageName="兴奋",ImageURL="/PicSource/Emotion/exciting.gif"},
                new Emotion(){ImageCode="{/:沙发}",ImageName="沙发",ImageURL="/PicSource/Emotion/sofa.gif"},
                new Emotion(){ImageCode="{/:超人}",ImageName="超人",ImageURL="/PicSource/Emotion/superman.gif"},
                new Emotion(){ImageCode="{/:摩擦}",ImageName="摩擦",ImageURL="/PicSource/Emotion/rub.gif"},
                new Emotion(){ImageCode="{/:揉揉}",ImageName="揉揉",ImageURL="/PicSource/Emotion/roll.gif"},
                new Emotion(){ImageCode="{/:哭}",ImageName="哭",ImageURL="/PicSource/Emotion/cry.gif"},
                new Emotion(){ImageCode="{/:汗}",ImageName="汗",ImageURL="/PicSource/Emotion/sweat.gif"},
                new Emotion(){ImageCode="{/:晕}",ImageName="晕",ImageURL="/PicSource/Emotion/dizzy.gif"},
                new Emotion(){ImageCode="{/:拍砖}",ImageName="拍砖",ImageURL="/PicSource/Emotion/brick.gif"},
                new Emotion(){ImageCode="{/:喷血}",ImageName="喷血",ImageURL="/PicSource/Emotion/blood.gif"},
                new Emotion(){ImageCode="{/:发火}",ImageName="发火",ImageURL="/PicSource/Emotion/angry.gif"},
                new Emotion(){ImageCode="{/:雷人}",ImageName="雷人",ImageURL="/PicSource/Emotion/bomb.gif"},
                new Emotion(){ImageCode="{/:白眼}",ImageName="白眼",ImageURL="/PicSource/Emotion/baiyan.gif"},
                new Emotion(){ImageCode="{/:调皮}",ImageName="调皮",ImageURL="/PicSource/Emotion/naughty.gif"},
                new Emotion(){ImageCode="{/:睡觉}",ImageName="睡觉",ImageURL="/PicSource/Emotion/sleep.gif"},
                new Emotion(){ImageCode="{/:刷牙}",ImageName="刷牙",ImageURL="/PicSource/Emotion/teeth.gif"},
                new Emotion(){ImageCode="{/:吃饭}",ImageName="吃饭",ImageURL="/PicSource/Emotion/eat.gif"},
                new Emotion(){ImageCode="{/:喝}",ImageName="喝",ImageURL="/PicSource/Emotion/drink.gif"},
                new Emotion(){ImageCode="{/:努力}",ImageName="努力",ImageURL="/PicSource/Emotion/hard.gif"},
                new Emotion(){ImageCode="{/:工作}",ImageName="工作",ImageURL="/PicSource/Emotion/work.gif"},
                new Emotion(){ImageCode="{/:疑问}",ImageName="疑问",ImageURL="/PicSource/Emotion/doubt.gif"},
                new Emotion(){ImageCode="{/:记录}",ImageName="记录",ImageURL="/PicSource/Emotion/record.gif"},
                new Emotion(){ImageCode="{/:粉丝}",ImageName="粉丝",ImageURL="/PicSource/Emotion/fans.gif"},
                new Emotion(){ImageCode="{/:听歌}",ImageName="听歌",ImageURL="/PicSource/Emotion/music.gif"},
                new Emotion(){ImageCode="{/:通知}",ImageName="通知",ImageURL="/PicSource/Emotion/notify.gif"},
                new Emotion(){ImageCode="{/:足球}",ImageName="足球",ImageURL="/PicSource/Emotion/football.gif"},
                new Emotion(){ImageCode="{/:激动}",ImageName="激动",ImageURL="/PicSource/Emotion/jidong.gif"},
                new Emotion(){ImageCode="{/:文件}",ImageName="文件",ImageURL="/PicSource/Emotion/floder.gif"},
                new Emotion(){ImageCode="{/:风}",ImageName="风",ImageURL="/PicSource/Emotion/wind.gif"},
                new Emotion(){ImageCode="{/:风筝}",ImageName="风筝",ImageURL="/PicSource/Emotion/kite.gif"},
                new Emotion(){ImageCode="{/:枫叶}",ImageName="枫叶",ImageURL="/PicSource/Emotion/leaf.gif"}
            };
            return emotionList;
        }
    }

    /// <summary>
    /// Plain record: ImageCode is the lookup key and ImageURL the relative GIF path; ImageName is
    /// not read in this file.
    /// </summary>
    public class Emotion
    {
        public string ImageCode { get; set; }

        public string ImageName { get; set; }

        public string ImageURL { get; set; }
    }
}
