/*
 * Checks a session from start to end: the load subtitle and menu navigation, the menu closing on
 * pause and on death, and wanted mode spawning units and showing the end summary. It also covers
 * filling and cleaning up the unit composition, and the player's death ending everything.
 */
using System.Linq;
using GTA;
using Xunit;

namespace EFS.Tests
{
    public class SessionTests : ModTest
    {
        [Fact]
        public void LoadShowsTheSubtitleAndMenuKeyOpensAndClosesTheMenus()
        {
            // Start returns text that names the loaded script class.
            Assert.Contains("EFS.EF_Script", Start());
            Assert.Contains("subtitle: Faction Wanted Survival loaded (F5: menu)", Screen());
            Run("key F5");
            Assert.Contains("text (60,64) Faction Wanted Survival", Screen());
            Choose("SETTINGS");
            Assert.Contains("text (60,64) Options", Screen());
            Choose("BACK");
            Choose("STATS");
            Assert.Contains("text (60,64) Your performance", Screen());
            Choose("BACK");
            Assert.Contains("text (60,64) Faction Wanted Survival", Screen());
            Run("back");
            Assert.DoesNotContain("text (60,40) EFS", Screen());
            Run("wait 300", "key F5");
            Assert.Contains("text (60,40) EFS", Screen());
            Run("wait 300", "key F5");
            Assert.DoesNotContain("text (60,40) EFS", Screen());
        }

        [Fact]
        public void MenuClosesOnPauseAndOnDeath()
        {
            Start();
            // The menu opened here is gone after pausing and unpausing.
            Run("key F5", "pause on", "wait 20", "pause off", "wait 20");
            Assert.DoesNotContain("text (60,40) EFS", Screen());
            Run("wait 300", "key F5", "die", "wait 40");
            Assert.DoesNotContain("text (60,40) EFS", Screen());
        }

        [Fact]
        public void WantedModeSpawnsUnitsAndEndsWithSummaryAndRecord()
        {
            Start();
            WantedOn();
            Run("wait 3000");
            string hud = Screen();
            Assert.Contains("text (1261,131) Police LSPD", hud);
            // The timer line shows the 3 s just waited.
            Assert.Contains("text (1261,178) 00:03", hud);
            Assert.Equal(1, Core.CurrentStar);
            // The first unit comes 1.5 s in: a vehicle with its driver seated.
            Unit car = Units().First(u => u.Kind == "vehicle");
            // Seat -1 is the car's driver seat.
            Assert.Contains(LivingPeds(), p => p.Where == "seat -1 of " + car.Handle);

            // Choosing WANTED ACTIVE again ends the session, and with no stored best it sets a new
            // time record.
            Choose("WANTED ACTIVE");
            string summary = Screen();
            Assert.False(Core.Enabled);
            Assert.Contains("END OF WANTED", summary);
            Assert.Contains("NEW TIME RECORD!", summary);
            Assert.Contains("POLICE_BEST_MS=", ReadFile("EF_FWS_Stats.txt"));
        }

        [Fact]
        public void SpawnNowFillsTheCompositionThenSaysFull()
        {
            Start();
            WantedOn();
            FillComposition();
            Assert.Contains("subtitle: Full composition at 1 star(s).", Screen());
            // Star 1 of the police: two motorbikes and two patrol cars.
            Assert.Equal(4, Units().Count(u => u.Kind == "vehicle" && !u.Dead));
        }

        [Fact]
        public void CleanUpRemovesEveryUnit()
        {
            Start();
            WantedOn();
            FillComposition();
            Choose("CLEAN UP");
            // Only the player is left in the unit list, while wanted mode itself stays on.
            Assert.Equal(new[] { "player" }, Units().Select(u => u.Kind).ToArray());
            Assert.True(Core.Enabled);
        }

        [Fact]
        public void PlayerDeathEndsTheSessionAndRemovesUnits()
        {
            Start();
            WantedOn();
            Run("wait 3000");
            Assert.NotEmpty(LivingPeds());
            // Death ends the session and removes every unit other than the player.
            Run("die", "wait 20");
            Assert.False(Core.Enabled);
            Assert.Contains("END OF WANTED", Screen());
            Assert.DoesNotContain(Units(), u => u.Kind != "player");
        }
    }
}
