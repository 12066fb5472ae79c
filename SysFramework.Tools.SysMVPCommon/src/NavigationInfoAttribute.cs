/*
 * Class-only attribute holding a name and a parent container string, both set by its constructor
 * and still writable afterwards.
 */
using System;

namespace SysFramework.Tools.SysMVPCommon
{
    [AttributeUsage(AttributeTargets.Class)]
    public class NavigationInfoAttribute : Attribute
    {
        public string Name { get; set; }
        public string ParentContainer { get; set; }

        /// <summary>
        /// Both arguments are stored as given, with no checks, so null or empty strings pass
        /// through unchanged.
        /// </summary>
        public NavigationInfoAttribute(string name, string parentcontainer)
        {
            this.Name = name;
            this.ParentContainer = parentcontainer;
        }
    }
}
