/*
 * Runs a three-menu LemonUI interface (main, settings, stats) on top of an EFCore game state, an
 * EFHud and an EFSettings store. The constructor builds every item and wires each event handler to
 * push the change into the core or HUD, store it in the settings and save. It then calls
 * ApplyLanguage and RefreshFactionLists once all items exist. Process is meant to run every frame:
 * it resyncs the enable checkbox, rebuilds the faction lists when the settings menu opens, and
 * rewrites the live text of whichever menu is shown before the pool draws. Faction choices travel
 * as display strings, which CreateFaction maps to FactionConfig values through Factions.ByName.
 */
using System;
using GTA;
using GTA.Native;
using GTA.Math;
using GTA.UI;
using LemonUI;
using LemonUI.Menus;

namespace EFS
{
    /// <summary>
    /// The language item casts its list position to this enum and back, so the declaration order
    /// must line up with the entries of Loc.LanguageNames. Reordering the values would change which
    /// language a given position selects.
    /// </summary>
    public enum Language { English, French, Spanish, German }

    /// <summary>
    /// Keeps a reference to every menu item, so ApplyLanguage can retitle them in place and Process
    /// can rewrite their text without rebuilding the menus.
    /// </summary>
    public sealed class EFUI
    {
        private readonly NativeMenu _main;
        private readonly NativeMenu _settings;
        private readonly NativeMenu _statsMenu;
        /// <summary>
        /// All three menus are added to this pool, and Process calls its Process method once per
        /// frame.
        /// </summary>
        private readonly ObjectPool _pool = new ObjectPool();
        private readonly EFCore _core;
        private readonly EFHud _hud;
        /// <summary>
        /// Never null after construction, because the constructor substitutes a fresh EFSettings.
        /// The handlers can therefore call Save without checking.
        /// </summary>
        private readonly EFSettings _prefs;

        // Main items
        private NativeListItem<string> _factionList;

        /// <summary>
        /// Enemy list for gang war. It is filled from the same display strings as the main faction
        /// list, so the two lists can be compared by string.
        /// </summary>
        private NativeListItem<string> _warFactionList;
        /// <summary>
        /// Settings-menu visibility as seen on the previous Process call, used to detect the frame
        /// on which that menu opens.
        /// </summary>
        private bool _settingsWasVisible;
        private NativeListItem<string> _langItem;
        private NativeCheckboxItem _enableItem;
        private NativeItem _starItem;
        private NativeItem _timerItem;
        private NativeItem _bestItem;
        private NativeItem _spawnItem;
        private NativeItem _cleanItem;
        private NativeItem _settingsOpenItem;
        private NativeItem _statsOpenItem;

        // Settings items
        private NativeCheckboxItem _warToggle;

        private NativeListItem<string> _campList;
        private NativeListItem<string> _startStarList;
        private NativeCheckboxItem _lockStarToggle;
        private NativeCheckboxItem _hudToggle;
        private NativeCheckboxItem _dbgToggle;
        private NativeCheckboxItem _unlockAllToggle;
        private NativeItem _backSettings;

        // Stats items
        private NativeItem _secCurrent;

        private NativeItem _secLast;
        private NativeItem _secProgress;
        private NativeItem _secRecords;
        private NativeItem _curLineFaction;
        private NativeItem _curLineTime;
        private NativeItem _curLineStar;
        private NativeItem _curLineKills;
        private NativeItem _curLineVeh;
        private NativeItem _curLineScore;
        private NativeItem _curLineMoney;
        private NativeItem _lastLineFaction;
        private NativeItem _lastLineTime;
        private NativeItem _lastLineStar;
        private NativeItem _lastLineKills;
        private NativeItem _lastLineVeh;
        private NativeItem _lastLineScore;
        private NativeItem _careerLine;
        private NativeItem _recPolice;
        private NativeItem _recLSSD;
        private NativeItem _recMerry;
        private NativeItem _recBallas;
        private NativeItem _recArmy;
        private NativeItem _recFamilies;
        private NativeItem _recCartel;
        private NativeItem _recCayo;
        private NativeItem _recHighsec;
        private NativeItem _recShadow;
        private NativeItem _recVagos;
        private NativeItem _recLost;
        private NativeItem _recArmenian;
        private NativeItem _recChinese;
        private NativeItem _recClowns;
        private NativeItem _backStats;

