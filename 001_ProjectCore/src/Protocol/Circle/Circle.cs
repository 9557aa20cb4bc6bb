/*
 * The request fixes its method to loadCategories in the constructor, and callers set gid.
 */
using ProjectCore.Model;

namespace ProjectCore.Protocol.Circle
{
    public class CategorieListRequst : MethodRequstBase
    {
        public CategorieListRequst()
        {
            method = "loadCategories";
        }

        public string gid { get; set; }
    }

    public class CategorieListResponse : MessageResponseBase
    {
    }
}
