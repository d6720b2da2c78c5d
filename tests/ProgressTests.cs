/*
 * Checks how recorded progress and saved choices shape the mod. The cases are faction unlocks from
 * per-faction star, kill and time stats, the stats menu and best-time records, and tolerant
 * parsing of the stats, settings and config files. They also cover menu choices kept across
 * restarts, live language switching and per-faction config overrides. Each test writes files,
 * calls Start to load them, drives the menu with Options, Select, Choose and Run, then checks
 * Core, the screen text and the files written back. A second Start inside a test reloads from
 * disk, which is how persistence is shown.
 */
using System.Globalization;
using System.Linq;
using System.Threading;
using GTA;
using Xunit;

namespace EFS.Tests
{
    public class ProgressTests : ModTest
    {
        [Fact]
        public void FiveStarsAndTheKillsAgainstPoliceUnlockHighSecurity()
        {
            // Five stars and 199 kills leave the police one kill short of the 200 needed to unlock
            // high security.
            WriteFile("EF_FWS_Stats.txt", "FS_POLICE=5", "FK_POLICE=199");
            WriteFile("EF_FWS_Settings.txt", "StartStar=5");
            Start();
            // Only Police and Ballas are unlocked: the faction list turns between the two.
            Options("FACTION");
            Run("right");
            Assert.Contains("FACTION < Ballas >", Screen());
            Run("right");
            Assert.Contains("FACTION < Police LSPD >", Screen());
            Choose("BACK");
            WantedOn();
            Run("wait 3000");
            // The unlock line shows both routes: kills against 200, or time against 15 minutes.
            // The 0:03 is the 3 s just waited.
            Assert.Contains("text (640,654) Unlock Haute Securite :  199/200 kills   or   0:03/15:00", Screen());
            // The 200th kill crosses the threshold, so the faction unlocks during the session and
            // FK_POLICE=200 is saved.
            Run("kill " + LivingPeds()[0].Handle, "wait 40");
            string screen = Screen();
            Assert.Contains("NEW FACTION UNLOCKED", screen);
            Assert.Contains("text (640,150) Haute Securite", screen);
            Assert.Contains("FK_POLICE=200", ReadFile("EF_FWS_Stats.txt"));
            Choose("WANTED ACTIVE");
            Options("FACTION");
            // Two steps right now pass Ballas to reach the newly unlocked third faction.
            Run("right", "right");
            Assert.Contains("FACTION < Haute Securite >", Screen());
            Assert.Equal("HIGHSEC", Core.Faction.Name);
        }

        [Fact]
        public void UnlockAllListsEveryFaction()
        {
            Start();
            Options("UNLOCK ALL FACTIONS");
            Run("enter");
            Select("FACTION");
            // With every faction listed, one step left from the default lands on Les Cauchemars,
            // whose name is CLOWNS.
            Run("left");
            Assert.Contains("FACTION < Les Cauchemars >", Screen());
            Assert.Equal("CLOWNS", Core.Faction.Name);
            Assert.Contains("UnlockAll=True", ReadFile("EF_FWS_Settings.txt"));
        }

        [Fact]
        public void UnlockNeedsFiveStarsThenTimeOrKills()
        {
            // Each case is one stats file. Five stars plus either 900000 ms (15:00) or 200 kills
            // unlocks. Four stars fails despite huge kills and time. One kill or one millisecond
            // short also fails.
            string[][] cases =
            {
                new[] { "FS_POLICE=5", "FT_POLICE=900000" },
                new[] { "FS_POLICE=5", "FK_POLICE=200" },
                new[] { "FS_POLICE=4", "FK_POLICE=999", "FT_POLICE=9999999" },
                new[] { "FS_POLICE=5", "FK_POLICE=199", "FT_POLICE=899999" }
            };
            bool[] unlocked = { true, true, false, false };
            for (int i = 0; i < cases.Length; i++)
            {
                WriteFile("EF_FWS_Stats.txt", cases[i]);
                Start();
                Assert.Equal(unlocked[i], Core.IsFactionUnlocked("HIGHSEC"));
            }
        }

        [Fact]
        public void StatsMenuShowsTheSessionsAndTheRecordReadBackAfterARestart()
        {
            Start();
            WantedOn();
            Run("wait 3000");
            Run("kill " + LivingPeds()[0].Handle, "wait 20");
            Choose("WANTED ACTIVE");
            // The record line is built from the core's own best time, so the check holds whatever
            // the exact session length.
            string record = "POLICE : " + EFCore.FormatTS(Core.GetBestForFaction("POLICE")) + "  (max 1 stars)";
            Choose("STATS");
            // The stat lines are filled from the frame after the menu opens.
            string stats = Run("wait 20", "screen");
            Assert.Contains("text (60,376)   Enemies killed : 1", stats);
            Assert.Contains("Career kills : 1", stats);
            Assert.Contains(record, stats);

            // Restarting reloads career kills and the best time from the stats file, and both must
            // match what was shown before.
            Start();
            Choose("STATS");
            stats = Run("wait 20", "screen");
            Assert.Contains("Career kills : 1", stats);
            Assert.Contains(record, stats);
        }

