/*
 * Checks translation lookup: a known key gives its resource text, a text with a placeholder works
 * with string.Format, and an unknown key comes back unchanged.
 */
using Quarovan.WTIStability.Data.Standard;
using Xunit;

namespace Quarovan.WTIStability.Tests.Data
{
    public class TranslationTests
    {
        [Fact]
        public void Translate_KnownAndUnknownKey_GivesResourceTextOrKey()
        {
            Assert.Equal("No valid slip plane was found.", LocalizationManager.GetTranslatedText(this, "NoValidSlipCircles"));
            Assert.Equal("The resisting moment is too small for c.", string.Format(TranslateHelper.Translate(this, "ResistingMomentTooSmall"), "c"));
            Assert.Equal("NoSuchKey", TranslateHelper.Translate(this, "NoSuchKey"));
        }
    }
}
