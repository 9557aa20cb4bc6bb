/*
 * Adds an extension method that returns where one UI element's top-left corner lies in another
 * element's coordinate space.
 */
using System.Windows;
using System.Windows.Media;
using System.Windows.Controls;

namespace ProjectCore.Controls
{
    /// <summary>
    /// UI附加帮助类
    /// </summary>
    public static class ExtensionMethods
    {
        /// <summary>
        /// 返回元素的坐标
        /// </summary>
        /// <param name="element"></param>
        /// <param name="other"></param>
        /// <returns></returns>
        public static Point GetRelativePosition(this UIElement element, UIElement other)
        {
            // Mapping the origin through this transform gives the offset. For example, an element
            // drawn 10 right of and 20 below other yields (10, 20).
            var transform = element.TransformToVisual(other);
            return transform.Transform(new Point(0, 0));
        }

    }
}