        [Fact]
        public void ShorterSessionThanTheBestIsNoRecord()
        {
            // 600000 ms is a 10-minute best that a 1 s session cannot beat, so the file keeps it
            // unchanged.
            WriteFile("EF_FWS_Stats.txt", "POLICE_BEST_MS=600000");
            Start();
            WantedOn();
            Run("wait 1000");
            Choose("WANTED ACTIVE");
            Assert.Contains("END OF WANTED", Screen());
            Assert.DoesNotContain("NEW TIME RECORD!", Screen());
            Assert.Contains("POLICE_BEST_MS=600000", ReadFile("EF_FWS_Stats.txt"));
        }

        [Fact]
        public void StatsFileSkipsMalformedLines()
        {
            // Malformed lines do not stop the load: the valid lines after them still give 7 kills,
            // a 65 s best and star 3.
            WriteFile("EF_FWS_Stats.txt", "garbage", "=5", "POLICE_BEST_MS=", "POLICE_BEST_MS=abc", "# CAREER_KILLS=99",
                "CAREER_KILLS=7", "POLICE_BEST_MS=65000", "POLICE_BEST_STAR=3");
            Start();
            Assert.Equal(7, Core.CareerKills);
            Assert.Equal(65, (int)Core.GetBestForFaction("POLICE").TotalSeconds);
            Assert.Equal(3, Core.GetBestStarForFaction("POLICE"));
        }

        [Fact]
        public void EveryMenuChoiceSurvivesARestart()
        {
            // Sets every option away from its default, restarts, then checks both the Core values
            // and the French option labels.
            Start();
            Options("FACTION");
            Run("right");
            Select("ENEMY FACTION");
            Run("right");
            Select("GANG WAR");
            Run("enter");
            Select("YOUR SIDE");
            Run("right");
            Select("START STAR");
            // Two steps right take START STAR from 1 to 3.
            Run("right", "right");
            Select("LOCK STAR");
            Run("enter");
            Select("STARS HUD");
            Run("enter");
            Select("DEBUG SPAWN");
            Run("enter");
            Select("UNLOCK ALL FACTIONS");
            Run("enter");
            Choose("BACK");
            Select("LANGUAGE");
            // Switching LANGUAGE to French makes the menus after the restart use French labels.
            Run("right");

            Start();
            Assert.Equal("BALLAS", Core.Faction.Name);
            Assert.Equal("POLICE", Core.FactionB.Name);
            Assert.Equal(EFCore.EFAlliance.USvsB, Core.Alliance);
            Assert.Equal(3, Core.StartStar);
            Assert.True(Core.LockStar);
            Assert.True(Core.ShowSpawnDebug);
            Assert.True(Core.UnlockAllFactions);
            Assert.Equal(Language.French, Loc.Lang);
            Choose("RECHERCHE ACTIVE");
            Run("wait 20");
            // The stars HUD stays hidden.
            Assert.DoesNotContain("text (1261,", Screen());
            Choose("OPTIONS");
            string options = Screen();
            Assert.Contains("FACTION < Ballas >", options);
            Assert.Contains("[x] GUERRE DE GANGS", options);
            Assert.Contains("FACTION ADVERSE < Police LSPD >", options);
            Assert.Contains("TON CAMP < Allie a la faction principale >", options);
            Assert.Contains("ETOILE DE DEPART < 3 >", options);
            Assert.Contains("[x] VERROUILLER L'ETOILE", options);
            Assert.Contains("[ ] HUD ETOILES", options);
            Assert.Contains("[x] DEBUG SPAWN", options);
            Assert.Contains("[x] DEBLOQUER TOUTES LES FACTIONS", options);
        }

        [Fact]
        public void LanguageSwitchesLive()
        {
            Start();
            Select("LANGUAGE");
            Run("right");
            string menu = Screen();
            Assert.Contains("RECHERCHE ACTIVE", menu);
            Assert.Contains("> LANGUE < Francais >", menu);
            // The language choice is saved at once as Lang=FR.
            Assert.Contains("Lang=FR", ReadFile("EF_FWS_Settings.txt"));
        }

        [Fact]
        public void HudToggleHidesTheStarsAndSpawnDebugNamesEachSpawn()
        {
            Start();
            Options("STARS HUD");
            Run("enter");
            Select("DEBUG SPAWN");
            Run("enter");
            Choose("BACK");
            WantedOn();
            Run("wait 1000");
            string screen = Screen();
            // No text at x 1261 means the stars HUD column is not drawn.
            Assert.DoesNotContain("text (1261,", screen);
            Assert.Contains("subtitle: Spawn: ", screen);
        }

