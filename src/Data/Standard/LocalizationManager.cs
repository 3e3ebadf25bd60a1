using System.Collections.Generic;
using System.IO;

namespace Quarovan.WTIStability.Data.Standard
{
    /// <summary>
    /// Gives the texts of the translation resource embedded in the library.
    /// </summary>
    public static class LocalizationManager
    {
        private const string resourceName = "Quarovan.WTIStability.Translations.txt";
        private static Dictionary<string, string> texts;

        /// <summary>
        /// Gets the text of a key.
        /// </summary>
        /// <param name="subjectOrType">The object or type that asks for the text.</param>
        /// <param name="key">The key of the text.</param>
        /// <returns>The text of the key, or the key itself when the resource does not hold it.</returns>
        public static string GetTranslatedText(object subjectOrType, string key)
        {
            string text;
            return Texts.TryGetValue(key, out text) ? text : key;
        }

        private static Dictionary<string, string> Texts
        {
            get
            {
                if (texts == null)
                {
                    var result = new Dictionary<string, string>();
                    using (Stream stream = typeof(LocalizationManager).Assembly.GetManifestResourceStream(resourceName))
                    using (var reader = new StreamReader(stream))
                    {
                        string line;
                        while ((line = reader.ReadLine()) != null)
                        {
                            int separator = line.IndexOf('=');
                            if (separator > 0)
                            {
                                result[line.Substring(0, separator)] = line.Substring(separator + 1);
                            }
                        }
                    }
                    texts = result;
                }
                return texts;
            }
        }
    }
}
