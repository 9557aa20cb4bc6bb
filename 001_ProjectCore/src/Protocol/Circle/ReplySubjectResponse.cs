/*
 * Response to a subject reply, adding reply_id to the base fields.
 */
namespace ProjectCore.Protocol.Circle
{
    using System;

    /// <summary>
    /// 回复主题
    /// </summary>
    public class ReplySubjectResponse:MessageResponseBase
    {

        public String reply_id { get; set; }
    }
}
