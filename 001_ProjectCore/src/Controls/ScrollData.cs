using System.Windows;
using System.Windows.Controls;

namespace ProjectCore.Controls
{
    // Encapsulates the data that ScrollContentPresenter uses to implement scrolling.
    internal class ScrollData
    {
        internal Vector _offset = new Vector(0, 0);                 // The scroll offset.
        internal Size _viewport = new Size(0, 0);        // Available size for content.
        internal Size _extent = new Size(0, 0);          // Total size of content.
        internal Size _maxDesiredSize = new Size(0, 0);  // The maximum desired size of the content.
        internal Vector _computedOffset = new Vector(0, 0);
        /// <summary>
        /// Resets the offset and the three sizes only; _computedOffset, both scroll flags and
        /// _scrollOwner keep their values.
        /// </summary>
        internal void ClearLayout()
        {
            _offset = new Vector(0, 0);
            _viewport = _extent = _maxDesiredSize = new Size(0, 0);
        }
        internal bool _canHorizontallyScroll;
        internal bool _canVerticallyScroll;
        internal ScrollViewer _scrollOwner;
    }
}
