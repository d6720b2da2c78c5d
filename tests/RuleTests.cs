/*
 * Checks rules outside the game loop: localisation lookup and fallback, language code parsing,
 * time formatting, and the rounded kill need for the next star.
 */
using System;
using Xunit;

namespace EFS.Tests
{
    public class RuleTests : ModTest
    {
        [Fact]
        public void LocFallsBackToEnglishThenTheKeyAndCodesRoundTrip()
        {
            try
            {
                // Loc.Lang is shared state, so the finally block resets it to English for the
                // tests that follow.
                Loc.Lang = Language.German;
                Assert.Equal("Optionen", Loc.T("SUB_OPTIONS"));
                Assert.Equal("NO_SUCH_KEY", Loc.T("NO_SUCH_KEY"));
                Assert.Equal("Bandenkrieg: A VS B", Loc.F("SUB_GW_ON_FMT", "A", "B"));
                // Too few arguments show the pattern itself.
                Assert.Equal("Bandenkrieg: {0} VS {1}", Loc.F("SUB_GW_ON_FMT", "A"));
                // 9 is no defined Language, and lookups then fall back to English.
                Loc.Lang = (Language)9;
                Assert.Equal("Options", Loc.T("SUB_OPTIONS"));
                // Every language code parses back to its language. Parse also trims and accepts a
                // full name, and null gives English.
                foreach (Language l in Enum.GetValues(typeof(Language))) Assert.Equal(l, Loc.Parse(Loc.Code(l)));
                Assert.Equal(Language.German, Loc.Parse(" deutsch "));
                Assert.Equal(Language.English, Loc.Parse(null));
            }
            finally
            {
                Loc.Lang = Language.English;
            }
        }

        [Fact]
        public void FormatTSShowsHoursFromOneHour()
        {
            // 65 s shows as minutes and seconds, while 3725 s, one hour and 125 s, gains an hour
            // field.
            Assert.Equal("01:05", EFCore.FormatTS(TimeSpan.FromSeconds(65)));
            Assert.Equal("01:02:05", EFCore.FormatTS(TimeSpan.FromSeconds(3725)));
        }

        [Fact]
        public void KillsToNextStarScalesTheNeedRoundedUpAndIsZeroAtFive()
        {
            WriteFile("EF_FWS_Config.ini", "KillsPerStarMult=1.5");
            Start();
            WantedOn();
            // Police star 1 needs 5 kills: 5 x 1.5 = 7.5, so 8.
            Assert.Equal(8, Core.KillsToNextStar());
            Assert.Contains("(+8 kills)", Run("wait 20", "screen"));
            // At star 5 there is no next star, so the need is zero.
            WriteFile("EF_FWS_Settings.txt", "StartStar=5");
            Start();
            WantedOn();
            Assert.Equal(0, Core.KillsToNextStar());
        }
    }
}
