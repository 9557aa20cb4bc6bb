// Stand-in for the ImageTools library used on Windows Phone (animated GIF images): ImageTools, .IO, .IO.Gif, .Controls.
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace ImageTools
{
    public class ExtendedImage
    {
        public Uri UriSource { get; set; }
    }
}

namespace ImageTools.IO
{
    public interface IImageDecoder
    {
    }

    public static class Decoders
    {
        private static readonly List<Type> decoders = new List<Type>();

        public static void AddDecoder<TDecoder>() where TDecoder : IImageDecoder, new()
        {
            lock (decoders)
            {
                // The stub only records the decoder type. Nothing here decodes or animates images
                // with it.
                if (!decoders.Contains(typeof(TDecoder))) decoders.Add(typeof(TDecoder));
            }
        }
    }
}

namespace ImageTools.IO.Gif
{
    public class GifDecoder : ImageTools.IO.IImageDecoder
    {
    }
}

namespace ImageTools.Controls
{
    public class AnimatedImage : Control
    {
        public ImageTools.ExtendedImage Source { get; set; }
    }
}
