using System;
using System.ComponentModel;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Describes an enum member with the text of a key of the translation resource.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    public class LocalizedDescriptionAttribute : DescriptionAttribute
    {
        /// <summary>
        /// Creates the attribute for a key.
        /// </summary>
        /// <param name="key">The key of the description.</param>
        public LocalizedDescriptionAttribute(string key) : base(key)
        {
        }

        /// <summary>
        /// Gets the translated description.
        /// </summary>
        public override string Description
        {
            get { return LocalizationManager.GetTranslatedText(this, DescriptionValue); }
        }
    }
}
