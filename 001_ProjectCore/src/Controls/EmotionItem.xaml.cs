/*
 * Shows one emoticon: the two-argument constructor loads an ExtendedImage from a relative URI into
 * imgEmotion and writes the given name to em_name, while the parameterless constructor only builds
 * the XAML.
 */
using System.Windows;
using System.Windows.Controls;
using ImageTools;
using ImageTools.IO;
using ImageTools.IO.Gif;

namespace ProjectCore.Controls
{
    public partial class EmotionItem : UserControl
    {
        public EmotionItem()
        {
            InitializeComponent();
        }

        public EmotionItem(string emotionUri,string emtionName)
        {
            InitializeComponent();
            // Runs on each such construction, before the image source is assigned.
            Decoders.AddDecoder<GifDecoder>();
            var extendimg=new ExtendedImage();
            extendimg.UriSource = new System.Uri(emotionUri, System.UriKind.Relative);
            imgEmotion.Source = extendimg;
            em_name.Text = emtionName;
        }
    }

    public class CustomScrollViewer
    {
        public CustomScrollViewer()
        {

        }
    }
}
