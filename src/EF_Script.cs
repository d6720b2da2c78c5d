/*
 * Serves as the script's entry point. The constructor loads config and saved settings, sets the
 * language, copies config values into a new EFCore and EFHud, restores the saved faction choices
 * and session options, builds the menu, and subscribes to key and tick events. Each tick processes
 * the menu, advances the core, then draws the HUD, and closes the menu when the game is paused or
 * the player is dead.
 */
using System;
using System.Windows.Forms;

namespace EFS
{
    public class EF_Script : GTA.Script
    {
        private readonly EFConfig _config;
        private readonly EFSettings _settings;
        private readonly EFCore _core;
        private readonly EFHud _hud;
        private readonly EFUI _ui;
        private int _lastMenuKey;

        public EF_Script()
        {
            // An interval of 0 makes Tick run every frame, which the HUD needs because its drawing
            // lasts only one frame.
            Interval = 0;
            _config = EFConfig.Load();
            _settings = EFSettings.Load();
            Loc.Lang = Loc.Parse(_settings.Lang);

            _core = new EFCore();
            _hud = new EFHud();

            _core.KillReward = _config.KillReward;
            _core.KillMilestone = _config.KillMilestoneKills;
            _core.MoneyPerKill = _config.MoneyPerKill;
            _core.MoneyEnabled = _config.MoneyEnabled;
            _core.ScoreEnabled = _config.ScoreEnabled;
            _core.EventsEnabled = _config.EventsEnabled;
            _core.RoadblocksEnabled = _config.RoadblocksEnabled;
            // Factions are unlocked if either the config file or the saved settings asks for it.
            _core.UnlockAllFactions = _config.UnlockAllFactions || _settings.UnlockAll;
            _core.MinSpawnDistance = _config.MinSpawnDistance;
            _core.MaxSpawnDistance = _config.MaxSpawnDistance;
            _core.SpawnSpeedMph = _config.SpawnSpeedMph;
            _core.DeathDespawnDelayMs = _config.DeathDespawnDelaySec * 1000;
            // km/h becomes m/s by dividing by 3.6, so 90 km/h is 25 m/s. The seconds fields above
            // are turned into milliseconds the same way, by multiplying by 1000.
            _core.SpeedChaseTriggerMS = _config.SpeedChaseTriggerKmh / 3.6f;
            _core.SpeedChaseReleaseMS = _config.SpeedChaseReleaseKmh / 3.6f;
            _core.PedPurgeDistance = _config.PedPurgeDistance;
            _core.VehPurgeDistance = _config.VehPurgeDistance;
            _core.DetectSightRange = _config.DetectSightRange;
            _core.DetectCloseRange = _config.DetectCloseRange;
            _core.DetectConeDegrees = _config.DetectConeDegrees;
            _core.NoiseRadius = _config.NoiseRadius;
            _core.SearchGraceMs = _config.SearchGraceSec * 1000;
            _core.EscapeMs = _config.EscapeSeconds * 1000;
            _core.KillsToAdvanceScale = _config.KillsPerStarMult;
            _core.SearchRadius = _config.SearchRadius;

            _hud.RightEdge = _config.HudRightEdge;
            _hud.StarsY = _config.HudStarsY;

            FactionConfig f = Factions.ByName(_settings.FactionName);
            // The saved faction is applied only if it exists and is unlocked; otherwise the core
            // keeps its current faction.
            if (f != null && _core.IsFactionUnlocked(f.Name)) _core.SetFaction(f);
            if (_settings.GangWar)
            {
                FactionConfig fb = Factions.ByName(_settings.FactionBName);
                // This reads _core.Faction after the line above, so the second faction must differ
                // from whichever primary ended up applied, and must also be unlocked.
                if (fb != null && fb.Name != _core.Faction.Name && _core.IsFactionUnlocked(fb.Name))
                    _core.SetFactionB(fb);
            }
            _core.SetAlliance(_settings.Alliance);
            // Clamped to 1–5, so a stored 0 becomes 1 and a stored 9 becomes 5.
            _core.StartStar = Math.Max(1, Math.Min(5, _settings.StartStar));
            _core.LockStar = _settings.LockStar;
            _core.ShowSpawnDebug = _settings.Debug;
            _hud.Visible = _settings.HudVisible;

            // The menu is built after the core and HUD are fully configured, and it receives both.
            _ui = new EFUI(_core, _hud, _settings);

            KeyDown += OnKeyDown;
            Tick += OnTick;

            GTA.UI.Screen.ShowSubtitle(Loc.F("SUB_LOADED_FMT", _config.MenuKey), 2500);
        }

        private void OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != _config.MenuKey) return;
            int now = GTA.Game.GameTime;
            // Key presses within 250 ms of game time of the last accepted one are ignored, so one
            // press doesn't toggle twice.
            if (now - _lastMenuKey < 250) return;
            _lastMenuKey = now;
            _ui.Toggle();
        }

        private void OnTick(object sender, EventArgs e)
        {
            if (GTA.Game.IsPaused)
            {
                // The menu is closed when the game pauses, and nothing else runs that tick.
                if (_ui.Visible) _ui.Toggle();
                return;
            }
            // Menu input is handled before the core updates, and the HUD draws last so it reflects
            // this tick's state.
            _ui.Process();
            _core.Tick();
            _hud.Draw(_core);
            // An open menu is closed when the player character is dead.
            if (GTA.Game.Player.Character.IsDead && _ui.Visible) _ui.Toggle();
        }
    }
}
