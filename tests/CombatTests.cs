/*
 * Drives the mod through scripted combat. Each test writes config or settings files, calls Start,
 * switches wanted mode on, then sends text commands such as wait, kill, wreck and drive. It checks
 * the core's counters, the player's ped and the drawn screen text. The cases are kill and wreck
 * rewards, star climbing and locking, how spawned vehicles face, gang war camps, chase-only units,
 * roadblocks and event HUD text. Every test writes its files before Start, because the asserted
 * values come from what Start loads.
 */
using System;
using System.Linq;
using GTA;
using Xunit;

namespace EFS.Tests
{
    public class CombatTests : ModTest
    {
        [Fact]
        public void KillsPayRaiseTheStarAndRefillAtTheMilestone()
        {
            // KillsPerStarMult 0.2 turns the police star-1 need of 5 kills into one kill.
            // KillMilestoneKills 2 puts the full refill on the second kill.
            WriteFile("EF_FWS_Config.ini", "KillsPerStarMult=0.2", "KillMilestoneKills=2");
            Start();
            WantedOn();
            // The 12 s wait lets units spawn so LivingPeds has a target, since indexing an empty
            // result would throw.
            Run("wait 12000");
            Run("kill " + LivingPeds()[0].Handle, "wait 20");
            Assert.Equal(1, Core.CurrentStats.Kills);
            // The 20 armour equals the default kill reward of 20 (checked in ProgressTests), and
            // here all of it lands in armour.
            Assert.Equal(20, Game.Player.Character.Armor);
            Assert.True(Core.CurrentStats.MoneyEarned > 0 && Core.CurrentStats.Score > 0);
            // The wallet equals the session earnings, so every earned amount reaches
            // Game.Player.Money.
            Assert.Equal(Core.CurrentStats.MoneyEarned, Game.Player.Money);
            // One kill (5 x 0.2) reaches star 2, which rewards weapons from its pool.
            Assert.Equal(2, Core.CurrentStar);
            Assert.Contains("subtitle: ~g~Tier 2: 2 upgraded weapons recovered!", Screen());
            Assert.DoesNotContain("weapons: none", Run("player"));

            // Health 150 and a 10-round pistol set up the milestone check. The second kill must
            // bring health to 200, armour to 100 and pistol ammo to 9999.
            Game.Player.Character.Health = 150;
            Game.Player.Character.Weapons.Give(WeaponHash.Pistol, 10, false, true);
            Run("kill " + LivingPeds()[0].Handle, "wait 20");
            Assert.Contains("subtitle: ~g~2 kills: health, armor and ammo maxed!", Screen());
            Assert.Equal(200, Game.Player.Character.Health);
            Assert.Equal(100, Game.Player.Character.Armor);
            Assert.Contains("Pistol 9999", Run("player"));
        }

        [Fact]
        public void KillRewardHealsFirstThenFillsArmourUpToTheCap()
        {
            Start();
            WantedOn();
            Run("wait 12000");
            // Worked numbers: a reward of 20 first spends 5 to bring health from 195 to the 200
            // cap. The other 15 would take armour from 90 to 105, and the cap holds it at 100.
            Game.Player.Character.Health = 195;
            Game.Player.Character.Armor = 90;
            Run("kill " + LivingPeds()[0].Handle, "wait 20");
            Assert.Equal(200, Game.Player.Character.Health);
            Assert.Equal(100, Game.Player.Character.Armor);
        }

        [Fact]
        public void VehicleDestroyedByThePlayerCountsAndPays()
        {
            Start();
            WantedOn();
            Run("wait 3000");
            // A vehicle exists after 3 s because the first unit arrives 1.5 s in.
            Run("wreck " + Units().First(u => u.Kind == "vehicle").Handle, "wait 20");
            Assert.Equal(1, Core.CurrentStats.VehiclesDestroyed);
            // 50 a kill x star 1 x 1.5 for a vehicle.
            Assert.Equal(75, Core.CurrentStats.MoneyEarned);
            Assert.Equal(15, Core.CurrentStats.Score);
        }

        [Fact]
        public void StartStarAndLockStarHoldTheLevel()
        {
            // A multiplier of 0.01 makes a single kill enough to climb, so the unchanged star
            // after the kill below shows the lock at work.
            WriteFile("EF_FWS_Config.ini", "KillsPerStarMult=0.01");
            Start();
            Options("START STAR");
            // One step right moves START STAR from 1 to 2, the level asserted once wanted mode
            // starts.
            Run("right");
            Select("LOCK STAR");
            Run("enter");
            Choose("BACK");
            WantedOn();
            Assert.Equal(2, Core.CurrentStar);
            Run("wait 3000");
            Assert.Contains("[locked]", Screen());
            Run("kill " + LivingPeds()[0].Handle, "wait 20");
            Assert.Equal(1, Core.CurrentStats.Kills);
            Assert.Equal(2, Core.CurrentStar);
            // A locked star never ends by escape either.
            Run("wait 16000");
            Assert.True(Core.Searching);
            // Moving 3000 m away and waiting past the default 30 s escape would end an unlocked
            // session, so Enabled staying true shows the lock also blocks escape.
            GoTo(3000, 0);
            Run("wait 31000");
            Assert.True(Core.Enabled);
        }