        /// <summary>
        /// Display strings that drive both faction lists, in this order. Each one must match a case
        /// in CreateFaction, otherwise it falls through to POLICE; "Police LSPD" reaches POLICE
        /// only through that default.
        /// </summary>
        private static readonly string[] AllFactionDisplay =
        {
            "Police LSPD", "Sheriff LSSD", "Merryweather", "Ballas", "Armee", "Families", "Cartel",
            "Cayo Perico", "Haute Securite", "Armee Privee", "Vagos", "The Lost MC",
            "Mafia Armenienne", "Triade Chinoise", "Les Cauchemars"
        };

        public EFUI(EFCore core, EFHud hud, EFSettings prefs)
        {
            _core = core;
            _hud = hud;
            // Only the settings argument gets a fallback; core and hud are used directly.
            _prefs = prefs ?? new EFSettings();
            _main = new NativeMenu("EFS", Loc.T("SUB_MAIN"));
            _settings = new NativeMenu("EFS", Loc.T("SUB_OPTIONS"));
            _statsMenu = new NativeMenu("EFS", Loc.T("SUB_STATS"));
            _pool.Add(_main);
            _pool.Add(_settings);
            _pool.Add(_statsMenu);

            // ---------------- MENU PRINCIPAL ----------------
            _langItem = new NativeListItem<string>(Loc.T("LANGUAGE"), Loc.LanguageNames);
            // Clamps the numeric language value into the bounds of the name list. For example,
            // with four names a value of 6 selects index 3, and a negative value selects 0.
            _langItem.SelectedIndex = Math.Max(0, Math.Min(Loc.LanguageNames.Length - 1, (int)Loc.Lang));
            _langItem.ItemChanged += (s, e) =>
            {
                // Loc.Lang is set before ApplyLanguage runs, so the retitling reads the newly
                // chosen language; the choice is then saved through Loc.Code.
                Loc.Lang = (Language)_langItem.SelectedIndex;
                _prefs.Lang = Loc.Code(Loc.Lang);
                _prefs.Save();
                ApplyLanguage();
            };

            _enableItem = new NativeCheckboxItem(Loc.T("WANTED_ACTIVE"), _core.Enabled);
            // Pushes the checkbox state into the core. Process copies it back the other way when
            // the core changes state by itself.
            _enableItem.CheckboxChanged += (s, e) => _core.SetEnabled(_enableItem.Checked);
            _main.Add(_enableItem);

            // Disabled placeholder lines whose titles Process rewrites on every frame that the
            // main menu is visible.
            _starItem = new NativeItem("-") { Enabled = false };
            _main.Add(_starItem);
            _timerItem = new NativeItem("-") { Enabled = false };
            _main.Add(_timerItem);
            _bestItem = new NativeItem("-") { Enabled = false };
            _main.Add(_bestItem);

            _spawnItem = new NativeItem(Loc.T("SPAWN_UNIT"));
            _spawnItem.Activated += (s, e) => _core.ForceSpawnUnit();
            _main.Add(_spawnItem);

            _cleanItem = new NativeItem(Loc.T("CLEANUP"));
            _cleanItem.Activated += (s, e) => _core.CleanupAll();
            _main.Add(_cleanItem);

            _settingsOpenItem = new NativeItem(Loc.T("SETTINGS"));
            // Switching between menus is done purely by visibility, hiding the current menu and
            // showing the target one.
            _settingsOpenItem.Activated += (s, e) => { _main.Visible = false; _settings.Visible = true; };
            _main.Add(_settingsOpenItem);

            _statsOpenItem = new NativeItem(Loc.T("STATS"));
            _statsOpenItem.Activated += (s, e) => { _main.Visible = false; _statsMenu.Visible = true; };
            _main.Add(_statsOpenItem);

            // Created at the top, so that ApplyLanguage can reach it, but added here so it sits
            // last in the main menu.
            _main.Add(_langItem);

            // ---------------- OPTIONS ----------------
            _factionList = new NativeListItem<string>(Loc.T("FACTION"), "Police LSPD");
            // The single placeholder entry is replaced by RefreshFactionLists at the end of the
            // constructor and again each time the settings menu opens.
            _settings.Add(_factionList);

            _warToggle = new NativeCheckboxItem(Loc.T("GANGWAR"), _core.GangWar);
            _settings.Add(_warToggle);

            _warFactionList = new NativeListItem<string>(Loc.T("ENEMY_FACTION"), "Ballas");
            _settings.Add(_warFactionList);

            _factionList.ItemChanged += (s, e) =>
            {
                // An empty selection or a locked faction makes the handler return before the core
                // or the saved preferences change.
                if (string.IsNullOrEmpty(_factionList.SelectedItem)) return;
                FactionConfig chosen = CreateFaction(_factionList.SelectedItem);
                if (!_core.IsFactionUnlocked(chosen.Name)) return;
                _core.SetFaction(chosen);
                _prefs.FactionName = chosen.Name;
                // Choosing the faction that gang war already uses as the enemy turns the war off,
                // clears the core's second faction and records that in preferences.
                if (_warToggle.Checked && _factionList.SelectedItem == _warFactionList.SelectedItem)
                {
                    _warToggle.Checked = false;
                    _core.SetFactionB(null);
                    _prefs.GangWar = false;
                    Screen.ShowSubtitle(Loc.T("SUB_GW_OFF_SAME"), 2500);
                }
                // A single save covers both the faction name and any gang-war change made just
                // above.
                _prefs.Save();
                Screen.ShowSubtitle(Loc.F("SUB_FACTION_FMT", _factionList.SelectedItem), 2500);
            };

            _warToggle.CheckboxChanged += (s, e) =>
            {
                // Turning war on with identical main and enemy selections unchecks the box again
                // and returns, so the core never receives a second faction equal to the first.
                if (_warToggle.Checked)
                {
                    if (_warFactionList.SelectedItem == _factionList.SelectedItem)
                    {
                        _warToggle.Checked = false;
                        Screen.ShowSubtitle(Loc.T("SUB_CHOOSE_DIFF"), 2500);
                        return;
                    }
                    FactionConfig b = CreateFaction(_warFactionList.SelectedItem);
                    _core.SetFactionB(b);
                    _prefs.GangWar = true;
                    _prefs.FactionBName = b.Name;
                    _prefs.Save();
                    Screen.ShowSubtitle(Loc.F("SUB_GW_ON_FMT", _factionList.SelectedItem, _warFactionList.SelectedItem), 2500);
                }
                else
                {
                    // Turning war off clears the second faction in the core with null.
                    _core.SetFactionB(null);
                    _prefs.GangWar = false;
                    _prefs.Save();
                    Screen.ShowSubtitle(Loc.T("SUB_GW_OFF"), 2500);
                }
            };

            _warFactionList.ItemChanged += (s, e) =>
            {
                // While war is off, the enemy choice is only stored. RefreshFactionLists later
                // reselects it from FactionBName, and the toggle handler uses it when war is
                // turned on.
                if (!_warToggle.Checked)
                {
                    // Conserve le choix pour quand la guerre sera activee
                    _prefs.FactionBName = CreateFaction(_warFactionList.SelectedItem).Name;
                    _prefs.Save();
                    return;
                }
                // With war on, picking the main faction as the enemy only shows a subtitle; the
                // core keeps its previous enemy.
                if (_warFactionList.SelectedItem == _factionList.SelectedItem)
                {
                    Screen.ShowSubtitle(Loc.T("SUB_ENEMY_SAME"), 2500);
                    return;
                }
                FactionConfig b = CreateFaction(_warFactionList.SelectedItem);
                _core.SetFactionB(b);
                _prefs.FactionBName = b.Name;
                _prefs.Save();
                Screen.ShowSubtitle(Loc.F("SUB_ENEMY_FMT", _warFactionList.SelectedItem), 2500);
            };

            _campList = new NativeListItem<string>(Loc.T("CAMP"),
                Loc.T("CAMP_NONE"), Loc.T("CAMP_MAIN"), Loc.T("CAMP_ENEMY"));
            // Three entries give indexes 0 to 2, so Alliance is clamped into that range: 5 becomes
            // 2 and -1 becomes 0.
            _campList.SelectedIndex = Math.Max(0, Math.Min(2, _core.Alliance));
            _campList.ItemChanged += (s, e) =>
            {
                _core.SetAlliance(_campList.SelectedIndex);
                _prefs.Alliance = _campList.SelectedIndex;
                _prefs.Save();
                Screen.ShowSubtitle(Loc.F("SUB_CAMP_FMT", _campList.SelectedItem), 2500);
            };
            _settings.Add(_campList);

            _startStarList = new NativeListItem<string>(Loc.T("START_STAR"), "1", "2", "3", "4", "5");
            // StartStar 1 to 5 maps to list index 0 to 4, for example StartStar 3 gives index 2.
            // Out-of-range values are clamped, so 0 shows "1" and 9 shows "5".
            _startStarList.SelectedIndex = Math.Max(0, Math.Min(4, _core.StartStar - 1));
            _startStarList.ItemChanged += (s, e) =>
            {
                // Converts the index back to a star count, so index 4 stores StartStar 5.
                _core.StartStar = _startStarList.SelectedIndex + 1;
                _prefs.StartStar = _core.StartStar;
                _prefs.Save();
            };
            _settings.Add(_startStarList);

            _lockStarToggle = new NativeCheckboxItem(Loc.T("LOCK_STAR"), _core.LockStar);
            _lockStarToggle.CheckboxChanged += (s, e) =>
            {
                _core.LockStar = _lockStarToggle.Checked;
                _prefs.LockStar = _lockStarToggle.Checked;
                _prefs.Save();
                Screen.ShowSubtitle(_lockStarToggle.Checked ? Loc.T("SUB_STAR_LOCKED") : Loc.T("SUB_STAR_UNLOCKED"), 2500);
            };
            _settings.Add(_lockStarToggle);

            _hudToggle = new NativeCheckboxItem(Loc.T("HUD_STARS"), _hud.Visible);
            _hudToggle.CheckboxChanged += (s, e) =>
            {
                _hud.Visible = _hudToggle.Checked;
                _prefs.HudVisible = _hudToggle.Checked;
                _prefs.Save();
            };
            _settings.Add(_hudToggle);

            _dbgToggle = new NativeCheckboxItem(Loc.T("DEBUG_SPAWN"), _core.ShowSpawnDebug);
            _dbgToggle.CheckboxChanged += (s, e) =>
            {
                _core.ShowSpawnDebug = _dbgToggle.Checked;
                _prefs.Debug = _dbgToggle.Checked;
                _prefs.Save();
            };
            _settings.Add(_dbgToggle);

            _unlockAllToggle = new NativeCheckboxItem(Loc.T("UNLOCK_ALL"), _core.UnlockAllFactions);
            _unlockAllToggle.CheckboxChanged += (s, e) =>
            {
                _core.UnlockAllFactions = _unlockAllToggle.Checked;
                _prefs.UnlockAll = _unlockAllToggle.Checked;
                _prefs.Save();
                // Unlocking changes which factions pass IsFactionUnlocked, so both lists are
                // rebuilt at once rather than waiting for the settings menu to reopen.
                RefreshFactionLists();
            };
            _settings.Add(_unlockAllToggle);

            _backSettings = new NativeItem(Loc.T("BACK"));
            _backSettings.Activated += (s, e) => { _settings.Visible = false; _main.Visible = true; };
            _settings.Add(_backSettings);

            // ------------- SOUS MENU STATISTIQUES -------------
            _secCurrent = new NativeItem(Loc.T("SEC_CURRENT")) { Enabled = false };
            // Section headers are disabled items; ApplyLanguage retitles them when the language
            // changes.
            _statsMenu.Add(_secCurrent);
            // Each AddStat call appends to the stats menu, so the order of these calls is the
            // on-screen order. The lines show "-" until Process fills them.
            _curLineFaction = AddStat("-");
            _curLineTime = AddStat("-");
            _curLineStar = AddStat("-");
            _curLineKills = AddStat("-");
            _curLineVeh = AddStat("-");
            _curLineScore = AddStat("-");
            _curLineMoney = AddStat("-");

            _secLast = new NativeItem(Loc.T("SEC_LAST")) { Enabled = false };
            _statsMenu.Add(_secLast);
            _lastLineFaction = AddStat("-");
            _lastLineTime = AddStat("-");
            _lastLineStar = AddStat("-");
            _lastLineKills = AddStat("-");
            _lastLineVeh = AddStat("-");
            _lastLineScore = AddStat("-");

            _secProgress = new NativeItem(Loc.T("SEC_PROGRESS")) { Enabled = false };
            _statsMenu.Add(_secProgress);
            _careerLine = AddStat("-");

            _secRecords = new NativeItem(Loc.T("SEC_RECORDS")) { Enabled = false };
            _statsMenu.Add(_secRecords);
            // Record labels are fixed strings that do not go through Loc. Process overwrites the
            // "00:00" text with the stored best time and star suffix.
            _recPolice = AddStat("POLICE : 00:00");
            _recLSSD = AddStat("LSSD : 00:00");
            _recMerry = AddStat("MERRYWEATHER : 00:00");
            _recBallas = AddStat("BALLAS : 00:00");
            _recArmy = AddStat("ARMEE : 00:00");
            _recFamilies = AddStat("FAMILIES : 00:00");
            _recCartel = AddStat("CARTEL : 00:00");
            _recCayo = AddStat("CAYO PERICO : 00:00");
            _recHighsec = AddStat("HAUTE SECURITE : 00:00");
            _recShadow = AddStat("ARMEE PRIVEE : 00:00");
            _recVagos = AddStat("VAGOS : 00:00");
            _recLost = AddStat("THE LOST MC : 00:00");
            _recArmenian = AddStat("MAFIA ARMENIENNE : 00:00");
            _recChinese = AddStat("TRIADE CHINOISE : 00:00");
            _recClowns = AddStat("LES CAUCHEMARS : 00:00");

            _backStats = new NativeItem(Loc.T("BACK"));
            _backStats.Activated += (s, e) => { _statsMenu.Visible = false; _main.Visible = true; };
            _statsMenu.Add(_backStats);

            // Both calls touch item fields, so they must run after every item above has been
            // created.
            ApplyLanguage();
            RefreshFactionLists();
        }