        [Fact]
        public void GangWarRefusesTheSameFactionTwice()
        {
            // Presetting the enemy to POLICE, the default main faction, makes the GANG WAR toggle
            // refuse to switch on.
            WriteFile("EF_FWS_Settings.txt", "FactionBName=POLICE");
            Start();
            Options("GANG WAR");
            Run("enter");
            Assert.False(Core.GangWar);
            Assert.Contains("[ ] GANG WAR", Screen());
            Assert.Contains("subtitle: ~r~Choose an enemy faction different from the main one!", Screen());

            Select("ENEMY FACTION");
            Run("right");
            Select("GANG WAR");
            // Once the enemy has moved on to BALLAS, the toggle is accepted.
            Run("enter");
            Assert.Equal("BALLAS", Core.FactionB.Name);
            // Picking the enemy as the main faction ends the war.
            Select("FACTION");
            // Moving the main faction right makes it BALLAS, the same as the enemy.
            Run("right");
            Assert.False(Core.GangWar);
            Assert.Contains("GangWar=False", ReadFile("EF_FWS_Settings.txt"));
        }

        [Fact]
        public void SavedSettingsAreClampedAndCheckedOnLoad()
        {
            // Each value is out of range or not allowed. StartStar 9 clamps to 5 and Alliance 7 to
            // 2. The locked HIGHSEC leaves POLICE in place, and a POLICE enemy cancels the gang
            // war.
            WriteFile("EF_FWS_Settings.txt", "StartStar=9", "FactionName=HIGHSEC", "GangWar=True", "FactionBName=POLICE", "Alliance=7");
            Start();
            Assert.Equal(5, Core.StartStar);
            // A locked faction and an enemy equal to the main faction are not applied.
            Assert.Equal("POLICE", Core.Faction.Name);
            Assert.False(Core.GangWar);
            Assert.Equal(2, Core.Alliance);
        }

        [Fact]
        public void ConfigFileReachesTheCoreAndTheMenuKey()
        {
            WriteFile("EF_FWS_Config.ini", "# test", "MenuKey=F7", "EscapeSeconds=5", "KillReward=35", "HudRightEdge=0.5");
            // The culture is restored in finally, so later code on this thread keeps its culture
            // even if Start throws.
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // A French system still reads 0.5.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("fr-FR");
            try { Start(); }
            finally { Thread.CurrentThread.CurrentCulture = culture; }
            Assert.Contains("subtitle: Faction Wanted Survival loaded (F7: menu)", Screen());
            // F5 no longer opens the menu once MenuKey is F7.
            Run("key F5");
            Assert.DoesNotContain("text (60,40) EFS", Screen());
            Run("key F7");
            Assert.Contains("text (60,40) EFS", Screen());
            Assert.Equal(35, Core.KillReward);
            WantedOn();
            // HudRightEdge 0.5 puts the faction title at x 640 instead of 1261.
            Assert.Contains("text (640,131) Police LSPD", Screen());
            // With EscapeSeconds 5, the search begins after 16 s, and 5 s far away ends the
            // session just after the check below.
            Run("wait 16000");
            GoTo(2000, 0);
            Run("wait 5000");
            Assert.True(Core.Enabled);
            Run("wait 20");
            Assert.False(Core.Enabled);
        }

        [Fact]
        public void ConfigValueThatDoesNotParseKeepsTheDefault()
        {
            // Each bad value keeps its default: KillReward 20, escape 30000 ms and radius 500.
            // MenuKey=116 still leaves F5 as the key, and 0,5 leaves the stars title at y 131.
            WriteFile("EF_FWS_Config.ini", "KillReward=abc", "MenuKey=116", "EscapeSeconds=5.5", "SearchRadius=", "HudStarsY=0,5");
            Start();
            Assert.Equal(20, Core.KillReward);
            Assert.Equal(30000, Core.EscapeMs);
            Assert.Equal(500f, Core.SearchRadius);
            Assert.Contains("(F5: menu)", Screen());
            Run("key F5");
            WantedOn();
            Assert.Contains("text (1261,131) Police LSPD", Screen());
        }

        [Fact]
        public void FactionOverridesReachTheFactionTheMenuApplies()
        {
            // The BALLAS overrides change the display name and HUD red, while PowerScale=abc does
            // not parse and leaves the stock value. The ARMY override applies to the faction
            // looked up by name.
            WriteFile("EF_FWS_Config.ini", "BALLAS.DisplayName=Grove Enemies", "BALLAS.HudR=10", "BALLAS.PowerScale=abc",
                "ARMY.Behavior.ChaseMaxSpeedMS=45");
            Start();
            Options("FACTION");
            Run("right");
            Choose("BACK");
            WantedOn();
            string screen = Screen();
            Assert.Contains("subtitle: Wanted Grove Enemies: 1 star(s)", screen);
            Assert.Contains("text (1261,131) Grove Enemies", screen);
            Assert.Contains("rgba(10,", screen);
            Assert.Equal(Factions.Ballas().PowerScale, Core.Faction.PowerScale);
            Assert.Equal(45f, Factions.ByName("ARMY").Behavior.ChaseMaxSpeedMS);
            // Factions.Army() still yields the unmodified 38.
            Assert.Equal(38f, Factions.Army().Behavior.ChaseMaxSpeedMS);
        }
    }
}