        [Fact]
        public void SpawnedVehiclesFaceThePlayer()
        {
            // Starting at star 5 spawns enough vehicles for the check of at least ten.
            WriteFile("EF_FWS_Settings.txt", "StartStar=5");
            Start();
            WantedOn();
            FillComposition();
            var cars = Units().Where(u => u.Kind == "vehicle").ToList();
            Assert.True(cars.Count >= 10);
            foreach (Unit car in cars)
            {
                // Heading is in degrees and becomes radians here. Example: a car at (0, -50) with
                // heading 0 gives 0 x 0 + 1 x 50 = 50, so it passes.
                double h = car.Heading * Math.PI / 180.0;
                // Facing (-sin h, cos h) against the direction to the player at the origin (the
                // list rounds positions to 0.1 m, so a car level with the player may show 0).
                Assert.True(-Math.Sin(h) * -car.X + Math.Cos(h) * -car.Y >= 0,
                    "vehicle " + car.Handle + " at " + car.X + ", " + car.Y + " heading " + car.Heading + " faces away");
            }
        }

        [Fact]
        public void GangWarCampMainAlliedKillsAndWrecksGiveNothing()
        {
            // Alliance 1 puts the player with the main faction, the police, against the Ballas, as
            // the HUD title shows.
            WriteFile("EF_FWS_Settings.txt", "GangWar=True", "FactionBName=BALLAS", "Alliance=1");
            Start();
            WantedOn();
            Run("wait 20");
            Assert.Contains("text (1261,131) YOU & Police LSPD VS Ballas", Screen());
            FillComposition();
            // A police vehicle whose crew still lives, in it or beside it.
            Unit allyCar = Units().First(u => u.Kind == "vehicle" && u.Model.StartsWith("police")
                && LivingPeds().Any(p => Math.Abs(p.X - u.X) < 3 && Math.Abs(p.Y - u.Y) < 3));
            // Wrecking an allied car still counts as a destroyed vehicle but pays nothing.
            Run("wreck " + allyCar.Handle, "wait 20");
            Assert.Equal(1, Core.CurrentStats.VehiclesDestroyed);
            Assert.Equal(0, Core.CurrentStats.MoneyEarned);
            // Police units wear s_ models, Ballas units g_ models.
            Run("kill " + LivingPeds().First(p => p.Model.StartsWith("s_")).Handle, "wait 20");
            Assert.Equal(0, Core.CurrentStats.Kills);
            Assert.Equal(0, Core.CurrentStats.MoneyEarned);
            // Only a kill on the enemy camp adds to Kills.
            Run("kill " + LivingPeds().First(p => p.Model.StartsWith("g_")).Handle, "wait 20");
            Assert.Equal(1, Core.CurrentStats.Kills);
        }

        [Fact]
        public void HudTitleNamesThePlayersCamp()
        {
            // Titles are indexed by the Alliance value 0 to 2, and only camps 1 and 2 put YOU on a
            // side.
            string[] titles = { "Police LSPD VS Ballas", "YOU & Police LSPD VS Ballas", "YOU & Ballas VS Police LSPD" };
            for (int camp = 0; camp < 3; camp++)
            {
                // Each pass rewrites the settings and calls Start again, so every camp is read
                // fresh.
                WriteFile("EF_FWS_Settings.txt", "GangWar=True", "FactionBName=BALLAS", "Alliance=" + camp);
                Start();
                WantedOn();
                Assert.Contains("text (1261,131) " + titles[camp], Screen());
            }
        }

        [Fact]
        public void SpeedChaseUnlocksChaseOnlyUnits()
        {
            WriteFile("EF_FWS_Settings.txt", "StartStar=2");
            Start();
            WantedOn();
            // Driving at speed 30 for 2.1 s starts the speed chase, and walk then slows the
            // player.
            Run("drive 30", "wait 2100", "walk");
            // The chase lasts 8 s after slowing down: enough to fill the star-2 composition.
            FillComposition();
            // Three motorbikes of the regular preset plus two chase-only interceptors.
            Assert.Equal(5, Units().Count(u => u.Kind == "vehicle" && u.Model == "policeb"));
        }

        [Fact]
        public void RoadblockAheadOfAFastPlayerFromStarThree()
        {
            // The huge search grace keeps search mode from starting during the long wait below.
            WriteFile("EF_FWS_Config.ini", "SearchGraceSec=100000");
            WriteFile("EF_FWS_Settings.txt", "StartStar=3");
            Start();
            WantedOn();
            Run("drive 30");
            // Polls every 100 ms, at most 400 times (40 s), until the roadblock subtitle appears.
            for (int i = 0; i < 400 && !Screen().Contains("Roadblock ahead!"); i++) Run("wait 100");
            Assert.Contains("subtitle: ~r~Roadblock ahead!", Screen());
            float playerY = Game.Player.Character.Position.Y;
            // Two vehicles across the north-south street, 150 m ahead, each with two peds.
            var block = Units().Where(u => u.Kind == "vehicle" && u.Heading == 90f).ToList();
            Assert.Equal(2, block.Count);
            // The window from 100 to 160 m brackets the 150 m placement ahead of the player.
            Assert.All(block, v => Assert.InRange(v.Y - playerY, 100f, 160f));
        }

        [Fact]
        public void EventsShowOnTheHud()
        {
            WriteFile("EF_FWS_Config.ini", "SearchGraceSec=100000");
            Start();
            WantedOn();
            // Waits in 100 ms steps, up to 100 s, for any event to start.
            for (int i = 0; i < 1000 && Core.CurrentEvent == EFCore.EFEvent.None; i++) Run("wait 100");
            string[] texts = { "", "ASSAULT", "Lull", "BOUNTY x2", "FRENZY" };
            // The array follows the EFEvent order with None at 0, so the cast indexes it directly.
            string text = "text (1261,202) " + texts[(int)Core.CurrentEvent];
            Assert.NotEqual(EFCore.EFEvent.None, Core.CurrentEvent);
            // The event text blinks: shown 480 ms of every 700.
            for (int i = 0; i < 35 && !Screen().Contains(text); i++) Run("wait 20");
            Assert.Contains(text, Screen());
        }
    }
}
