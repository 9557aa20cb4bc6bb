/*
 * Reply to a feedback request, adding nothing to what ResponseBase defines.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Ink;
using System.Windows.Media.Animation;

namespace ProjectCore.Protocol
{
    public class FeedBackResponse : ResponseBase
    {
    }
}