        /// <summary>
        /// Creates an enabled item, appends it to the stats menu and returns it, so the caller can
        /// keep it in a field for later rewriting.
        /// </summary>
        private NativeItem AddStat(string title)
        {
            NativeItem item = new NativeItem(title);
            _statsMenu.Add(item);
            return item;
        }
        /// <summary>
        /// Reassigns titles and descriptions from the Loc keys under the current Loc.Lang. Menu
        /// headers, the rebuilt camp entries and section titles are updated too; values shown by
        /// Process catch up on its next call.
        /// </summary>
        private void ApplyLanguage()
        {
            _main.Subtitle = Loc.T("SUB_MAIN");
            _settings.Subtitle = Loc.T("SUB_OPTIONS");
            _statsMenu.Subtitle = Loc.T("SUB_STATS");
            _langItem.Title = Loc.T("LANGUAGE");
            _langItem.Description = Loc.T("LANGUAGE_DESC");
            _enableItem.Title = Loc.T("WANTED_ACTIVE");
            _enableItem.Description = Loc.T("WANTED_ACTIVE_DESC");
            _spawnItem.Title = Loc.T("SPAWN_UNIT");
            _spawnItem.Description = Loc.T("SPAWN_UNIT_DESC");
            _cleanItem.Title = Loc.T("CLEANUP");
            _cleanItem.Description = Loc.T("CLEANUP_DESC");
            _settingsOpenItem.Title = Loc.T("SETTINGS");
            _settingsOpenItem.Description = Loc.T("SETTINGS_DESC");
            _statsOpenItem.Title = Loc.T("STATS");
            _statsOpenItem.Description = Loc.T("STATS_DESC");
            _factionList.Title = Loc.T("FACTION");
            _factionList.Description = Loc.T("FACTION_DESC");
            _warToggle.Title = Loc.T("GANGWAR");
            _warToggle.Description = Loc.T("GANGWAR_DESC");
            _warFactionList.Title = Loc.T("ENEMY_FACTION");
            _warFactionList.Description = Loc.T("ENEMY_FACTION_DESC");
            _campList.Title = Loc.T("CAMP");
            _campList.Description = Loc.T("CAMP_DESC");
            // The selected index is read before Items.Clear and restored afterwards, clamped to 0
            // to 2. This keeps the player's camp choice across a language change.
            int ci = _campList.SelectedIndex;
            _campList.Items.Clear();
            _campList.Items.Add(Loc.T("CAMP_NONE"));
            _campList.Items.Add(Loc.T("CAMP_MAIN"));
            _campList.Items.Add(Loc.T("CAMP_ENEMY"));
            _campList.SelectedIndex = Math.Max(0, Math.Min(2, ci));
            _startStarList.Title = Loc.T("START_STAR");
            _startStarList.Description = Loc.T("START_STAR_DESC");
            _lockStarToggle.Title = Loc.T("LOCK_STAR");
            _lockStarToggle.Description = Loc.T("LOCK_STAR_DESC");
            _hudToggle.Title = Loc.T("HUD_STARS");
            _hudToggle.Description = Loc.T("HUD_STARS_DESC");
            _dbgToggle.Title = Loc.T("DEBUG_SPAWN");
            _dbgToggle.Description = Loc.T("DEBUG_SPAWN_DESC");
            _unlockAllToggle.Title = Loc.T("UNLOCK_ALL");
            _unlockAllToggle.Description = Loc.T("UNLOCK_ALL_DESC");
            _backSettings.Title = Loc.T("BACK");
            _backSettings.Description = Loc.T("BACK_DESC");
            _secCurrent.Title = Loc.T("SEC_CURRENT");
            _secLast.Title = Loc.T("SEC_LAST");
            _secProgress.Title = Loc.T("SEC_PROGRESS");
            _secRecords.Title = Loc.T("SEC_RECORDS");
            _backStats.Title = Loc.T("BACK");
            _backStats.Description = Loc.T("BACK_DESC");
        }

