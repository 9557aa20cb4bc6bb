/*
 * Holds two strings, DisplayNames and MobileNumber, with no validation.
 */
namespace ProjectCore.Model
{
using Microsoft.Phone.UserData;
public class ContactInfo
 {
     public string DisplayNames { get; set; }
     public string MobileNumber { get; set; }
 }
}
