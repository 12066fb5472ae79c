using System;
using System.ComponentModel;
using System.Reflection;

namespace TORTEZA.MailExaminerCommon
{
    /// <summary>
    /// Class to get the description for the enums
    /// </summary>
    public class AllEnums
    {
        public static string GetEnumDescription(Enum value)
        {
            // GetField returns null when the value has no single named member, such as an
            // undefined number or a combination of flags, so ToString's text is returned instead.
            // A null value throws here.
            FieldInfo fi = value.GetType().GetField(value.ToString());
            if (fi == null)
                return value.ToString();

            // Only attributes declared on the member itself are read. Only the first Description
            // is used.
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);

            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

    }

    /// <summary>
    /// What a read is for: listing, export, display or the paid live mode.
    /// </summary>
    public enum Mode
    {
        LOAD_DATA,
        EXPORT_DATA,
        DisplayAsMail,
        LIVE_MODE_PAID
    }

    public enum ExchangeVersion
    {
    }

    public enum UserStatus
    {
    }
}
