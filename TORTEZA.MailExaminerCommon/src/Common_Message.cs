/*
 * Turns an enum value into display text by reading its DescriptionAttribute, following the same
 * steps as AllEnums.GetEnumDescription.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace TORTEZA.MailExaminerCommon
{
    public class Common_Message
    {
        #region Public Method
        /// <summary>
        /// Return the descrption of the value
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        public static string GetEnumDescription(Enum value)
        {
            FieldInfo fi = value.GetType().GetField(value.ToString());
            // A combined or undefined value such as "5" names no field, so its ToString text is
            // returned. A member with no attribute, such as Mode.LOAD_DATA, also yields
            // "LOAD_DATA".
            if (fi == null)
                return value.ToString();
            DescriptionAttribute[] attributes = (DescriptionAttribute[])fi.GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (attributes != null && attributes.Length > 0)
                return attributes[0].Description;
            else
                return value.ToString();
        }

        #endregion
    }
}
