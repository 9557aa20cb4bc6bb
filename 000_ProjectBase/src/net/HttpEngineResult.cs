using System.IO;

namespace ProjectBase.net
{
    /// <summary>
    /// What HttpEngine hands to the callback under BaseEventKeys.RequstComplete. Data is the body
    /// as text (null in download mode or on failure); Stream is the body in download mode.
    /// </summary>
    public class HttpEngineResult
    {
        public string Data { get; set; }

        public ErrorState ErrorState { get; set; }

        public Stream Stream { get; set; }
    }
}