        /// <summary>
        /// Rebuilds both faction lists from AllFactionDisplay, keeping only entries whose config
        /// name passes IsFactionUnlocked. Each list then selects the current faction by its
        /// position among the kept entries.
        /// </summary>
        private void RefreshFactionLists()
        {
            // With no faction set in the core, the POLICE entry is the one looked for.
            string currentName = _core.Faction != null ? _core.Faction.Name : "POLICE";
            _factionList.Items.Clear();
            int idx = 0;
            int pos = 0;
            foreach (string disp in AllFactionDisplay)
            {
                string cfgName = CreateFaction(disp).Name;
                if (!_core.IsFactionUnlocked(cfgName)) continue;
                _factionList.Items.Add(disp);
                // pos counts only the kept entries. For example, if LSSD is locked and the current
                // faction is MERRYWEATHER, Merryweather is third in the array but gets index 1.
                // Matching ignores case, and if nothing matches the index stays 0.
                if (cfgName.Equals(currentName, StringComparison.OrdinalIgnoreCase)) idx = pos;
                pos++;
            }
            // A single fallback entry keeps the list non-empty, so the index set on the next line
            // is valid even when nothing is unlocked.
            if (_factionList.Items.Count == 0) _factionList.Items.Add("Police LSPD");
            _factionList.SelectedIndex = Math.Min(idx, _factionList.Items.Count - 1);

            // The core's active enemy takes priority; otherwise the saved FactionBName is used, so
            // an enemy chosen while war was off is reselected.
            string currentB = _core.FactionB != null ? _core.FactionB.Name : _prefs.FactionBName;
            _warFactionList.Items.Clear();
            int idxB = 0;
            pos = 0;
            foreach (string disp in AllFactionDisplay)
            {
                string cfgName = CreateFaction(disp).Name;
                if (!_core.IsFactionUnlocked(cfgName)) continue;
                _warFactionList.Items.Add(disp);
                if (cfgName.Equals(currentB, StringComparison.OrdinalIgnoreCase)) idxB = pos;
                pos++;
            }
            if (_warFactionList.Items.Count == 0) _warFactionList.Items.Add("Ballas");
            _warFactionList.SelectedIndex = Math.Min(idxB, _warFactionList.Items.Count - 1);
        }

