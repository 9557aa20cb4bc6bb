/*
 * Callbacks for an upload item finishing with a result string, or stopping.
 */
namespace ProjectCore.Model
{
    public delegate void UpLoadFinished(UploadItem item, string result);

    public delegate void UpLoadStop(UploadItem item);
}
