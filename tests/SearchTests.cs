/*
 * Checks the search phase. After 16 s unseen the units search, and moving far away runs the escape
 * countdown to the end of the session. Being seen, or shooting near a unit, returns to the hunt.
 */
using System.Linq;
using Xunit;

namespace EFS.Tests
{
    public class SearchTests : ModTest
    {
        [Fact]
        public void UnseenPlayerIsSearchedForAndEscapesBySeparation()
        {
            Start();
            WantedOn();
            Run("wait 16000");
            Assert.True(Core.Searching);
            Assert.Contains("~ searching ~", Screen());
            // From 2000 m the 30 s countdown runs: 10 s later it shows 21s, and 20 s after that
            // the session ends on the next frame.
            GoTo(2000, 0);
            Run("wait 10000");
            Assert.Contains("ESCAPE : 21s", Screen());
            Run("wait 20000");
            Assert.True(Core.Enabled);
            Run("wait 20");
            Assert.False(Core.Enabled);
            string screen = Screen();
            Assert.Contains("subtitle: ~g~You lost the faction!", screen);
            Assert.Contains("END OF WANTED", screen);
            Assert.Contains("POLICE_BEST_MS=", ReadFile("EF_FWS_Stats.txt"));
        }

        [Fact]
        public void BeingSeenOrShootingNearAUnitResumesTheHunt()
        {
            Start();
            WantedOn();
            Run("wait 16000");
            Assert.True(Core.Searching);
            Unit cop = LivingPeds().First();
            GoTo(cop.X, cop.Y);
            Run("wait 400");
            Assert.False(Core.Searching);
            Assert.Contains("subtitle: ~r~Spotted! The search resumes.", Screen());

            GoTo(5000, 5000);
            Run("wait 16000");
            Assert.True(Core.Searching);
            cop = LivingPeds().First();
            // 30 m from a unit is close enough for a shot to give the player away.
            GoTo(cop.X + 30, cop.Y);
            Run("shoot", "wait 20");
            Assert.False(Core.Searching);
            Assert.Contains("subtitle: ~r~Noise! They located you.", Screen());
        }
    }
}