        /// <summary>
        /// Maps a display string to a Factions.ByName key. Any string without a case, including
        /// "Police LSPD" and null (which a string switch sends to default), yields the POLICE
        /// config.
        /// </summary>
        private static FactionConfig CreateFaction(string name)
        {
            switch (name)
            {
                case "Sheriff LSSD": return Factions.ByName("LSSD");
                case "Merryweather": return Factions.ByName("MERRYWEATHER");
                case "Ballas": return Factions.ByName("BALLAS");
                case "Armee": return Factions.ByName("ARMY");
                case "Families": return Factions.ByName("FAMILIES");
                case "Cartel": return Factions.ByName("CARTEL");
                case "Cayo Perico": return Factions.ByName("CAYOPERICO");
                case "Haute Securite": return Factions.ByName("HIGHSEC");
                case "Armee Privee": return Factions.ByName("SHADOWCO");
                case "Vagos": return Factions.ByName("VAGOS");
                case "The Lost MC": return Factions.ByName("LOSTMC");
                case "Mafia Armenienne": return Factions.ByName("ARMENIAN");
                case "Triade Chinoise": return Factions.ByName("CHINESE");
                case "Les Cauchemars": return Factions.ByName("CLOWNS");
                default: return Factions.ByName("POLICE");
            }
        }

