namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Translates keys for the objects that report them.
    /// </summary>
    public static class TranslateHelper
    {
        /// <summary>
        /// Gets the text of a key from the embedded translation resource.
        /// </summary>
        /// <param name="subject">The object that asks for the text.</param>
        /// <param name="key">The key of the text.</param>
        /// <returns>The text of the key, or the key itself when it is unknown.</returns>
        public static string Translate(object subject, string key)
        {
            return LocalizationManager.GetTranslatedText(subject, key);
        }
    }
}
