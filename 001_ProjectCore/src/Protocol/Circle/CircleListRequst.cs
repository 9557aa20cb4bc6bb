/*
 * A request/response pair for loading circles: the request only sets method to "loadCircles", and
 * the response adds a total and a collection of CircleInfo.
 */
using System.Collections.ObjectModel;
using ProjectCore.Model;

namespace ProjectCore.Protocol.Circle
{
    public class CircleListRequst : MethodRequstBase
    {
        public CircleListRequst() {
            method = "loadCircles";
        }
    }

    public class CircleListResponse : MessageResponseBase
    {
        public int total { get; set; }

        public ObservableCollection<CircleInfo> data { get; set; }
    }
}
