using System;
using UnityEngine;

namespace Caravan
{
    /// <summary>
    /// Marks a field with an icon in inspector
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)]
    public class IconAttribute : PropertyAttribute
    {
        /// <summary>
        /// Left null when the attribute is used without arguments. The fields are readonly because
        /// attribute arguments are fixed at compile time.
        /// </summary>
        public readonly string path;

        public readonly bool hideLabel;

        /// <param name="path">Resources path to the icon</param>
        /// <param name="hideLabel">True if the label should not be shown. Be careful when turning it on, due to accessibility reasons</param>
        public IconAttribute(string path = null, bool hideLabel = false)
        {
            this.path = path;
            this.hideLabel = hideLabel;
        }
    }
}
