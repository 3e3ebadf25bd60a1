using System;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Gives the name under which a class was known before.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property)]
    public class XmlOldNameAttribute : Attribute
    {
        private readonly string oldName;

        /// <summary>
        /// Creates the attribute.
        /// </summary>
        /// <param name="oldName">The former name.</param>
        public XmlOldNameAttribute(string oldName)
        {
            this.oldName = oldName;
        }

        /// <summary>
        /// Gets the former name.
        /// </summary>
        public string OldName
        {
            get { return oldName; }
        }
    }
}
