/*
 * A plain property bag for an error report: the app, device and OS identity, the exception's name,
 * reason, call stack and integer timestamp, and the user's name and email.
 */
namespace ProjectCore.Protocol.Other
{
    public class ErrorLogRequst
    {
        public string app_name { get; set; }

        public string app_version { get; set; }

        public string app_identifier { get; set; }

        public string device_name { get; set; }

        public string os_name { get; set; }

        public string os_version { get; set; }

        public string exception_name { get; set; }

        public string exception_reason { get; set; }

        public string exception_call_stack { get; set; }

        public int exception_timestamp { get; set; }

        public string user_name { get; set; }

        public string user_email { get; set; }
    }
}
