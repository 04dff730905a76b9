/*
 * Tests of application framework helpers: setting the culture from a language name with a fallback
 * to English, joining the messages of an exception chain, and adding the current process to the
 * Job singleton, which succeeds only on Windows.
 */
using System;
using System.Globalization;
using Xunit;

namespace Ixrano.Taldanex.ApplicationFramework.Tests
{
    public class FrameworkTests
    {
        /// <summary>
        /// In developer mode the UI culture becomes the invariant culture, whose name is empty,
        /// while the formatting culture still follows the language. An unknown name gives en-GB for
        /// both.
        /// </summary>
        [Theory]
        [InlineData("sv-SE", false, "sv-SE", "sv-SE")]
        [InlineData("de-DE", true, "de-DE", "")]
        [InlineData("xx-YY", false, "en-GB", "en-GB")]
        public void SetsUpTheCultureOrFallsBackToEnglish(string language, bool developerMode, string culture, string uiCulture)
        {
            var (oldCulture, oldUiCulture) = (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture);
            try
            {
                LocaleManager.SetupCulture(language, developerMode);

                Assert.Equal(culture, CultureInfo.CurrentCulture.Name);
                Assert.Equal(uiCulture, CultureInfo.CurrentUICulture.Name);
                Assert.Equal(culture, CultureInfo.DefaultThreadCurrentCulture.Name);
            }
            finally
            {
                // SetupCulture also sets the process-wide default thread culture, so the defaults
                // are cleared before the cultures of this thread are restored.
                CultureInfo.DefaultThreadCurrentCulture = CultureInfo.DefaultThreadCurrentUICulture = null;
                (CultureInfo.CurrentCulture, CultureInfo.CurrentUICulture) = (oldCulture, oldUiCulture);
            }
        }

        [Fact]
        public void JoinsTheMessagesOfAnExceptionAndItsInnerExceptions()
        {
            var exception = new Exception("outer", new InvalidOperationException("middle", new ArgumentException("inner")));

            // Messages are listed from the outermost exception inward, each followed by one space,
            // including the last.
            Assert.Equal("outer middle inner ", new CommonUtilities().GetExceptionMessages(exception));
            Assert.Equal("alone ", new CommonUtilities().GetExceptionMessages(new Exception("alone")));
        }

        [Fact]
        public void JobTiesProcessesOnlyWhereJobObjectsExist()
        {
            Assert.Equal(OperatingSystem.IsWindows(), Job.Instance.AddProcess(Environment.ProcessId));
        }
    }
}