        public bool Visible
        {
            // True when any of the three menus is shown, which lets a caller treat them as one
            // interface.
            get { return _main.Visible || _settings.Visible || _statsMenu.Visible; }
        }

        /// <summary>
        /// Per-frame update. It syncs state first, then rewrites text, and calls _pool.Process last
        /// so the menus are drawn with this frame's values.
        /// </summary>
        public void Process()
        {
            // The checkbox is written only when it differs from the core, which catches changes
            // made to the core outside the menu.
            if (_enableItem.Checked != _core.Enabled)
            {
                _enableItem.Checked = _core.Enabled;
            }
            // Refreshes only on the frame the settings menu goes from hidden to shown, not on
            // every frame it stays open.
            if (_settings.Visible && !_settingsWasVisible) RefreshFactionLists();
            _settingsWasVisible = _settings.Visible;

            if (_main.Visible)
            {
                // Example: CurrentStar 2 with KillsToNextStar returning 4 gives the bar "[#][#][
                // ][ ][ ]" followed by "   (+4 " plus the WORD_KILLS text and ")". The bracket
                // part is left off when the core is disabled or the count is 0 or less.
                _starItem.Title = Loc.T("STARS") + " : " + StarBar(_core.CurrentStar)
                    + ((_core.Enabled && _core.KillsToNextStar() > 0) ? "   (+" + _core.KillsToNextStar() + " " + Loc.T("WORD_KILLS") + ")" : "");
                _timerItem.Title = Loc.T("TIME") + " : " + _core.TimerText;
                // The star suffix is empty when the faction's best star count is 0 or below.
                _bestItem.Title = Loc.T("RECORD") + " : " + _core.BestText + RecordStarSuffix(_core.GetBestStarForCurrentFaction());
            }

            // The stats lines are rewritten only while that menu is shown, so the GetBest lookups
            // do not run on other frames.
            if (_statsMenu.Visible)
            {
                EFCore.EFStats cur = _core.CurrentStats;
                // An empty or null faction name shows "-".
                _curLineFaction.Title = Loc.T("L_FACTION") + " : " + (string.IsNullOrEmpty(cur.FactionName) ? "-" : cur.FactionName);
                _curLineTime.Title = Loc.T("L_TIME") + " : " + EFCore.FormatTS(cur.SurviveTime);
                _curLineStar.Title = Loc.T("L_MAXSTAR") + " : " + StarBar(cur.MaxStar);
                _curLineKills.Title = Loc.T("L_KILLS") + " : " + cur.Kills;
                _curLineVeh.Title = Loc.T("L_VEH") + " : " + cur.VehiclesDestroyed;
                _curLineScore.Title = Loc.T("L_SCORE") + " : " + cur.Score;
                _curLineMoney.Title = Loc.T("L_MONEY") + " : $" + cur.MoneyEarned;

                EFCore.EFStats last = _core.LastStats;
                _lastLineFaction.Title = Loc.T("L_FACTION") + " : " + (string.IsNullOrEmpty(last.FactionName) ? "-" : last.FactionName);
                _lastLineTime.Title = Loc.T("L_TIME") + " : " + EFCore.FormatTS(last.SurviveTime);
                _lastLineStar.Title = Loc.T("L_MAXSTAR") + " : " + StarBar(last.MaxStar);
                _lastLineKills.Title = Loc.T("L_KILLS") + " : " + last.Kills;
                _lastLineVeh.Title = Loc.T("L_VEH") + " : " + last.VehiclesDestroyed;
                _lastLineScore.Title = Loc.T("L_SCORE") + " : " + last.Score;

                _careerLine.Title = Loc.T("L_CAREER") + " : " + _core.CareerKills;

                // Each key here is the same name CreateFaction passes to Factions.ByName, so the
                // records line up with the selectable factions.
                _recPolice.Title = "POLICE : " + EFCore.FormatTS(_core.GetBestForFaction("POLICE")) + RecordStarSuffix(_core.GetBestStarForFaction("POLICE"));
                _recLSSD.Title = "LSSD : " + EFCore.FormatTS(_core.GetBestForFaction("LSSD")) + RecordStarSuffix(_core.GetBestStarForFaction("LSSD"));
                _recMerry.Title = "MERRYWEATHER : " + EFCore.FormatTS(_core.GetBestForFaction("MERRYWEATHER")) + RecordStarSuffix(_core.GetBestStarForFaction("MERRYWEATHER"));
                _recBallas.Title = "BALLAS : " + EFCore.FormatTS(_core.GetBestForFaction("BALLAS")) + RecordStarSuffix(_core.GetBestStarForFaction("BALLAS"));
                _recArmy.Title = "ARMEE : " + EFCore.FormatTS(_core.GetBestForFaction("ARMY")) + RecordStarSuffix(_core.GetBestStarForFaction("ARMY"));
                _recFamilies.Title = "FAMILIES : " + EFCore.FormatTS(_core.GetBestForFaction("FAMILIES")) + RecordStarSuffix(_core.GetBestStarForFaction("FAMILIES"));
                _recCartel.Title = "CARTEL : " + EFCore.FormatTS(_core.GetBestForFaction("CARTEL")) + RecordStarSuffix(_core.GetBestStarForFaction("CARTEL"));
                _recCayo.Title = "CAYO PERICO : " + EFCore.FormatTS(_core.GetBestForFaction("CAYOPERICO")) + RecordStarSuffix(_core.GetBestStarForFaction("CAYOPERICO"));
                _recHighsec.Title = "HAUTE SECURITE : " + EFCore.FormatTS(_core.GetBestForFaction("HIGHSEC")) + RecordStarSuffix(_core.GetBestStarForFaction("HIGHSEC"));
                _recShadow.Title = "ARMEE PRIVEE : " + EFCore.FormatTS(_core.GetBestForFaction("SHADOWCO")) + RecordStarSuffix(_core.GetBestStarForFaction("SHADOWCO"));
                _recVagos.Title = "VAGOS : " + EFCore.FormatTS(_core.GetBestForFaction("VAGOS")) + RecordStarSuffix(_core.GetBestStarForFaction("VAGOS"));
                _recLost.Title = "THE LOST MC : " + EFCore.FormatTS(_core.GetBestForFaction("LOSTMC")) + RecordStarSuffix(_core.GetBestStarForFaction("LOSTMC"));
                _recArmenian.Title = "MAFIA ARMENIENNE : " + EFCore.FormatTS(_core.GetBestForFaction("ARMENIAN")) + RecordStarSuffix(_core.GetBestStarForFaction("ARMENIAN"));
                _recChinese.Title = "TRIADE CHINOISE : " + EFCore.FormatTS(_core.GetBestForFaction("CHINESE")) + RecordStarSuffix(_core.GetBestStarForFaction("CHINESE"));
                _recClowns.Title = "LES CAUCHEMARS : " + EFCore.FormatTS(_core.GetBestForFaction("CLOWNS")) + RecordStarSuffix(_core.GetBestStarForFaction("CLOWNS"));
            }

            _pool.Process();
        }

        /// <summary>
        /// Always draws five slots and fills the first min(stars, 5). For example, 3 gives
        /// "[#][#][#][ ][ ]", 7 gives five filled slots, and 0 or a negative value gives five empty
        /// ones.
        /// </summary>
        private static string StarBar(int stars)
        {
            string s = "";
            for (int i = 1; i <= 5; i++) s += (i <= stars) ? "[#]" : "[ ]";
            return s;
        }

        /// <summary>
        /// Returns an empty string for 0 or fewer stars, so factions with no recorded star add
        /// nothing after their time.
        /// </summary>
        private static string RecordStarSuffix(int stars)
        {
            if (stars <= 0) return "";
            return Loc.F("MAXSTARS_FMT", stars);
        }

        /// <summary>
        /// If any menu is shown, all three are hidden. Otherwise only the main menu opens, so
        /// reopening always starts at the main menu rather than at a submenu.
        /// </summary>
        public void Toggle()
        {
            if (Visible)
            {
                _main.Visible = false;
                _settings.Visible = false;
                _statsMenu.Visible = false;
            }
            else
            {
                _main.Visible = true;
            }
        }
    }
}
