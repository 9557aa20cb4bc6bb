/*
 * Helpers that decide whether a server reply succeeded. CheckResponseAndShowErr is an extension
 * method that also shows the server's error text as a popup tip. CheckResponse only tests for null
 * and state.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using ProjectCore.Util;

namespace ProjectCore.Protocol
{
    public static class ProtocolUtil
    {
        public static bool CheckResponseAndShowErr(this ResponseBase Response)
        {
            if (Response == null)
            {
                return false;
            }

            if(!Response.state)
            {
                // A failed reply with a null or empty error shows nothing but still returns false.
                if(!string.IsNullOrEmpty(Response.error))
                {
                    // Errors whose text starts with "Authentication" return false without any
                    // popup.
                    if (Response.error.StartsWith("Authentication"))
                        return false;  
                    PopupUtil.Instance.ShowTip(Response.error, 0.9, 3000);
                }
                
                return false;
            }

            return true;
        }

        public static bool CheckResponse(ResponseBase Response)
        {
            if (Response == null || !Response.state)
            {
                return false;
            }
            return true;
        }
    }
}
