/*
 * Runs a wanted-level survival mode in which hostile faction units are spawned around the player
 * and grow stronger as the player's kills raise a 1 to 5 star level. Tick drives the whole mode:
 * it updates speed-chase, detection/search and event state, tops up unit composition through
 * spawns and roadblocks, then walks the tracked peds and vehicles to count kills, deploy crews and
 * despawn or purge units. Every unit is tracked by entity handle in many parallel dictionaries,
 * which ForgetPed, ForgetVehicle and CleanupAll must keep in step. An optional second faction
 * turns on a gang war whose alliance setting decides which side is hostile to the player. Best
 * times, career kills and five-star ladder progress are saved to a key=value text file and feed a
 * chain of faction unlocks.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GTA;
using GTA.UI;
using GTA.Math;
using GTA.Native;

namespace EFS
{
    /// <summary>
    /// Holds the state of one survival session plus the saved records. All timing uses
    /// Game.GameTime milliseconds, compared by subtraction against stored stamps, where a stamp of
    /// 0 usually means "not started". Changing the faction, the second faction or the alliance
    /// disables the session, deletes every unit and enables it again, so no live entity keeps a
    /// faction index that points at the wrong config.
    /// </summary>
    public sealed class EFCore
    {
        /// <summary>
        /// When set, RegisterPlayerKill stops before the star-advance step, and UpdateSearchState
        /// skips the escape countdown, so the session cannot end by leaving the search zone.
        /// </summary>
        public bool LockStar;
        /// <summary>
        /// Turns on extra subtitles for speed-chase switches, each spawn and roadblock failures.
        /// </summary>
        public bool ShowSpawnDebug;

        /// <summary>
        /// Changed only through SetEnabled, which does all of the start and stop bookkeeping;
        /// setting it any other way would skip the timer, the stats save and the model preload.
        /// </summary>
        public bool Enabled { get; private set; }
        /// <summary>
        /// Kept in 1..5. GetStarLevel reads the faction's Stars at index CurrentStar - 1, and every
        /// CountByStar lookup uses the same zero-based index.
        /// </summary>
        public int CurrentStar { get; private set; } = 1;
        /// <summary>
        /// Read only when a session is enabled, then clamped to 1..5, so 0 starts at one star and 7
        /// at five.
        /// </summary>
        public int StartStar = 1;

        /// <summary>
        /// Reset to 0 on enable and after each star-up. It counts only hostile kills made while the
        /// star is below five and not locked.
        /// </summary>
        public int KillsThisStar { get; private set; }
        /// <summary>
        /// Lifetime count of hostile player kills, loaded from the stats file under CAREER_KILLS
        /// and written back by SaveStats.
        /// </summary>
        private int _careerKills;
        /// <summary>
        /// Set by every counted kill. Tick saves at most once every 30 s while this is set, and a
        /// successful SaveStats clears it.
        /// </summary>
        private bool _careerDirty;
        private int _lastCareerSave;
        /// <summary>
        /// Replaced with a fresh object each time a session is enabled, so readers that keep a
        /// reference hold the old session's numbers.
        /// </summary>
        public EFStats CurrentStats = new EFStats();
        /// <summary>
        /// Filled field by field from CurrentStats by CopyStats when a session stops, so it
        /// survives the next enable.
        /// </summary>
        public EFStats LastStats = new EFStats();
        /// <summary>
        /// Built when a session stops; SummaryUntil is the game time 8 s later until which it is
        /// meant to be shown.
        /// </summary>
        public SessionSummary LastSummary;
        public int SummaryUntil;
        public FactionConfig Faction { get { return _faction; } }
        public int CareerKills { get { return _careerKills; } }
        /// <summary>
        /// Live session time, formatted by FormatTS as mm:ss, or as hh:mm:ss from one hour on.
        /// </summary>
        public string TimerText { get { return FormatTS(GetCurrentElapsed()); } }
        /// <summary>
        /// Best time under SessionKey(), so each gang-war pairing and alliance choice keeps its own
        /// record, separate from the single-faction one.
        /// </summary>
        public string BestText { get { return FormatTS(GetBestForCurrentFaction()); } }
        public bool Searching { get { return _searching; } }
        public EFEvent CurrentEvent { get { return _event; } }
        /// <summary>
        /// Ring in which vehicle units spawn around the player while no search is running. While
        /// searching, SpawnUnitCore uses SearchRadius to SearchRadius + 140 around the search
        /// center instead.
        /// </summary>
        public float MinSpawnDistance = 160f;
        public float MaxSpawnDistance = 280f;
        /// <summary>
        /// A new road spawn point must be at least this far from every spawn of the last 30 s and
        /// from every point already in the caller's taken list.
        /// </summary>
        public float BatchMinSeparation = 14f;
        /// <summary>
        /// How often each driver's chase or drive-to task is reissued. Reissuing lets the
        /// destination follow a moving player or a new patrol point.
        /// </summary>
        public int RetaskIntervalMs = 1500;
        /// <summary>
        /// If a driver has not closed at least ProgressEpsilon metres of distance to the player for
        /// this long, and is within ForcedDisembarkMaxDistance, its crew is sent out on foot.
        /// </summary>
        public int NoProgressDisembarkMs = 4000;
        public float ProgressEpsilon = 3f;
        public float ForcedDisembarkMaxDistance = 260f;
        /// <summary>
        /// When the nearest vehicle node is more than this far from the player, any vehicle within
        /// OffroadDisembarkVehicleDist deploys its crew, because road driving cannot reach the
        /// player.
        /// </summary>
        public float OffroadPlayerThreshold = 28f;
        public float OffroadDisembarkVehicleDist = 300f;
        /// <summary>
        /// Converted to m/s by Util.MphToMS and given to each new vehicle so it enters the scene
        /// already moving.
        /// </summary>
        public float SpawnSpeedMph = 35f;
        /// <summary>
        /// A dead ped or vehicle stays in the world this long before it is queued for deletion. The
        /// same delay applies to a living vehicle that has had no living crew.
        /// </summary>
        public int DeathDespawnDelayMs = 30000;
        /// <summary>
        /// Tracked peds farther than this from the player, and vehicles farther than
        /// VehPurgeDistance, are forgotten and deleted at once, whatever their state.
        /// </summary>
        public float PedPurgeDistance = 650f;
        public float VehPurgeDistance = 950f;
        /// <summary>
        /// Points granted per hostile kill: health first, and the rest as armour up to ArmorCap.
        /// </summary>
        public int KillReward = 20;
        public int ArmorCap = 100;
        public bool MoneyEnabled = true;
        public bool ScoreEnabled = true;
        /// <summary>
        /// Base money and score per kill. Both are multiplied by CurrentStar and the victim's
        /// toughness factor, and doubled during a Bounty event.
        /// </summary>
        public int MoneyPerKill = 50;
        public int ScorePerKill = 10;
        /// <summary>
        /// Every KillMilestone-th session kill gives a full refill of health, armour and ammo; 0 or
        /// less turns this off.
        /// </summary>
        public int KillMilestone = 25;

        //  Session times (best per faction)
        private readonly Dictionary<string, int> _bestMsByFaction = new Dictionary<string, int>();
        /// <summary>
        /// Both best-record maps are keyed by SessionKey() strings, not plain faction names, and,
        /// unlike the ladder maps below, use the default case-sensitive comparer.
        /// </summary>
        private readonly Dictionary<string, int> _bestStarByFaction = new Dictionary<string, int>();
        /// <summary>
        /// The stats file sits in the scripts folder; if the base directory already ends with
        /// "scripts", it is used as is. The config and settings files sit beside it.
        /// </summary>
        internal static string ScriptsFolder
        {
            get
            {
                return AppDomain.CurrentDomain.BaseDirectory.EndsWith("scripts", StringComparison.OrdinalIgnoreCase)
                    ? AppDomain.CurrentDomain.BaseDirectory
                    : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "scripts");
            }
        }
        /// <summary>
        /// Fixed when the instance is built, so changing the base directory later has no effect on
        /// where stats are read and written.
        /// </summary>
        private readonly string _statsPath = Path.Combine(ScriptsFolder, "EF_FWS_Stats.txt");

        //  -  SEARCH / DETECTION SETTINGS  -
        public float DetectSightRange = 110f;
        /// <summary>
        /// Within this flat distance a unit notices the player in any direction; beyond it the
        /// player must also be inside the view cone.
        /// </summary>
        public float DetectCloseRange = 5f;
        /// <summary>
        /// Full cone width. The check uses half of it, so 120 degrees gives a minimum cosine of
        /// cos(60) = 0.5.
        /// </summary>
        public float DetectConeDegrees = 120f;
        /// <summary>
        /// While searching, if the player shoots with any hostile ped this close, the search ends
        /// and the player's position becomes the last known one.
        /// </summary>
        public float NoiseRadius = 75f;
        /// <summary>
        /// How long the player must stay unseen before the search phase starts around the last
        /// known position.
        /// </summary>
        public int SearchGraceMs = 15000;
        /// <summary>
        /// Continuous time outside the search zone needed to escape. Coming back inside resets the
        /// count.
        /// </summary>
        public int EscapeMs = 30000;
        /// <summary>
        /// Multiplies each star's KillsToAdvance. For example, 8 kills at scale 2 needs 16 kills.
        /// </summary>
        public float KillsToAdvanceScale = 2f;
        /// <summary>
        /// Radius of the search zone. It is also the inner spawn distance while searching, so units
        /// arrive from outside the zone.
        /// </summary>
        public float SearchRadius = 500f;
        /// <summary>
        /// Updated only when the player is seen or makes noise near a hostile ped. It becomes the
        /// search center when a search starts.
        /// </summary>
        private Vector3 _lastKnownPos = Vector3.Zero;
        /// <summary>
        /// Whole seconds left before escape, or -1 when no countdown is running.
        /// </summary>
        public int EscapeSecondsLeft = -1;
        /// <summary>
        /// Fixed for the whole of one search; patrol points and search spawns are placed around it.
        /// </summary>
        private Vector3 _searchCenter = Vector3.Zero;
        /// <summary>
        /// Current patrol point, keyed by ped handle for foot squads and by vehicle handle for
        /// driving patrols, and valid until the matching _patrolUntil time. Both maps are cleared
        /// whenever a new search starts.
        /// </summary>
        private readonly Dictionary<int, Vector3> _patrolTarget = new Dictionary<int, Vector3>();
        private readonly Dictionary<int, int> _patrolUntil = new Dictionary<int, int>();

        public bool EventsEnabled = true;
        public bool RoadblocksEnabled = true;
        public int RoadblockMinStar = 3;
        public int RoadblockIntervalMs = 32000;

        /// <summary>
        /// One shared generator for all random choices; it is only used from the game thread that
        /// calls Tick.
        /// </summary>
        private readonly Random _rng = new Random();
        /// <summary>
        /// Every ped this class spawned and still tracks. Tick walks both lists backwards, so
        /// RemoveAt does not skip the next entry.
        /// </summary>
        private readonly List<Ped> _peds = new List<Ped>();
        private readonly List<Vehicle> _vehs = new List<Vehicle>();

        //  -  FIVE-STARS LADDER (persistent, per faction)  -
        private readonly Dictionary<string, int> _facKills =
            new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Game time when a ped was first seen dead. Its presence marks the death as already
        /// handled, so the kill is counted and the crew count is decremented once.
        /// </summary>
        private readonly Dictionary<int, int> _pedDeathTime = new Dictionary<int, int>();
        /// <summary>
        /// Game time when a vehicle was first seen destroyed; it works the same way as the ped map
        /// for counting and despawn timing.
        /// </summary>
        private readonly Dictionary<int, int> _vehDeathTime = new Dictionary<int, int>();
        /// <summary>
        /// Game time since a living vehicle has had no living crew.
        /// </summary>
        private readonly Dictionary<int, int> _vehEmptySince = new Dictionary<int, int>();

        /// <summary>
        /// Highest star reached per faction name, used only by the unlock ladder. The comparer
        /// ignores case, matching UnlockChain.
        /// </summary>
        private readonly Dictionary<string, int> _facBestStar =
            new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Total milliseconds spent at five stars per faction, added by UpdateFiveStarProgress.
        /// </summary>
        private readonly Dictionary<string, int> _facTime5 =
            new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);

        //  -  FACTION UNLOCKS  -
        private readonly HashSet<string> _unlocked =
            new HashSet<string>(StringComparer.OrdinalIgnoreCase);

        //  -  UNIT TRACKING  -
        private readonly Dictionary<int, HashSet<int>> _vehToPeds = new Dictionary<int, HashSet<int>>();
        /// <summary>
        /// Reverse of _vehToPeds: the vehicle a crew ped was spawned for. It is kept after the ped
        /// leaves the vehicle, so faction lookups still work for deployed crews.
        /// </summary>
        private readonly Dictionary<int, int> _pedToVeh = new Dictionary<int, int>();
        /// <summary>
        /// Living crew per vehicle. It goes up in AddCrewMember and SpawnRoadblockPed and down on a
        /// first-seen death or a forgotten living ped, never below 0. Despawning, blips and
        /// live-unit counts all depend on it.
        /// </summary>
        private readonly Dictionary<int, int> _vehAliveCrewCount = new Dictionary<int, int>();
        /// <summary>
        /// Index into Fac(faction).Units of the preset a vehicle or ped was built from. The index
        /// is only meaningful together with the unit's faction index.
        /// </summary>
        private readonly Dictionary<int, int> _vehToPresetIdx = new Dictionary<int, int>();
        private readonly Dictionary<int, int> _pedToPresetIdx = new Dictionary<int, int>();
        /// <summary>
        /// Last order time per ped. Drivers use it for chase reissues, and foot-squad peds reuse it
        /// as their 5 s order stamp.
        /// </summary>
        private readonly Dictionary<int, int> _driverLastRetask = new Dictionary<int, int>();
        /// <summary>
        /// Last distance to the player at which a driver counted as making progress, and the time
        /// of that progress.
        /// </summary>
        private readonly Dictionary<int, float> _driverLastDist = new Dictionary<int, float>();
        private readonly Dictionary<int, int> _driverLastProgress = new Dictionary<int, int>();
        /// <summary>
        /// Fixed random offset of 18 to 34 m per driver, added to the goal so that several vehicles
        /// do not all aim at the same point.
        /// </summary>
        private readonly Dictionary<int, Vector3> _driverApproachOffset = new Dictionary<int, Vector3>();
        /// <summary>
        /// Per-vehicle disembark distance, set at spawn to the faction's value times a random 1.2
        /// to 2.0.
        /// </summary>
        private readonly Dictionary<int, float> _vehDisembarkDist = new Dictionary<int, float>();
        /// <summary>
        /// Once a vehicle is in this set, DeployCrew does nothing more for it. Roadblock vehicles
        /// are added at spawn, so their crews are never re-tasked through it.
        /// </summary>
        private readonly HashSet<int> _vehCrewDeployed = new HashSet<int>();
        private readonly Dictionary<int, int> _allyRetask = new Dictionary<int, int>();
        /// <summary>
        /// Parallel lists sharing indexes: position and time of each recent spawn.
        /// PruneRecentSpawns removes entries older than 30 s from both.
        /// </summary>
        private readonly List<Vector3> _recentSpawnPos = new List<Vector3>();
        private readonly List<int> _recentSpawnTime = new List<int>();
        /// <summary>
        /// Spawn time per vehicle; for its first 3 s, driving checks do not deploy the crew.
        /// </summary>
        private readonly Dictionary<int, int> _vehSpawnTime = new Dictionary<int, int>();
        /// <summary>
        /// Time from which a driven vehicle near an on-foot player has been below 2.5 m/s; it is
        /// cleared as soon as the vehicle speeds up or the condition no longer holds.
        /// </summary>
        private readonly Dictionary<int, int> _vehSlowSince = new Dictionary<int, int>();
        /// <summary>
        /// Roadblock vehicles keep their blip while any crew is alive, even though the crew stands
        /// outside the vehicle.
        /// </summary>
        private readonly HashSet<int> _roadblockVehs = new HashSet<int>();

        //  -  SEARCH / DETECTION STATE  -
        private Blip _searchAreaBlip;
        private Blip _searchCenterBlip;
        /// <summary>
        /// The timer only adds to _timerElapsedMs when it stops; while running, the elapsed time is
        /// that sum plus the time since _timerStartGameTime.
        /// </summary>
        private bool _timerRunning;
        private int _timerStartGameTime;
        private int _timerElapsedMs;
        /// <summary>
        /// Time of the last sighting or noise. Once now minus this reaches SearchGraceMs, the
        /// search starts.
        /// </summary>
        private int _lastSeenTime;
        private bool _searching;
        private int _searchSince;
        /// <summary>
        /// Line-of-sight checks are throttled to one pass every 350 ms.
        /// </summary>
        private int _lastDetectCheck;
        /// <summary>
        /// When the player first left the search zone, or 0 while inside it.
        /// </summary>
        private int _outsideZoneSince;

        //  -  EVENTS & ROADBLOCKS  -
        private EFEvent _event = EFEvent.None;
        /// <summary>
        /// _eventEnd is when the current event stops; _nextEventAt is when the next one may start.
        /// </summary>
        private int _eventEnd;
        private int _nextEventAt;
        /// <summary>
        /// Time of the last roadblock attempt that placed units, or a backdated time after a failed
        /// one.
        /// </summary>
        private int _lastRoadblock;

        //  -  DEBUG (optional in-game unlock all)  -
        public bool UnlockAllFactions;
        /// <summary>
        /// Time of the previous five-star sample, 0 when not sampling; _last5Check throttles unlock
        /// checks to every 2 s.
        /// </summary>
        private int _last5Stamp;
        private int _last5Check;

        /// <summary>
        /// Name of the last faction unlocked, meant to be shown until UnlockMsgUntil, 9 s after the
        /// unlock.
        /// </summary>
        public string UnlockMsg;
        public int UnlockMsgUntil;

        //  -  SPEED CHASE  -
        private bool _speedChaseActive;
        /// <summary>
        /// Time the player's vehicle first went above the trigger speed, or 0; _speedSlowSince does
        /// the same for the release speed.
        /// </summary>
        private int _speedFastSince;
        private int _speedSlowSince;
        /// <summary>
        /// The speed must stay at or above this for 2 s to switch speed-chase on.
        /// </summary>
        public float SpeedChaseTriggerMS = 23f;   //  ~83 km/h
        /// <summary>
        /// Once on, the speed must stay below this for 8 s to switch it off; speeds between the two
        /// thresholds keep the current state.
        /// </summary>
        public float SpeedChaseReleaseMS = 12f;   //  ~43 km/h    hysteresis
        /// <summary>
        /// Time of the last spawn. Several places backdate it to pull the next spawn forward:
        /// star-up, enable and Wave events.
        /// </summary>
        private int _lastSpawn;

        /// <summary>
        /// Relationship group of the primary faction; 0 means not created yet, and SetFaction
        /// resets it so a group is added for the new faction's name.
        /// </summary>
        private int _relGroup;
        //  Preloaded models for the current star
        private readonly List<Model> _preloadedModels = new List<Model>();
        /// <summary>
        /// Star whose models are currently requested; -1 forces the next UpdateModelPreload to
        /// reload.
        /// </summary>
        private int _preloadedStar = -1;
        private FactionConfig _faction = Factions.Police();
        /// <summary>
        /// Second faction, or null for a single-faction session; GangWar is just a test of this
        /// field.
        /// </summary>
        private FactionConfig _factionB;
        private int _relGroupB;
        public FactionConfig FactionB { get { return _factionB; } }
        public bool GangWar { get { return _factionB != null; } }

        /// <summary>
        /// Vehicles still waiting for passengers; ProcessPendingCrews adds one ped per tick.
        /// </summary>
        private List<PendingCrew> _pendingCrews = new List<PendingCrew>();
        /// <summary>
        /// 0 for no camp, or one of the EFAlliance values; SetAlliance clamps the value into 0..2.
        /// </summary>
        public int Alliance { get; private set; }
        /// <summary>
        /// Alliance values for the two gang-war camps: the player sides with faction A (USvsB) or
        /// with faction B (BvsUS); 0 is no camp.
        /// </summary>
        public static class EFAlliance
        {
            public const int USvsB = 1;
            public const int BvsUS = 2;
        }
        /// <summary>
        /// Angle in radians, drawn again each time a second faction is set. Faction 0 spawns around
        /// this direction and faction 1 around the opposite one.
        /// </summary>
        private double _frontAxisAngle;
        /// <summary>
        /// Entities waiting for deletion; ProcessDeleteQueue removes one per tick.
        /// </summary>
        private List<Entity> _deleteQueue = new List<Entity>();
        /// <summary>
        /// 0 for the primary faction and 1 for the second; a missing entry is treated as 0
        /// everywhere.
        /// </summary>
        private readonly Dictionary<int, int> _vehToFactionIdx = new Dictionary<int, int>();

        //  -  BLIPS  -
        private readonly Dictionary<int, Blip> _pedBlips = new Dictionary<int, Blip>();
        /// <summary>
        /// One blip per tracked ped and per tracked vehicle; CleanupAll deletes them all.
        /// </summary>
        private readonly Dictionary<int, Blip> _vehBlips = new Dictionary<int, Blip>();
        /// <summary>
        /// Vehicles the player has been inside. They are exempt from the empty-vehicle despawn.
        /// </summary>
        private readonly HashSet<int> _playerClaimedVehicles = new HashSet<int>();

        /// <summary>
        /// Clamps the mode, so -1 becomes 0 and 3 becomes 2, and does nothing if it is unchanged.
        /// Otherwise a running session is stopped, which saves stats and records under the old
        /// SessionKey, every unit is deleted, and the session restarts with relationships matching
        /// the new camp.
        /// </summary>
        public void SetAlliance(int mode)
        {
            mode = Math.Max(0, Math.Min(2, mode));
            if (Alliance == mode) return;
            bool wasEnabled = Enabled;
            if (wasEnabled) SetEnabled(false);
            CleanupAll();
            Alliance = mode;
            EnsureRelationshipGroups();
            if (wasEnabled) SetEnabled(true);
        }

        /// <summary>
        /// Only possible in a gang war: faction 0 is allied in USvsB mode and faction 1 in BvsUS
        /// mode; with no camp, both factions are hostile.
        /// </summary>
        private bool IsAllied(int facIdx)
        {
            return GangWar && ((facIdx == 0 && Alliance == EFAlliance.USvsB) || (facIdx == 1 && Alliance == EFAlliance.BvsUS));
        }

        /// <summary>
        /// Finds the faction through the ped's vehicle first, then through its foot squad. A ped in
        /// neither map keeps f = 0, so it is judged as the primary faction.
        /// </summary>
        private bool IsAlliedPedHandle(int pedHandle)
        {
            int vh;
            int f = 0;
            if (_pedToVeh.TryGetValue(pedHandle, out vh)) { _vehToFactionIdx.TryGetValue(vh, out f); return IsAllied(f); }
            int sid;
            if (_pedToSquad.TryGetValue(pedHandle, out sid)) { _squadFaction.TryGetValue(sid, out f); return IsAllied(f); }
            return IsAllied(f);
        }

        /// <summary>
        /// A vehicle without a faction record counts as faction 0.
        /// </summary>
        private bool IsAlliedVehHandle(int vehHandle)
        {
            int f;
            if (!_vehToFactionIdx.TryGetValue(vehHandle, out f)) f = 0;
            return IsAllied(f);
        }

        /// <summary>
        /// Any index other than 1, or a missing second faction, gives the primary faction, so a
        /// stale index can never return null.
        /// </summary>
        private FactionConfig Fac(int idx)
        {
            if (idx != 1 || _factionB == null) return _faction;
            return _factionB;
        }

        private FactionConfig FactionOfVeh(int vehHandle)
        {
            int f;
            if (_vehToFactionIdx.TryGetValue(vehHandle, out f)) return Fac(f);
            return _faction;
        }

        /// <summary>
        /// Uses the vehicle's faction for crew peds and the squad's faction for foot peds, falling
        /// back to the primary faction.
        /// </summary>
        private FactionConfig FactionOfPed(int pedHandle)
        {
            int vh;
            if (_pedToVeh.TryGetValue(pedHandle, out vh)) return FactionOfVeh(vh);
            int sid, f;
            if (_pedToSquad.TryGetValue(pedHandle, out sid) && _squadFaction.TryGetValue(sid, out f)) return Fac(f);
            return _faction;
        }

        /// <summary>
        /// The key names a record bucket: a plain faction name, or for example POLICE_VS_BALLAS,
        /// with _ALLY_A or _ALLY_B appended when the player has picked a camp.
        /// </summary>
        private string SessionKey()
        {
            if (!GangWar) return _faction.Name;
            string key = _faction.Name + "_VS_" + _factionB.Name;
            if (Alliance == EFAlliance.USvsB) key += "_ALLY_A";
            else if (Alliance == EFAlliance.BvsUS) key += "_ALLY_B";
            return key;
        }

        //  -  FOOT SQUADS (non-driver combat)  -
        private int _nextSquadId = 1;
        private readonly Dictionary<int, int> _pedToSquad = new Dictionary<int, int>();
        private readonly Dictionary<int, int> _squadFaction = new Dictionary<int, int>();
        private readonly Dictionary<int, int> _squadPreset = new Dictionary<int, int>();
        private List<PendingSquad> _pendingSquads = new List<PendingSquad>();
        /// <summary>
        /// Relationship groups are set up first, so the player's group must already exist. Stats
        /// are loaded before CheckUnlocks, so unlocks reflect saved progress, and announce is
        /// false, so nothing plays at load time.
        /// </summary>
        public EFCore()
        {
            EnsureRelationshipGroups();
            LoadStats();
            CheckUnlocks(false);
        }

        //  -  FACTION UNLOCKS  -
        private int FacGet(Dictionary<string, int> d, string k)
        {
            // Missing keys read as 0, so a faction with no saved progress is treated as having
            // none.
            int v;
            if (!d.TryGetValue(k, out v)) return 0;
            return v;
        }

        public string UnlockHint(string name)
        {
            UnlockReqDef req;
            if (!UnlockChain.TryGetValue(name, out req)) return Loc.T("UNLOCK_ALREADY");
            string preName = Factions.ByName(req.Prereq) != null ? Factions.ByName(req.Prereq).DisplayName : req.Prereq;
            int minutes = req.TimeMs / 60000;
            return Loc.F("UNLOCK_HINT_FMT", preName, minutes, req.Kills);
        }

        public bool IsFactionUnlocked(string name)
        {
            // The debug flag bypasses everything; factions outside the chain are always available.
            if (UnlockAllFactions) return true;
            if (!UnlockChain.ContainsKey(name)) return true;
            return _unlocked.Contains(name);
        }

        private bool MeetsUnlock(string name)
        {
            UnlockReqDef req;
            if (!UnlockChain.TryGetValue(name, out req)) return true;
            if (FacGet(_facBestStar, req.Prereq) < 5) return false;
            return FacGet(_facTime5, req.Prereq) >= req.TimeMs || FacGet(_facKills, req.Prereq) >= req.Kills;
        }

        private void CheckUnlocks(bool announce)
        {
            foreach (KeyValuePair<string, UnlockReqDef> kv in UnlockChain)
            {
                string key = kv.Key;
                if (_unlocked.Contains(key) || !MeetsUnlock(key)) continue;
                _unlocked.Add(key);
                if (announce)
                {
                    UnlockMsg = kv.Value.Display;
                    UnlockMsgUntil = Game.GameTime + 9000;
                    try { Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "RANK_UP", "HUD_AWARDS", false); } catch { }
                }
            }
        }

        public bool GetNextUnlock(out string display, out bool starDone, out int killsCur, out int killsReq, out int timeCurMs, out int timeReqMs)
        {
            display = null;
            starDone = false;
            killsCur = 0;
            killsReq = 0;
            timeCurMs = 0;
            timeReqMs = 0;
            if (UnlockAllFactions) return false;
            string current = _faction != null ? _faction.Name : null;
            string first = null;
            foreach (KeyValuePair<string, UnlockReqDef> kv in UnlockChain)
            {
                if (_unlocked.Contains(kv.Key) || !IsFactionUnlocked(kv.Value.Prereq)) continue;
                if (first == null) first = kv.Key;
                if (current != null && kv.Value.Prereq.Equals(current, StringComparison.OrdinalIgnoreCase))
                {
                    FillUnlockInfo(kv.Key, ref display, ref starDone, ref killsCur, ref killsReq, ref timeCurMs, ref timeReqMs);
                    return true;
                }
            }
            if (first == null) return false;
            FillUnlockInfo(first, ref display, ref starDone, ref killsCur, ref killsReq, ref timeCurMs, ref timeReqMs);
            return true;
        }

        private void FillUnlockInfo(string key, ref string display, ref bool starDone, ref int killsCur, ref int killsReq, ref int timeCurMs, ref int timeReqMs)
        {
            UnlockReqDef req = UnlockChain[key];
            display = req.Display;
            starDone = FacGet(_facBestStar, req.Prereq) >= 5;
            killsCur = FacGet(_facKills, req.Prereq);
            killsReq = req.Kills;
            timeCurMs = FacGet(_facTime5, req.Prereq);
            timeReqMs = req.TimeMs;
        }

        private void NoteFactionStar()
        {
            int star = CurrentStar;
            string a = _faction.Name;
            if (star > FacGet(_facBestStar, a)) _facBestStar[a] = star;
            if (GangWar && _factionB != null)
            {
                string b = _factionB.Name;
                if (star > FacGet(_facBestStar, b)) _facBestStar[b] = star;
            }
            CheckUnlocks(true);
        }

        private void UpdateFiveStarProgress(int now)
        {
            if (CurrentStar < 5) { _last5Stamp = 0; return; }
            string a = _faction.Name;
            if (FacGet(_facBestStar, a) < 5) _facBestStar[a] = 5;
            string b = null;
            if (GangWar && _factionB != null)
            {
                b = _factionB.Name;
                if (FacGet(_facBestStar, b) < 5) _facBestStar[b] = 5;
            }
            if (_last5Stamp == 0)
            {
                _last5Stamp = now;
                _last5Check = now;
                return;
            }
            int dt = now - _last5Stamp;
            _last5Stamp = now;
            if (dt <= 0 || dt > 1000) return;
            _facTime5[a] = FacGet(_facTime5, a) + dt;
            if (b != null) _facTime5[b] = FacGet(_facTime5, b) + dt;
            // Unlock checks run at most every 2 s here, since time accrues on every tick.
            if (now - _last5Check >= 2000)
            {
                _last5Check = now;
                CheckUnlocks(true);
            }
        }

        //  -  SPEED CHASE  -
        private void UpdateSpeedChaseState(int now, Ped player)
        {
            // Speed stays 0 on foot or if reading the vehicle throws, which counts as slow and
            // moves toward release.
            float speed = 0f;
            try
            {
                if (player != null && player.Exists() && player.IsInVehicle())
                {
                    Vehicle v = player.CurrentVehicle;
                    if (v != null && v.Exists()) speed = v.Speed;
                }
            }
            catch { }

            // Hysteresis. For example, at 25 m/s for 2 s the mode turns on. Slowing to 15 m/s
            // keeps it on, because that is above the 12 m/s release. It turns off only after 8 s
            // below 12 m/s.
            if (!_speedChaseActive)
            {
                if (speed >= SpeedChaseTriggerMS)
                {
                    if (_speedFastSince == 0) _speedFastSince = now;
                    if (now - _speedFastSince >= 2000)
                    {
                        _speedChaseActive = true;
                        _speedSlowSince = 0;
                        if (ShowSpawnDebug) UI("Speed chase : ON");
                    }
                }
                else
                {
                    _speedFastSince = 0;
                }
            }
            else if (speed < SpeedChaseReleaseMS)
            {
                if (_speedSlowSince == 0) _speedSlowSince = now;
                if (now - _speedSlowSince >= 8000)
                {
                    _speedChaseActive = false;
                    _speedFastSince = 0;
                    if (ShowSpawnDebug) UI("Speed chase : OFF");
                }
            }
            else
            {
                _speedSlowSince = 0;
            }
        }

        public void SetFaction(FactionConfig cfg)
        {
            bool wasEnabled = Enabled;
            if (wasEnabled) SetEnabled(false);
            CleanupAll();
            ReleasePreloadedModels();
            _faction = cfg ?? Factions.Police();
            _relGroup = 0;
            EnsureRelationshipGroups();
            if (wasEnabled) SetEnabled(true);
        }

        public void SetFactionB(FactionConfig cfg) // null = single faction
        {
            bool wasEnabled = Enabled;
            if (wasEnabled) SetEnabled(false);
            CleanupAll();
            ReleasePreloadedModels();
            _factionB = cfg;
            _relGroupB = 0;
            if (cfg != null) _frontAxisAngle = _rng.NextDouble() * Math.PI * 2.0;
            EnsureRelationshipGroups();
            if (wasEnabled) SetEnabled(true);
        }

        private void EnsureRelationshipGroups()
        {
            if (_relGroup == 0)
            {
                OutputArgument og = new OutputArgument();
                Function.Call(Hash.ADD_RELATIONSHIP_GROUP, _faction.RelationshipGroupName, og);
                _relGroup = og.GetResult<int>();
            }
            int relA = IsAllied(0) ? 0 : 5;
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, relA, _relGroup, Game.Player.Character.RelationshipGroup);
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, relA, Game.Player.Character.RelationshipGroup, _relGroup);
            Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 0, _relGroup, _relGroup);
            if (_factionB != null)
            {
                if (_relGroupB == 0)
                {
                    OutputArgument og = new OutputArgument();
                    Function.Call(Hash.ADD_RELATIONSHIP_GROUP, _factionB.RelationshipGroupName, og);
                    _relGroupB = og.GetResult<int>();
                }
                int relB = IsAllied(1) ? 0 : 5;
                Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, relB, _relGroupB, Game.Player.Character.RelationshipGroup);
                Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, relB, Game.Player.Character.RelationshipGroup, _relGroupB);
                Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 0, _relGroupB, _relGroupB);
                Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, _relGroup, _relGroupB);
                Function.Call(Hash.SET_RELATIONSHIP_BETWEEN_GROUPS, 5, _relGroupB, _relGroup);
            }
        }

        public void SetEnabled(bool on)
        {
            if (Enabled == on) return;
            Enabled = on;

            if (on)
            {
                CurrentStar = Math.Max(1, Math.Min(5, StartStar));
                KillsThisStar = 0;
                _speedChaseActive = false;
                _speedFastSince = 0;
                _speedSlowSince = 0;
                Ped pl = Game.Player.Character;
                _lastSeenTime = Game.GameTime;
                _lastKnownPos = (pl != null && pl.Exists()) ? pl.Position : Vector3.Zero;
                _searching = false;
                _searchSince = 0;
                _lastDetectCheck = 0;
                _outsideZoneSince = 0;
                EscapeSecondsLeft = -1;
                _event = EFEvent.None;
                _eventEnd = 0;
                // The first random event comes 45 to 90 s into the session.
                _nextEventAt = Game.GameTime + _rng.Next(45000, 90000);
                _lastRoadblock = Game.GameTime;

                string faction = _faction.DisplayName;
                if (GangWar)
                {
                    if (Alliance == EFAlliance.USvsB) faction = "Toi & " + _faction.DisplayName + " VS " + _factionB.DisplayName;
                    else if (Alliance == EFAlliance.BvsUS) faction = "Toi & " + _factionB.DisplayName + " VS " + _faction.DisplayName;
                    else faction = _faction.DisplayName + " VS " + _factionB.DisplayName;
                }

                CurrentStats = new EFStats { FactionName = faction, MaxStar = CurrentStar };
                TimerReset();
                TimerStart();
                UpdateModelPreload();
                // Backdated so the spawn interval is reached 1.5 s after enabling; with intervals
                // under 2.5 s, the 2.5 s gate in Tick delays it a little more.
                _lastSpawn = Game.GameTime - GetStarLevel().SpawnIntervalMs + 1500;

                UI(Loc.F("CORE_WANTED_FMT", _faction.DisplayName, CurrentStar));
                PlayStarSound();
            }
            else
            {
                // SurviveTime is set before the timer stops, and TimerStopAndRecord reads
                // CurrentStats.MaxStar, so both must come before the copy into LastStats.
                CurrentStats.SurviveTime = GetCurrentElapsed();
                bool recordBroken = TimerStopAndRecord();
                _last5Stamp = 0;

                CopyStats(CurrentStats, LastStats);
                SaveStats();
                ReleasePreloadedModels();
                _pendingCrews.Clear();

                _searching = false;
                ClearSearchArea();
                _patrolTarget.Clear();
                _patrolUntil.Clear();
                LastSummary = new SessionSummary();
                LastSummary.FactionName = CurrentStats.FactionName;
                LastSummary.Time = FormatTS(CurrentStats.SurviveTime);
                LastSummary.Kills = CurrentStats.Kills;
                LastSummary.Vehicles = CurrentStats.VehiclesDestroyed;
                LastSummary.MaxStar = CurrentStats.MaxStar;
                LastSummary.Score = CurrentStats.Score;
                LastSummary.Money = CurrentStats.MoneyEarned;
                LastSummary.NewRecord = recordBroken;
                SummaryUntil = Game.GameTime + 8000;
            }
        }

        private StarLevel GetStarLevel()
        {
            int idx = Math.Max(0, Math.Min(4, CurrentStar - 1));
            return _faction.Stars[idx];
        }

        private Vector3 TargetPos(Ped player)
        {
            if (!_searching) return player.Position;
            return _lastKnownPos;
        }

        private bool IsPlayerSeenByFaction(Ped player, Vector3 playerPos)
        {
            float closeSq = DetectCloseRange * DetectCloseRange;
            float farSq = DetectSightRange * DetectSightRange;
            float minDot = (float)Math.Cos(DetectConeDegrees * 0.5 * Math.PI / 180.0);

            for (int i = 0; i < _peds.Count; i++)
            {
                Ped p = _peds[i];
                if (p == null || !p.Exists() || p.IsDead) continue;
                if (IsAlliedPedHandle(p.Handle)) continue;
                Vector3 to = playerPos - p.Position;
                to.Z = 0f;
                float distSq = to.X * to.X + to.Y * to.Y;
                if (distSq > farSq) continue;
                if (distSq > closeSq)
                {
                    Vector3 fwd = p.ForwardVector;
                    fwd.Z = 0f;
                    float fLen = (float)Math.Sqrt(fwd.X * fwd.X + fwd.Y * fwd.Y);
                    float tLen = (float)Math.Sqrt(distSq);
                    // A zero-length forward or target vector would divide by zero, so that ped is
                    // skipped.
                    if (fLen < 0.001f || tLen < 0.001f) continue;
                    float dot = (fwd.X * to.X + fwd.Y * to.Y) / (fLen * tLen);
                    if (dot < minDot) continue;
                }
                bool see = false;
                try { see = Function.Call<bool>(Hash.HAS_ENTITY_CLEAR_LOS_TO_ENTITY, p.Handle, player.Handle, 17); } catch { see = false; }
                if (see) return true;
            }
            return false;
        }

        private void UpdateEvents(int now)
        {
            if (!EventsEnabled) { _event = EFEvent.None; return; }
            if (_event != EFEvent.None && now >= _eventEnd)
            {
                _event = EFEvent.None;
                _nextEventAt = now + _rng.Next(55000, 110000);
            }
            if (_event == EFEvent.None && now >= _nextEventAt)
            {
                if (_searching)
                {
                    _nextEventAt = now + 15000; //  no events while searching
                    return;
                }
                int r = _rng.Next(100);
                if (r < 40)
                {
                    _event = EFEvent.Wave;
                    _eventEnd = now + 25000;
                    // Pushing _lastSpawn 100 s into the past makes the spawn check in Tick fire on
                    // its next pass.
                    _lastSpawn = now - 100000;
                    UI(Loc.F("CORE_EVT_WAVE", _faction.DisplayName));
                }
                else if (r < 65)
                {
                    _event = EFEvent.Bounty;
                    _eventEnd = now + 30000;
                    UI(Loc.T("CORE_EVT_BOUNTY"));
                }
                else if (r < 85)
                {
                    _event = EFEvent.Frenzy;
                    _eventEnd = now + 22000;
                    UI(Loc.T("CORE_EVT_FRENZY"));
                }
                else
                {
                    _event = EFEvent.Lull;
                    _eventEnd = now + 16000;
                    UI(Loc.T("CORE_EVT_LULL"));
                }
                try { Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Beep_Red", "DLC_HEIST_HACKING_SNAKE_SOUNDS", false); } catch { }
            }
        }

        private float EventTargetMult()
        {
            if (_event == EFEvent.Wave) return 1.5f;
            return 1f;
        }

        private bool AnyEnemyWithin(Vector3 pos, float radius)
        {
            float rSq = radius * radius;
            for (int i = 0; i < _peds.Count; i++)
            {
                Ped p = _peds[i];
                if (p == null || !p.Exists() || p.IsDead || IsAlliedPedHandle(p.Handle)) continue;
                if (p.Position.DistanceToSquared(pos) <= rSq) return true;
            }
            return false;
        }

        private void UpdateSearchState(int now, Ped player, Vector3 playerPos)
        {
            if (_searching && player.IsShooting && AnyEnemyWithin(playerPos, NoiseRadius))
            {
                _lastSeenTime = now;
                _lastKnownPos = playerPos;
                _searching = false;
                ClearSearchArea();
                UI(Loc.T("CORE_NOISE"));
            }

            if (now - _lastDetectCheck >= 350)
            {
                _lastDetectCheck = now;
                if (IsPlayerSeenByFaction(player, playerPos))
                {
                    _lastSeenTime = now;
                    _lastKnownPos = playerPos;
                    if (_searching)
                    {
                        _searching = false;
                        ClearSearchArea();
                        UI(Loc.T("CORE_SPOTTED"));
                    }
                }
            }

            int sinceSeen = now - _lastSeenTime;
            if (!_searching && sinceSeen >= SearchGraceMs)
            {
                _searching = true;
                _searchSince = now;
                _searchCenter = _lastKnownPos;
                CreateSearchArea(_searchCenter);
                _patrolTarget.Clear();
                _patrolUntil.Clear();
                UI(Loc.T("CORE_SEARCH_SET"));
            }

            if (_searching && !LockStar)
            {
                Vector3 dz = playerPos - _searchCenter; dz.Z = 0f;
                if ((float)Math.Sqrt(dz.X * dz.X + dz.Y * dz.Y) > SearchRadius)
                {
                    if (_outsideZoneSince == 0) _outsideZoneSince = now;
                    int outMs = now - _outsideZoneSince;
                    // Rounds up to whole seconds: after 12500 ms outside with EscapeMs 30000,
                    // (17500 + 999) / 1000 gives 18.
                    EscapeSecondsLeft = Math.Max(0, (EscapeMs - outMs + 999) / 1000);
                    if (outMs >= EscapeMs)
                    {
                        EscapeSecondsLeft = -1;
                        UI(Loc.T("CORE_ESCAPED"));
                        // Escaping ends the session through the normal stop path, so stats and
                        // records are saved; returning skips the reset of the countdown below.
                        SetEnabled(false); //  escape = session saved
                        return;
                    }
                }
                else
                {
                    _outsideZoneSince = 0;
                    EscapeSecondsLeft = -1;
                }
            }
            else
            {
                _outsideZoneSince = 0;
                EscapeSecondsLeft = -1;
            }
        }

        private void CreateSearchArea(Vector3 center)
        {
            ClearSearchArea();
            try
            {
                _searchAreaBlip = World.CreateBlip(center, SearchRadius);
                if (_searchAreaBlip != null)
                {
                    Function.Call(Hash.SET_BLIP_COLOUR, _searchAreaBlip.Handle, 5);
                    Function.Call(Hash.SET_BLIP_ALPHA, _searchAreaBlip.Handle, 110);
                }
                _searchCenterBlip = World.CreateBlip(center);
                if (_searchCenterBlip != null)
                {
                    Function.Call(Hash.SET_BLIP_SPRITE, _searchCenterBlip.Handle, 304);
                    Function.Call(Hash.SET_BLIP_COLOUR, _searchCenterBlip.Handle, 5);
                    Function.Call(Hash.SET_BLIP_FLASHES, _searchCenterBlip.Handle, true);
                    try { _searchCenterBlip.Name = Loc.T("BLIP_SEARCH_AREA"); } catch { }
                }
            }
            catch { }
        }

        private void ClearSearchArea()
        {
            try { if (_searchAreaBlip != null && _searchAreaBlip.Exists()) _searchAreaBlip.Delete(); } catch { }
            try { if (_searchCenterBlip != null && _searchCenterBlip.Exists()) _searchCenterBlip.Delete(); } catch { }
            _searchAreaBlip = null;
            _searchCenterBlip = null;
        }

        private Vector3 GetPatrolTarget(int handle, int now, bool onRoad)
        {
            Vector3 t;
            int until;
            if (_patrolTarget.TryGetValue(handle, out t) && _patrolUntil.TryGetValue(handle, out until) && now < until)
                return t;

            //  Patrol points around the last sighting : angle spread by handle plus random jitter,
            //  distance inside the search zone
            double baseAng = (handle & 0x7fffffff) * 2.399963229728653; //  golden angle
            double ang = baseAng + ((_rng.NextDouble() - 0.5) * 1.3);
            float d = (0.35f + (float)_rng.NextDouble() * 0.65f) * SearchRadius;
            Vector3 raw = _searchCenter + new Vector3((float)Math.Cos(ang) * d, (float)Math.Sin(ang) * d, 0f);
            if (onRoad)
            {
                Vector3 road = World.GetNextPositionOnStreet(raw);
                if (road != Vector3.Zero) raw = road;
            }

            _patrolTarget[handle] = raw;
            _patrolUntil[handle] = now + _rng.Next(7000, 13000);
            return raw;
        }

        //  Gang war front : each faction spawns from its own end of the front axis.
        //  +1 / -1 = ends of the axis, 0 = any direction (single faction).
        private int SideSignFor(int facIdx)
        {
            if (!GangWar) return 0;
            return facIdx == 1 ? -1 : +1;
        }

        private double PickSpawnAngle(int sideSign)
        {
            // Single-faction units may come from any direction. In a gang war, a positive side
            // centres on the front axis and a negative side on the opposite direction.
            if (sideSign == 0 || !GangWar) return _rng.NextDouble() * Math.PI * 2.0;
            // cone of about +-75 degrees around this faction's end of the axis
            return _frontAxisAngle + (sideSign > 0 ? 0.0 : Math.PI) + ((_rng.NextDouble() - 0.5) * 2.0 * 1.31);
        }

        // safe ground position just outside the search zone for an on-foot squad
        private bool TryGetZoneGroundPoint(out Vector3 pos, int sideSign)
        {
            // Tries 12 random points between SearchRadius and SearchRadius + 90 m from the center,
            // each moved to a safe ped spot by the game. Then it falls back to the street nearest
            // the center, and finally to the center itself, so this never returns false.
            for (int attempt = 0; attempt < 12; attempt++)
            {
                double ang = PickSpawnAngle(sideSign);
                float dist = SearchRadius + (float)_rng.NextDouble() * 90f;
                Vector3 raw = _searchCenter + new Vector3((float)Math.Cos(ang) * dist, (float)Math.Sin(ang) * dist, 0.0f);
                OutputArgument og = new OutputArgument();
                bool ok = false;
                try { ok = Function.Call<bool>(Hash.GET_SAFE_COORD_FOR_PED, raw.X, raw.Y, raw.Z, true, og, 16); }
                catch { ok = false; }
                if (ok) { pos = og.GetResult<Vector3>(); return true; }
            }
            Vector3 road = World.GetNextPositionOnStreet(_searchCenter);
            if (road != Vector3.Zero) { pos = road; return true; }
            pos = _searchCenter;
            return true;
        }

        //  effective target count per faction : split between factions in gang war, raised by a wave
        private int EffectiveTarget(int facIdx, int baseCount)
        {
            // Scales a preset's per-star count. In a gang war with no camp, each side gets half
            // rounded up; with a camp, the allied side gets a third and the enemy two thirds, both
            // rounded up. For example, base 5 gives 5 alone, 3 and 3 with no camp, or 2 allied and
            // 4 enemy. Each result is at least 1.
            if (baseCount <= 0) return 0;
            int tgt;
            if (!GangWar) { tgt = baseCount; }
            else if (Alliance == 0) { tgt = Math.Max(1, (baseCount + 1) / 2); } // 1v1 : ceildiv(2) = half each
            else if (IsAllied(facIdx)) { tgt = Math.Max(1, (baseCount + 2) / 3); }// ceildiv(3)
            else { tgt = Math.Max(1, (baseCount * 2 + 2) / 3); }                 // ceildiv(3) enemy
            float evt = EventTargetMult();
            // A Wave raises only non-allied targets, rounded up, so 4 enemies become 6.
            if (evt > 1f && !IsAllied(facIdx)) tgt = (int)Math.Ceiling(tgt * evt);
            return tgt;
        }

        // composition status over all factions : alive / target, alive clamped per preset
        private void ComputeCompositionFill(out int totalAlive, out int totalTarget)
        {
            // Sums targets and living units over every preset eligible right now, with the same
            // filters TrySpawnOneUnit uses. Living units are capped at each preset's target, so a
            // full preset cannot hide a short one. For example, targets 4 and 2 with 6 and 0 alive
            // report 4 of 6, not 6 of 6.
            totalAlive = 0; totalTarget = 0;
            int star = CurrentStar - 1;
            int nF = GangWar ? 2 : 1;
            bool onFoot = !Game.Player.Character.IsInVehicle();
            for (int f = 0; f < nF; f++)
            {
                FactionConfig fc = Fac(f);
                for (int i = 0; i < fc.Units.Count; i++)
                {
                    UnitPreset u = fc.Units[i];
                    if (u.CountByStar == null || star >= u.CountByStar.Length) continue;
                    if (u.SpeedChaseOnly && !_speedChaseActive) continue;
                    if (u.OnFoot && !onFoot) continue;
                    int tgt = EffectiveTarget(f, u.CountByStar[star]); if (tgt <= 0) continue;
                    totalTarget += tgt;
                    totalAlive += Math.Min(tgt, CountAlive(f, i));
                }
            }
        }

        private void RegisterPlayerKill(int pedHandle)
        {
            // Order matters: the session stats and rewards come first, then ladder progress and
            // milestone refills, and only then the star advance, which LockStar and five stars
            // both skip.
            CurrentStats.Kills++;
            AwardKillReward();
            float tough = KilledToughnessMult(pedHandle);
            // For example, 50 money per kill at three stars against a unit with toughness 1.5
            // gives 225, or 450 during a Bounty. Casting to int drops fractions.
            AwardEconomy((int)(MoneyPerKill * CurrentStar * tough), (int)(ScorePerKill * CurrentStar * tough));
            _careerKills++;
            _careerDirty = true;
            //  Ladder progress : kills at five stars count toward unlocks
            if (CurrentStar >= 5)
            {
                // Five-star kills are credited to the victim's own faction, so in a gang war each
                // side's ladder advances separately.
                string kfac = FactionOfPed(pedHandle).Name;
                _facKills[kfac] = FacGet(_facKills, kfac) + 1;
                CheckUnlocks(true);
            }
            // The milestone compares the session kill count, so with 25 it fires at the 25th, 50th
            // and later kills of each session.
            if (KillMilestone > 0 && CurrentStats.Kills % KillMilestone == 0)
            {
                FullRefill();
                try { Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "MEDAL_BRONZE", "HUD_MINI_GAME_SOUNDSET", false); } catch { }
                UI(Loc.F("CORE_MILESTONE", CurrentStats.Kills));
            }
            if (LockStar) return; //  locked star : kills don't advance the wanted level
            if (CurrentStar >= 5) return;
            KillsThisStar++;
            int need = KillsNeeded();
            // A need of 0 means the star has no kill threshold and is never left by kills.
            if (need > 0 && KillsThisStar >= need)
            {
                CurrentStar++;
                KillsThisStar = 0;
                if (CurrentStar > CurrentStats.MaxStar) CurrentStats.MaxStar = CurrentStar;
                NoteFactionStar();
                UpdateModelPreload();
                // Backdated so a spawn for the new star comes about 2 s later instead of after a
                // full interval.
                _lastSpawn = Game.GameTime - GetStarLevel().SpawnIntervalMs + 2000;
                UI(Loc.F("CORE_STARUP", _faction.DisplayName, CurrentStar));
                PlayStarSound();
                ApplyStarReward(CurrentStar);
            }
        }

        private void AwardEconomy(int baseMoney, int baseScore)
        {
            int mult = _event == EFEvent.Bounty ? 2 : 1;
            if (MoneyEnabled && baseMoney > 0)
            {
                int v = baseMoney * mult;
                try { Game.Player.Money += v; } catch { }
                CurrentStats.MoneyEarned += v;
            }
            if (ScoreEnabled && baseScore > 0) CurrentStats.Score += baseScore * mult;
        }

        // reward multiplier from the killed unit's health + armor, clamped to 1..3
        private float KilledToughnessMult(int pedHandle)
        {
            // The factor is (Health + Armor) / 200 from the victim's preset, clamped to 1..3. For
            // example, 300 health and 100 armour give 2.0, and 100/50 gives 0.75, raised to 1. An
            // untracked ped or a bad preset index gives 1.
            try
            {
                int presetIdx;
                if (_pedToPresetIdx.TryGetValue(pedHandle, out presetIdx))
                {
                    FactionConfig fac = FactionOfPed(pedHandle);
                    if (presetIdx >= 0 && presetIdx < fac.Units.Count)
                    {
                        UnitPreset pr = fac.Units[presetIdx];
                        float m = (pr.Health + pr.Armor) / 200f;  //  100/100 : 1.0
                        if (m < 1f) m = 1f; if (m > 3f) m = 3f;
                        return m;
                    }
                }
            }
            catch { }
            return 1f;
        }

        private int KillsNeeded()
        {
            StarLevel lvl = GetStarLevel();
            if (lvl.KillsToAdvance <= 0) return 0;
            return Math.Max(1, (int)Math.Ceiling(lvl.KillsToAdvance * KillsToAdvanceScale));
        }

        public int KillsToNextStar()
        {
            if (CurrentStar >= 5) return 0;
            return Math.Max(0, KillsNeeded() - KillsThisStar);
        }

        private void PlayStarSound()
        {
            try { Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "RANK_UP", "HUD_AWARDS", false); } catch { }
        }

        //  -  STAR REWARDS : random weapon + random attachments  -
        private static uint Joaat(string name)
        {
            // One-at-a-time hash of the lowercased name, the scheme the game uses for names such
            // as weapons and components; uint arithmetic wraps without overflow checks.
            string s = name.ToLowerInvariant(); uint h = 0;
            for (int i = 0; i < s.Length; i++) { h += (byte)s[i]; h += h << 10; h ^= h >> 6; }
            h += h << 3; h ^= h >> 11; h += h << 15; return h;
        }
        /// <summary>
        /// Lets the reward pools name weapons by string, including ones not listed in the
        /// WeaponHash enum.
        /// </summary>
        private static WeaponHash W(string name) { return (WeaponHash)Joaat(name); }

        private void GiveRandomAttachments(Ped pl, WeaponHash w)
        {
            if (_rng.NextDouble() < 0.5)
            {
                string[] sup = { "COMPONENT_AT_AR_SUPP", "COMPONENT_AT_AR_SUPP_02", "COMPONENT_AT_PI_SUPP", "COMPONENT_AT_PI_SUPP_02", "COMPONENT_AT_SR_SUPP" };
                TryComp(pl, w, sup[_rng.Next(sup.Length)]);
            }
            if (_rng.NextDouble() < 0.6)
            {
                string[] sc = { "COMPONENT_AT_SCOPE_MACRO", "COMPONENT_AT_SCOPE_SMALL", "COMPONENT_AT_SCOPE_MEDIUM", "COMPONENT_AT_SCOPE_LARGE", "COMPONENT_AT_SCOPE_MACRO_02" };
                TryComp(pl, w, sc[_rng.Next(sc.Length)]);
            }
            if (_rng.NextDouble() < 0.45) TryComp(pl, w, "COMPONENT_AT_AR_AFGRIP");
            if (_rng.NextDouble() < 0.35) TryComp(pl, w, _rng.Next(2) == 0 ? "COMPONENT_AT_AR_FLSH" : "COMPONENT_AT_PI_FLSH");
            if (_rng.NextDouble() < 0.40) TryComp(pl, w, "COMPONENT_AT_AR_AFGRIP_02");
        }

        private void TryComp(Ped pl, WeaponHash w, string comp)
        {
            try
            {
                Function.Call(Hash.GIVE_WEAPON_COMPONENT_TO_PED, pl.Handle, (uint)w, Joaat(comp));
            }
            catch { }
        }

        private static WeaponHash[] StarWeaponPool(int star)
        {
            switch (star)
            {
                case 1: return RewardPistols;
                case 2: return RewardSMG;
                case 3: return RewardShotguns;
                case 4: return RewardRifles;
                default: return RewardHeavy;
            }
        }

        private void ApplyStarReward(int star)
        {
            Ped pl = Game.Player.Character;
            WeaponHash[] pool = StarWeaponPool(star);
            if (pool == null || pool.Length == 0) return;
            for (int n = 0; n < 2; n++)
            {
                WeaponHash w = pool[_rng.Next(pool.Length)];
                try
                {
                    pl.Weapons.Give(w, 250, n == 0, true);
                    GiveRandomAttachments(pl, w);
                }
                catch { }
            }
            UI(Loc.F("CORE_REWARD", star));
        }

        private void FullRefill()
        {
            Ped pl = Game.Player.Character;
            if (pl == null || !pl.Exists()) return;
            pl.Health = pl.MaxHealth;
            int armorMax = 100;
            try { armorMax = Function.Call<int>(Hash.GET_PLAYER_MAX_ARMOR, Function.Call<int>(Hash.PLAYER_ID)); } catch { }
            pl.Armor = armorMax;
            // refill the ammo of every weapon the player owns
            try
            {
                foreach (WeaponHash wp in Enum.GetValues(typeof(WeaponHash)))
                {
                    if (Function.Call<bool>(Hash.HAS_PED_GOT_WEAPON, pl.Handle, (uint)wp, false))
                        Function.Call(Hash.SET_PED_AMMO, pl.Handle, (uint)wp, 9999);
                }
            }
            catch { }
        }

        private bool WasKilledByPlayerOrVehicle(Ped victim)
        {
            Ped pl = Game.Player.Character;
            try { if (Function.Call<bool>(Hash.HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY, victim.Handle, pl.Handle, true)) return true; } catch { }
            try
            {
                if (pl.IsInVehicle())
                {
                    Vehicle pv = pl.CurrentVehicle;
                    if (pv != null && pv.Exists() && Function.Call<bool>(Hash.HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY, victim.Handle, pv.Handle, true)) return true;
                }
            }
            catch { }
            try
            {
                int killerHandle = Function.Call<int>(Hash.GET_PED_SOURCE_OF_DEATH, victim.Handle);
                if (killerHandle != 0)
                {
                    Entity k = Entity.FromHandle(killerHandle);
                    if (k != null && k.Exists())
                    {
                        if (k.Handle == pl.Handle) return true;
                        Vehicle kv = k as Vehicle;
                        if (kv != null && kv.Exists()) { try { if (kv.Driver != null && kv.Driver.Exists() && kv.Driver.Handle == pl.Handle) return true; } catch { } }
                    }
                }
            }
            catch { }
            return false;
        }

        private bool WasVehicleDestroyedByPlayer(Vehicle v)
        {
            Ped pl = Game.Player.Character;
            try
            {
                if (Function.Call<bool>(Hash.HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY, v.Handle, pl.Handle, true)) return true;
                if (pl.IsInVehicle())
                {
                    Vehicle pv = pl.CurrentVehicle;
                    if (pv != null && pv.Exists() && Function.Call<bool>(Hash.HAS_ENTITY_BEEN_DAMAGED_BY_ENTITY, v.Handle, pv.Handle, true)) return true;
                }
            }
            catch { }
            return false;
        }

        //  Kill reward : heal first, the rest goes into armor up to ArmorCap
        private void AwardKillReward()
        {
            // Heals first, then puts what is left into armour up to ArmorCap. For example, a
            // reward of 20 with 12 health missing heals 12 and adds up to 8 armour.
            Ped pl = Game.Player.Character;
            int pool = KillReward;
            int missingHealth = pl.MaxHealth - pl.Health;
            int heal = Math.Min(pool, Math.Max(0, missingHealth));
            if (heal > 0) pl.Health += heal;
            pool -= heal;
            if (pool > 0)
            {
                int missingArmor = ArmorCap - pl.Armor;
                int add = Math.Min(pool, Math.Max(0, missingArmor));
                if (add > 0) pl.Armor += add;
            }
        }

        public void Tick()
        {
            int now = Game.GameTime;
            if (Game.Player.Character.IsDead && Enabled)
            {
                // Player death ends the session and deletes every unit at once.
                SetEnabled(false);
                CleanupAll();
            }
            Ped player = Game.Player.Character;
            Vector3 playerPos = player.Position;

            if (Enabled) UpdateSpeedChaseState(now, player);
            if (Enabled) UpdateSearchState(now, player, playerPos);
            if (Enabled) UpdateEvents(now);
            if (Enabled) UpdateFiveStarProgress(now);

            // The 30 s limit also applies after a session stops, so a kill just before stopping is
            // saved by SetEnabled directly.
            if (_careerDirty && now - _lastCareerSave > 30000)
            {
                SaveStats();
                _lastCareerSave = now;
            }

            ProcessPendingCrews(now);
            ProcessPendingSquads(now);
            ProcessDeleteQueue();

            // Roadblocks need a fast player vehicle, above 9 m/s. After a failure, _lastRoadblock
            // is backdated so the next try comes 6 s later instead of a full interval.
            if (Enabled && RoadblocksEnabled && CurrentStar >= RoadblockMinStar && _event != EFEvent.Lull && !_searching
                && now - _lastRoadblock >= RoadblockIntervalMs && player.IsInVehicle())
            {
                Vehicle pv = player.CurrentVehicle;
                if (pv != null && pv.Exists() && pv.Speed > 9f)
                {
                    bool placed = TrySpawnRoadblock(player, pv);
                    _lastRoadblock = placed ? now : now - RoadblockIntervalMs + 6000;
                }
            }

            // At least 2.5 s separate spawn checks. A Wave halves the interval, and less than half
            // fill cuts it to a third, each with a 2 s floor. For example, 12000 ms becomes 6000
            // in a Wave, and then 2000 if under-filled.
            if (Enabled && _event != EFEvent.Lull && now - _lastSpawn >= 2500)
            {
                int interval = GetStarLevel().SpawnIntervalMs;
                if (_event == EFEvent.Wave) interval = Math.Max(2000, interval / 2);
                int alive, target;
                ComputeCompositionFill(out alive, out target);
                if (alive * 2 < target) interval = Math.Max(2000, interval / 3);
                if (now - _lastSpawn >= interval)
                {
                    // A full composition (0) also stamps _lastSpawn. A failure stamps it so the
                    // next try comes 1.2 s later, subject to the 2.5 s gate.
                    if (TrySpawnOneUnit(null) >= 0) _lastSpawn = now;
                    else _lastSpawn = now - interval + 1200;
                }
            }

            //  Peds
            for (int i = _peds.Count - 1; i >= 0; i--)
            {
                Ped p = _peds[i];
                if (p == null || !p.Exists())
                {
                    // A tracked ped that vanished while still alive may still count as crew, so
                    // ForgetPed is asked to decrement.
                    if (p != null) ForgetPed(p.Handle, true);
                    _peds.RemoveAt(i);
                    continue;
                }

                int ph = p.Handle;
                if (p.IsDead)
                {
                    // First frame seen dead: the blip goes and the kill is credited if the player
                    // caused it. The vehicle's crew count goes down here, which is why later
                    // forgets pass false.
                    if (!_pedDeathTime.ContainsKey(ph))
                    {
                        _pedDeathTime[ph] = now;
                        RemovePedBlip(ph);
                        if (WasKilledByPlayerOrVehicle(p))
                        {
                            if (!IsAlliedPedHandle(ph)) RegisterPlayerKill(ph);
                            try { Function.Call(unchecked((Hash)(-6400501506836665158L)), p.Handle); } catch { }
                        }
                        int crewVeh;
                        if (_pedToVeh.TryGetValue(ph, out crewVeh) && _vehAliveCrewCount.ContainsKey(crewVeh))
                            _vehAliveCrewCount[crewVeh] = Math.Max(0, _vehAliveCrewCount[crewVeh] - 1);
                    }
                    else if (now - _pedDeathTime[ph] >= DeathDespawnDelayMs)
                    {
                        // The death was already subtracted from the crew count on its first frame,
                        // so no second decrement.
                        ForgetPed(ph, false);
                        QueueDelete(p);
                        _peds.RemoveAt(i);
                    }
                    continue;
                }

                // Peds inside a vehicle show no blip of their own; the vehicle's blip stands for
                // them.
                if (p.IsInVehicle()) RemovePedBlip(ph);
                else EnsurePedBlip(p);

                Vehicle pveh = p.CurrentVehicle;
                // Driver-only logic. Any one of several conditions can send the crew out on foot:
                // stuck near an on-foot player, inside the disembark distance, no progress for a
                // while, or a player away from roads.
                bool isDriver = pveh != null && pveh.Exists() && p.IsInVehicle() && pveh.Driver == p;
                if (isDriver)
                {
                    int vh = pveh.Handle;
                    float dist = pveh.Position.DistanceTo(playerPos);
                    float disembark;
                    // A vehicle without its own disembark distance uses the primary faction's
                    // value.
                    if (!_vehDisembarkDist.TryGetValue(vh, out disembark)) disembark = _faction.Behavior.DisembarkDistance;
                    int spawnedAt;
                    bool justSpawned = _vehSpawnTime.TryGetValue(vh, out spawnedAt) && now - spawnedAt < 3000;

                    //  player on foot nearby and vehicle stuck : crew gets out
                    if (!player.IsInVehicle() && !justSpawned && dist <= 90f)
                    {
                        // A vehicle within 90 m of an on-foot player that stays under 2.5 m/s for
                        // 2.5 s is treated as stuck.
                        if (pveh.Speed < 2.5f)
                        {
                            int slowSince;
                            if (!_vehSlowSince.TryGetValue(vh, out slowSince))
                            {
                                _vehSlowSince[vh] = now;
                                slowSince = now;
                            }
                            if (now - slowSince >= 2500) DeployCrew(pveh);
                        }
                        else
                        {
                            _vehSlowSince.Remove(vh);
                        }
                    }
                    else
                    {
                        _vehSlowSince.Remove(vh);
                    }

                    // Inside the disembark distance the crew gets out, and the chase retasks below
                    // are skipped.
                    if (dist <= disembark && !justSpawned)
                    {
                        DeployCrew(pveh);
                    }
                    else
                    {
                        int lastRetask;
                        if (!_driverLastRetask.TryGetValue(ph, out lastRetask)) lastRetask = 0;
                        if (now - lastRetask >= RetaskIntervalMs)
                        {
                            RetaskDriverChase(p, pveh, player);
                            _driverLastRetask[ph] = now;
                        }

                        float lastDist;
                        // The first sample only sets the baseline. The baseline moves only when
                        // the driver gets at least ProgressEpsilon closer; otherwise the time
                        // since the last progress counts toward a forced disembark.
                        if (!_driverLastDist.TryGetValue(ph, out lastDist))
                        {
                            _driverLastDist[ph] = dist;
                            _driverLastProgress[ph] = now;
                        }
                        else if (lastDist - dist >= ProgressEpsilon)
                        {
                            _driverLastDist[ph] = dist;
                            _driverLastProgress[ph] = now;
                        }
                        else
                        {
                            int lastProgress;
                            if (!_driverLastProgress.TryGetValue(ph, out lastProgress)) lastProgress = now;
                            if (now - lastProgress >= NoProgressDisembarkMs && dist <= ForcedDisembarkMaxDistance)
                                DeployCrew(pveh);
                        }

                        Vector3 roadPos;
                        // Also checked every frame for each driver, so several drivers can deploy
                        // at once when the player is away from roads.
                        if (!justSpawned && IsPlayerFarFromRoad(playerPos, OffroadPlayerThreshold, out roadPos) && dist <= OffroadDisembarkVehicleDist)
                            DeployCrew(pveh);
                    }
                }

                //  allies fight the nearest enemy
                if (IsAlliedPedHandle(ph) && !isDriver)
                {
                    // Allied peds that are not driving look for the nearest hostile within 250 m
                    // every 3 s.
                    int lastAlly;
                    if (!_allyRetask.TryGetValue(ph, out lastAlly)) lastAlly = 0;
                    if (now - lastAlly >= 3000)
                    {
                        _allyRetask[ph] = now;
                        Ped foe = FindNearestEnemyPed(p, 250f);
                        if (foe != null)
                        {
                            try { Function.Call(Hash.TASK_COMBAT_PED, p.Handle, foe.Handle, 0, 16); } catch { }
                        }
                    }
                }

                //  enemy foot squads : patrol while searching, otherwise attack
                if (!IsAlliedPedHandle(ph) && _pedToSquad.ContainsKey(ph) && !p.IsInVehicle())
                {
                    // Hostile foot-squad peds get new orders every 5 s: walk to a patrol point
                    // while searching, otherwise fight the player.
                    int lastOrder;
                    if (!_driverLastRetask.TryGetValue(ph, out lastOrder)) lastOrder = 0;
                    if (now - lastOrder >= 5000)
                    {
                        _driverLastRetask[ph] = now;
                        try
                        {
                            if (_searching)
                            {
                                Vector3 pt = GetPatrolTarget(ph, now, false);
                                Function.Call(Hash.TASK_FOLLOW_NAV_MESH_TO_COORD, p.Handle, pt.X, pt.Y, pt.Z, 2f, -1, 3f, false, 0f);
                            }
                            else
                            {
                                Function.Call(Hash.TASK_COMBAT_PED, p.Handle, player.Handle, 0, 16);
                            }
                        }
                        catch { }
                    }
                }

                // Distance purges ignore the crew count, and a living ped is passed with decrement
                // so its vehicle's count stays correct.
                if (p.Position.DistanceTo(playerPos) > PedPurgeDistance)
                {
                    ForgetPed(ph, true);
                    QueueDelete(p);
                    _peds.RemoveAt(i);
                }
            }

            //  Vehicles
            for (int i = _vehs.Count - 1; i >= 0; i--)
            {
                Vehicle v = _vehs[i];
                if (v == null || !v.Exists())
                {
                    if (v != null) ForgetVehicle(v.Handle);
                    _vehs.RemoveAt(i);
                    continue;
                }

                int vh = v.Handle;
                // Any vehicle the player sits in once is marked as claimed for as long as it is
                // tracked.
                Vehicle playerVeh = player.IsInVehicle() ? player.CurrentVehicle : null;
                if (playerVeh != null && playerVeh.Exists() && playerVeh.Handle == vh) _playerClaimedVehicles.Add(vh);

                if (v.IsDead)
                {
                    // First frame seen destroyed: the blip goes. A destruction by the player
                    // counts toward the session stats for either side, but money and score come at
                    // 1.5 times a kill only for hostile vehicles.
                    if (!_vehDeathTime.ContainsKey(vh))
                    {
                        _vehDeathTime[vh] = now;
                        RemoveVehBlip(vh);
                        if (WasVehicleDestroyedByPlayer(v))
                        {
                            CurrentStats.VehiclesDestroyed++;
                            if (!IsAlliedVehHandle(vh))
                                AwardEconomy((int)(MoneyPerKill * CurrentStar * 1.5f), (int)(ScorePerKill * CurrentStar * 1.5f));
                        }
                    }
                    else if (now - _vehDeathTime[vh] >= DeathDespawnDelayMs)
                    {
                        ForgetVehicle(vh);
                        QueueDelete(v);
                        _vehs.RemoveAt(i);
                    }
                    continue;
                }

                int crew = 0;
                int counted;
                if (_vehAliveCrewCount.TryGetValue(vh, out counted)) crew = counted;

                // Shows the vehicle blip only while at least one living crew member is still
                // inside; roadblocks count when any crew is alive.
                bool crewAboard = false;
                HashSet<int> members;
                if (crew > 0 && _vehToPeds.TryGetValue(vh, out members) && members != null)
                {
                    foreach (int mh in members)
                    {
                        Ped m = FindPedByHandle(mh);
                        if (m != null && m.Exists() && !m.IsDead && m.IsInVehicle(v)) { crewAboard = true; break; }
                    }
                }
                bool mannedRoadblock = _roadblockVehs.Contains(vh) && crew > 0;
                if (crewAboard || mannedRoadblock) EnsureVehBlip(v);
                else RemoveVehBlip(vh);

                // With the player on foot, a vehicle that still has crew but no living driver
                // within 90 m sends its crew out, since nobody is left to drive it.
                if (crew > 0 && !player.IsInVehicle())
                {
                    bool driverAlive = v.Driver != null && v.Driver.Exists() && !v.Driver.IsDead;
                    if (!driverAlive && v.Position.DistanceTo(playerPos) <= 90f) DeployCrew(v);
                }

                // For a living vehicle, _vehEmptySince times how long it has had no living crew.
                // It is cleared again once crew returns or the player claims the vehicle, so empty
                // units despawn DeathDespawnDelayMs after their last crew member dies.
                if (crew <= 0)
                {
                    // A claimed vehicle is never timed for the empty despawn.
                    if (_playerClaimedVehicles.Contains(vh))
                    {
                        _vehEmptySince.Remove(vh);
                    }
                    else if (!_vehEmptySince.ContainsKey(vh))
                    {
                        _vehEmptySince[vh] = now;
                    }
                    else if (now - _vehEmptySince[vh] >= DeathDespawnDelayMs)
                    {
                        ForgetVehicle(vh);
                        QueueDelete(v);
                        _vehs.RemoveAt(i);
                        continue;
                    }
                }
                else
                {
                    _vehEmptySince.Remove(vh);
                }

                // Distance purges apply to living vehicles with or without crew.
                if (v.Exists() && v.Position.DistanceTo(playerPos) > VehPurgeDistance)
                {
                    ForgetVehicle(vh);
                    QueueDelete(v);
                    _vehs.RemoveAt(i);
                }
            }

            // Kept in step every frame so the HUD and summary see the live time.
            CurrentStats.SurviveTime = GetCurrentElapsed();
        }

        private void ForgetPed(int pedHandle, bool decrementCrew)
        {
            int vh;
            if (_pedToVeh.TryGetValue(pedHandle, out vh))
            {
                HashSet<int> members;
                if (_vehToPeds.TryGetValue(vh, out members) && members != null) members.Remove(pedHandle);
                _pedToVeh.Remove(pedHandle);
                if (decrementCrew && !_pedDeathTime.ContainsKey(pedHandle) && _vehAliveCrewCount.ContainsKey(vh))
                    _vehAliveCrewCount[vh] = Math.Max(0, _vehAliveCrewCount[vh] - 1);
            }
            int sid;
            if (_pedToSquad.TryGetValue(pedHandle, out sid))
            {
                _pedToSquad.Remove(pedHandle);
                bool squadLeft = false;
                foreach (KeyValuePair<int, int> kv in _pedToSquad)
                {
                    if (kv.Value == sid) { squadLeft = true; break; }
                }
                if (!squadLeft)
                {
                    _squadFaction.Remove(sid);
                    _squadPreset.Remove(sid);
                }
            }
            _pedDeathTime.Remove(pedHandle);
            _pedToPresetIdx.Remove(pedHandle);
            _driverLastRetask.Remove(pedHandle);
            _driverLastDist.Remove(pedHandle);
            _driverLastProgress.Remove(pedHandle);
            _driverApproachOffset.Remove(pedHandle);
            _allyRetask.Remove(pedHandle);
            _patrolTarget.Remove(pedHandle);
            _patrolUntil.Remove(pedHandle);
            RemovePedBlip(pedHandle);
        }

        private void ForgetVehicle(int vehHandle)
        {
            _vehDeathTime.Remove(vehHandle);
            _vehEmptySince.Remove(vehHandle);
            _vehAliveCrewCount.Remove(vehHandle);
            _vehToPeds.Remove(vehHandle);
            _vehToPresetIdx.Remove(vehHandle);
            _vehToFactionIdx.Remove(vehHandle);
            _playerClaimedVehicles.Remove(vehHandle);
            _vehDisembarkDist.Remove(vehHandle);
            _vehCrewDeployed.Remove(vehHandle);
            _vehSpawnTime.Remove(vehHandle);
            _vehSlowSince.Remove(vehHandle);
            _patrolTarget.Remove(vehHandle);
            _patrolUntil.Remove(vehHandle);
            _roadblockVehs.Remove(vehHandle);
            RemoveVehBlip(vehHandle);
        }

        private void EnsurePedBlip(Ped p)
        {
            // Does nothing if a blip already exists, so it can be called every frame. The colour
            // and name come from the ped's faction, and the blip is shown short-range at a small
            // scale.
            if (p == null || !p.Exists() || _pedBlips.ContainsKey(p.Handle)) return;
            try
            {
                FactionConfig fac = FactionOfPed(p.Handle);
                Blip b = p.AddBlip();
                if (b == null) return;
                Function.Call(Hash.SET_BLIP_COLOUR, b.Handle, fac.BlipColorId);
                Function.Call(Hash.SET_BLIP_SCALE, b.Handle, 0.65f);
                Function.Call(Hash.SET_BLIP_AS_SHORT_RANGE, b.Handle, true);
                try { Function.Call((Hash)1374300214002618081L, b.Handle, true); } catch { }
                try { b.Name = fac.DisplayName; } catch { }
                _pedBlips[p.Handle] = b;
            }
            catch { }
        }

        private void RemovePedBlip(int pedHandle)
        {
            Blip b;
            if (!_pedBlips.TryGetValue(pedHandle, out b)) return;
            try { if (b != null && b.Exists()) b.Delete(); } catch { }
            _pedBlips.Remove(pedHandle);
        }

        private void EnsureVehBlip(Vehicle v)
        {
            // Vehicle counterpart of EnsurePedBlip, drawn at a larger scale.
            if (v == null || !v.Exists() || _vehBlips.ContainsKey(v.Handle)) return;
            try
            {
                FactionConfig fac = FactionOfVeh(v.Handle);
                Blip b = v.AddBlip();
                if (b == null) return;
                Function.Call(Hash.SET_BLIP_COLOUR, b.Handle, fac.BlipColorId);
                Function.Call(Hash.SET_BLIP_SCALE, b.Handle, 0.85f);
                Function.Call(Hash.SET_BLIP_AS_SHORT_RANGE, b.Handle, true);
                try { Function.Call((Hash)1374300214002618081L, b.Handle, true); } catch { }
                try { b.Name = fac.DisplayName; } catch { }
                _vehBlips[v.Handle] = b;
            }
            catch { }
        }

        private void RemoveVehBlip(int vehHandle)
        {
            Blip b;
            if (!_vehBlips.TryGetValue(vehHandle, out b)) return;
            try { if (b != null && b.Exists()) b.Delete(); } catch { }
            _vehBlips.Remove(vehHandle);
        }

        private void PruneRecentSpawns()
        {
            int now = Game.GameTime;
            for (int i = _recentSpawnTime.Count - 1; i >= 0; i--)
            {
                if (now - _recentSpawnTime[i] > 30000)
                {
                    _recentSpawnTime.RemoveAt(i);
                    _recentSpawnPos.RemoveAt(i);
                }
            }
        }

        private int GetLiveUnitCountOfPreset(int facIdx, int presetIdx)
        {
            int count = 0;
            for (int i = 0; i < _vehs.Count; i++)
            {
                Vehicle v = _vehs[i];
                if (v == null || !v.Exists() || v.IsDead) continue;
                int pi;
                if (!_vehToPresetIdx.TryGetValue(v.Handle, out pi) || pi != presetIdx) continue;
                int f;
                if (!_vehToFactionIdx.TryGetValue(v.Handle, out f)) f = 0;
                int crew;
                if (f == facIdx && _vehAliveCrewCount.TryGetValue(v.Handle, out crew) && crew > 0) count++;
            }
            return count;
        }

        private int GetLiveSquadCountOfPreset(int facIdx, int presetIdx)
        {
            HashSet<int> squads = new HashSet<int>();
            for (int i = 0; i < _peds.Count; i++)
            {
                Ped p = _peds[i];
                if (p == null || !p.Exists() || p.IsDead) continue;
                int sid, f, pi;
                if (_pedToSquad.TryGetValue(p.Handle, out sid) && _squadFaction.TryGetValue(sid, out f) && f == facIdx
                    && _squadPreset.TryGetValue(sid, out pi) && pi == presetIdx)
                    squads.Add(sid);
            }
            return squads.Count;
        }

        private int CountAlive(int facIdx, int presetIdx)
        {
            if (!Fac(facIdx).Units[presetIdx].OnFoot) return GetLiveUnitCountOfPreset(facIdx, presetIdx);
            return GetLiveSquadCountOfPreset(facIdx, presetIdx);
        }

        public void ForceSpawnUnit()
        {
            int result = TrySpawnOneUnit(null);
            if (result == 0)
            {
                UI(Loc.F("CORE_COMP_FULL", CurrentStar));
                return;
            }
            if (result < 0) UI(Loc.T("CORE_SPAWN_NONE"));
        }

        //  1 = spawned, 0 = composition full, -1 = failed
        private int TrySpawnOneUnit(List<Vector3> taken)
        {
            try
            {
                // Collects each eligible preset of each faction that is below its target. One is
                // picked with the missing counts as weights, and foot presets become a squad. A
                // vehicle preset spawns a lead vehicle plus followers: the group size is random
                // from GroupSpawn to GroupSpawnMax inclusive, capped by the missing count.
                // Followers that fail to spawn are ignored.
                int star = CurrentStar - 1;
                int nF = GangWar ? 2 : 1;
                bool onFoot = !Game.Player.Character.IsInVehicle();
                List<int> candFac = new List<int>();
                List<int> candPreset = new List<int>();
                List<int> candMissing = new List<int>();
                for (int f = 0; f < nF; f++)
                {
                    FactionConfig fc = Fac(f);
                    for (int i = 0; i < fc.Units.Count; i++)
                    {
                        UnitPreset u = fc.Units[i];
                        if (u.CountByStar == null || star >= u.CountByStar.Length) continue;
                        if (u.SpeedChaseOnly && !_speedChaseActive) continue;
                        if (u.OnFoot && !onFoot) continue;
                        int tgt = EffectiveTarget(f, u.CountByStar[star]);
                        if (tgt <= 0) continue;
                        int missing = tgt - CountAlive(f, i);
                        if (missing > 0)
                        {
                            candFac.Add(f);
                            candPreset.Add(i);
                            candMissing.Add(missing);
                        }
                    }
                }
                if (candFac.Count == 0) return 0;

                int pick = Util.WeightedIndex(_rng, candMissing);
                int facIdx = candFac[pick];
                int presetIdx = candPreset[pick];
                UnitPreset preset = Fac(facIdx).Units[presetIdx];
                if (preset.OnFoot) return SpawnFootSquad(facIdx, presetIdx) ? 1 : -1;

                int group = preset.GroupSpawn;
                if (preset.GroupSpawnMax > preset.GroupSpawn) group = _rng.Next(preset.GroupSpawn, preset.GroupSpawnMax + 1);
                int count = Math.Max(1, Math.Min(group, candMissing[pick]));

                Vector3 leadPos;
                float leadHeading;
                if (!SpawnUnitCore(facIdx, presetIdx, taken, false, Vector3.Zero, 0f, out leadPos, out leadHeading)) return -1;

                //  convoy : followers line up behind the lead vehicle
                float rad = leadHeading * (float)Math.PI / 180f;
                // Unit vector pointing behind a vehicle with this heading in degrees, so followers
                // line up at 10, 20 and more metres back.
                Vector3 back = new Vector3((float)Math.Sin(rad), -(float)Math.Cos(rad), 0f);
                for (int n = 1; n < count; n++)
                {
                    Vector3 pos = leadPos + back * (10f * n);
                    Vector3 usedPos;
                    float usedHeading;
                    SpawnUnitCore(facIdx, presetIdx, taken, true, pos, leadHeading, out usedPos, out usedHeading);
                }
                return 1;
            }
            catch (Exception ex)
            {
                UI("Spawn failed: " + ex.Message);
                return -1;
            }
        }

        private bool SpawnUnitCore(int facIdx, int presetIdx, List<Vector3> taken, bool useFixedPose, Vector3 fixedPos, float fixedHeading, out Vector3 usedPos, out float usedHeading)
        {
            usedPos = Vector3.Zero;
            usedHeading = 0f;
            FactionConfig fac = Fac(facIdx);
            UnitPreset preset = fac.Units[presetIdx];
            Ped player = Game.Player.Character;

            Vector3 pos;
            float heading;
            if (useFixedPose)
            {
                pos = fixedPos;
                heading = fixedHeading;
            }
            else
            {
                PruneRecentSpawns();
                List<Vector3> avoid = new List<Vector3>(_recentSpawnPos);
                if (taken != null) avoid.AddRange(taken);
                // While searching, spawns are placed just outside the zone around the search
                // center instead of around the player.
                Vector3 basePos = _searching ? _searchCenter : player.Position;
                float min = _searching ? SearchRadius : MinSpawnDistance;
                float max = _searching ? SearchRadius + 140f : MaxSpawnDistance;
                if (!TryGetRoadPoseWithinDistance(basePos, player.ForwardVector, min, max, out pos, out heading, avoid, BatchMinSeparation, SideSignFor(facIdx)))
                    return false;
            }

            if (preset.VehicleModels == null || preset.VehicleModels.Count == 0) return false;
            string modelName = Util.Pick(_rng, preset.VehicleModels);
            Model model = new Model(modelName);
            if (!model.IsInCdImage || !model.IsVehicle) return false;
            if (!model.IsLoaded)
            {
                model.Request();
                return false;
            }

            Vehicle veh = World.CreateVehicle(model, pos, 0f);
            model.MarkAsNoLongerNeeded();
            if (veh == null || !veh.Exists()) return false;
            veh.Heading = heading;
            try { Function.Call(Hash.SET_VEHICLE_ON_GROUND_PROPERLY, veh.Handle); } catch { }

            VehicleVisuals vis = preset.Visuals;
            if (preset.VisualVariants != null && preset.VisualVariants.Count > 0) vis = Util.Pick(_rng, preset.VisualVariants);
            ApplyVehicleVisuals(veh, vis);
            ApplyPerformanceBoosts(veh, preset.Performance, fac);
            veh.IsPersistent = true;
            veh.IsEngineRunning = true;
            veh.NeedsToBeHotwired = false;

            _vehs.Add(veh);
            int vh = veh.Handle;
            _vehToPeds[vh] = new HashSet<int>();
            _vehToPresetIdx[vh] = presetIdx;
            _vehToFactionIdx[vh] = facIdx;
            _vehAliveCrewCount[vh] = 0;
            _vehDeathTime.Remove(vh);
            _vehSpawnTime[vh] = Game.GameTime;
            _recentSpawnPos.Add(pos);
            _recentSpawnTime.Add(Game.GameTime);
            // Per-vehicle spread of 1.2 to 2.0 times the faction's distance, so vehicles arriving
            // together stop at different ranges.
            _vehDisembarkDist[vh] = fac.Behavior.DisembarkDistance * (1.2f + (float)_rng.NextDouble() * 0.8f);
            if (taken != null) taken.Add(pos);

            int passengers = Function.Call<int>(Hash.GET_VEHICLE_MAX_NUMBER_OF_PASSENGERS, veh.Handle);
            // One driver plus the seats reported by the game, limited by the preset's occupants
            // and at least 1. For example, 3 passenger seats and a preset of 6 give 4 occupants.
            int occupants = Math.Min(Math.Max(1, 1 + Math.Max(0, passengers)), Math.Max(1, preset.Occupants));

            if (AddCrewMember(veh, facIdx, presetIdx, true) == null)
            {
                ForgetVehicle(vh);
                SafeDelete(veh);
                _vehs.Remove(veh);
                return false;
            }
            // Passengers are added later, one per tick, and are dropped if not seated within 10 s.
            if (occupants > 1)
            {
                _pendingCrews.Add(new PendingCrew
                {
                    Veh = veh,
                    FactionIdx = facIdx,
                    PresetIdx = presetIdx,
                    Remaining = occupants - 1,
                    Deadline = Game.GameTime + 10000
                });
            }

            try
            {
                if (preset.Siren)
                {
                    Function.Call(Hash.SET_VEHICLE_SIREN, veh.Handle, true);
                    Function.Call((Hash)2301065097431137522L, veh.Handle, true);
                    if (preset.MuteSiren) Function.Call(unchecked((Hash)(-2880880930286931340L)), veh.Handle, true);
                }
            }
            catch { }

            float speed = Util.MphToMS(SpawnSpeedMph);
            try { Function.Call(Hash.SET_VEHICLE_FORWARD_SPEED, veh.Handle, speed); } catch { }
            // Both the native forward speed and the velocity are set, so the vehicle enters at
            // SpawnSpeedMph.
            veh.Velocity = veh.ForwardVector * speed;

            if (ShowSpawnDebug) UI("Spawn: " + preset.Name + " [" + modelName + "] (" + occupants.ToString() + " ennemis)");

            usedPos = pos;
            usedHeading = heading;
            return true;
        }

        private bool SpawnFootSquad(int facIdx, int presetIdx)
        {
            UnitPreset preset = Fac(facIdx).Units[presetIdx];
            Ped player = Game.Player.Character;
            Vector3 center;
            int side = SideSignFor(facIdx);
            if (_searching)
            {
                if (!TryGetZoneGroundPoint(out center, side)) return false;
            }
            else if (!TryGetFootPoseNearPlayer(player, 45f, 85f, out center, side))
            {
                return false;
            }

            int squadId = _nextSquadId++;
            _squadFaction[squadId] = facIdx;
            _squadPreset[squadId] = presetIdx;
            int size = Math.Max(1, preset.Occupants);
            if (AddFootMember(facIdx, presetIdx, squadId, center) == null)
            {
                _squadFaction.Remove(squadId);
                _squadPreset.Remove(squadId);
                return false;
            }
            if (size > 1)
            {
                _pendingSquads.Add(new PendingSquad
                {
                    FactionIdx = facIdx,
                    PresetIdx = presetIdx,
                    SquadId = squadId,
                    Remaining = size - 1,
                    Deadline = Game.GameTime + 10000,
                    Center = center
                });
            }
            if (ShowSpawnDebug) UI("Spawn a pied: " + preset.Name + " (" + size.ToString() + ")");
            return true;
        }

        private Ped AddFootMember(int facIdx, int presetIdx, int squadId, Vector3 center)
        {
            UnitPreset preset = Fac(facIdx).Units[presetIdx];
            Ped player = Game.Player.Character;
            string modelName = PickPedModel(preset);
            Model model = new Model(modelName);
            if (!model.IsInCdImage) return null;
            if (!model.IsLoaded)
            {
                model.Request();
                return null;
            }
            Vector3 jitter = new Vector3((float)(_rng.NextDouble() * 2.0 - 1.0) * 3f, (float)(_rng.NextDouble() * 2.0 - 1.0) * 3f, 0f);
            Ped ped = World.CreatePed(model, center + jitter, 0f);
            model.MarkAsNoLongerNeeded();
            if (ped == null || !ped.Exists()) return null;

            SetupEnemy(ped, preset, facIdx);
            GiveWeightedGun(ped, preset);
            if (IsAllied(facIdx))
                Function.Call(Hash.TASK_COMBAT_HATED_TARGETS_AROUND_PED, ped.Handle, 200f, 0);
            else
                Function.Call(Hash.TASK_COMBAT_PED, ped.Handle, player.Handle, 0, 16);

            int ph = ped.Handle;
            _peds.Add(ped);
            _pedToSquad[ph] = squadId;
            _pedToPresetIdx[ph] = presetIdx;
            return ped;
        }

        //  one squad member per tick
        private void ProcessPendingSquads(int now)
        {
            // Walks from the end and adds at most one member per tick in total. Expired or
            // finished entries are removed as they are met, and the loop stops at the first entry
            // that still needs members.
            if (_pendingSquads.Count == 0) return;
            for (int i = _pendingSquads.Count - 1; i >= 0; i--)
            {
                PendingSquad ps = _pendingSquads[i];
                if (ps.Remaining <= 0 || now > ps.Deadline)
                {
                    _pendingSquads.RemoveAt(i);
                    continue;
                }
                if (AddFootMember(ps.FactionIdx, ps.PresetIdx, ps.SquadId, ps.Center) != null) ps.Remaining--;
                if (ps.Remaining > 0) break;
                _pendingSquads.RemoveAt(i);
                return;
            }
        }

        private bool TryGetFootPoseNearPlayer(Ped player, float min, float max, out Vector3 pos, int sideSign)
        {
            Vector3 playerPos = player.Position;
            Vector3 camDir = GameplayCamera.Direction;
            camDir.Z = 0f;
            float len = (float)Math.Sqrt(camDir.X * camDir.X + camDir.Y * camDir.Y);
            if (len > 0.001f)
            {
                camDir.X /= len;
                camDir.Y /= len;
            }

            for (int attempt = 0; attempt < 24; attempt++)
            {
                float dist = min + (float)_rng.NextDouble() * (max - min);
                float ang = sideSign != 0 ? (float)PickSpawnAngle(sideSign) : (float)(_rng.NextDouble() * Math.PI * 2.0);
                Vector3 dir = new Vector3((float)Math.Cos(ang), (float)Math.Sin(ang), 0f);
                float facing = dir.X * camDir.X + dir.Y * camDir.Y;
                //  prefer points outside the camera view
                if (sideSign == 0 && attempt < 18 && facing > 0.25f) continue;

                Vector3 raw = playerPos + dir * dist;
                OutputArgument og = new OutputArgument();
                bool ok = false;
                try { ok = Function.Call<bool>(Hash.GET_SAFE_COORD_FOR_PED, raw.X, raw.Y, raw.Z, true, og, 16); }
                catch { ok = false; }
                if (!ok) continue;

                Vector3 safe = og.GetResult<Vector3>();
                float d = safe.DistanceTo(playerPos);
                if (d < 32f || d > max * 1.4f) continue;

                bool occupied = false;
                try { occupied = Function.Call<bool>(unchecked((Hash)(-2072401458791870497L)), safe.X, safe.Y, safe.Z + 1f, 1.5f); }
                catch { occupied = false; }
                if (occupied && attempt < 22) continue;
                if (attempt < 22 && HasClearLosToPlayer(safe, playerPos)) continue;

                pos = safe;
                return true;
            }

            Vector3 road = World.GetNextPositionOnStreet(playerPos - camDir * ((min + max) * 0.5f));
            if (road != Vector3.Zero && road.DistanceTo(playerPos) >= 32f)
            {
                pos = road;
                return true;
            }
            pos = Vector3.Zero;
            return false;
        }

        private bool HasClearLosToPlayer(Vector3 spawnPos, Vector3 playerPos)
        {
            try
            {
                Vector3 from = new Vector3(spawnPos.X, spawnPos.Y, spawnPos.Z + 1f);
                Vector3 to = new Vector3(playerPos.X, playerPos.Y, playerPos.Z + 1f);
                RaycastResult hit = World.Raycast(from, to, IntersectFlags.Map | IntersectFlags.Objects, null);
                if (hit.DidHit && hit.HitPosition.DistanceTo(to) > 2f) return false;
                return true;
            }
            catch
            {
                return false;
            }
        }

        private string PickPedModel(UnitPreset preset)
        {
            List<string> models = preset.PedModels;
            if (preset.PedModelsFromStar != null && preset.PedModelsFromStar.Count > 0
                && preset.PedModelsFromStarLevel > 0 && CurrentStar >= preset.PedModelsFromStarLevel)
                models = preset.PedModelsFromStar;
            if (models == null || models.Count == 0) return "g_m_y_lost_01";
            return Util.Pick(_rng, models);
        }

        private int PickGroundPreset(int facIdx)
        {
            int star = CurrentStar - 1;
            FactionConfig fc = Fac(facIdx);
            List<int> candidates = new List<int>();
            for (int i = 0; i < fc.Units.Count; i++)
            {
                UnitPreset u = fc.Units[i];
                if (u.OnFoot || u.SpeedChaseOnly) continue;
                if (u.VehicleModels == null || u.VehicleModels.Count == 0) continue;
                if (u.CountByStar == null || star >= u.CountByStar.Length || u.CountByStar[star] <= 0) continue;
                candidates.Add(i);
            }
            if (candidates.Count == 0) return -1;
            return candidates[_rng.Next(candidates.Count)];
        }

        //  -  ROADBLOCK : two vehicles across the road ahead of the player  -
        private bool TrySpawnRoadblock(Ped player, Vehicle pveh)
        {
            // Roadblocks always use faction 0. The road node is looked for 150 m ahead along the
            // player's movement, or along the car's facing below 3 m/s, and must end 75 to 320 m
            // away. Two vehicles are set across the road, 2.6 m either side of the node and turned
            // 90 degrees, with two peds in front of each. The roadblock counts as placed only if
            // at least one ped spawned.
            try
            {
                int presetIdx = PickGroundPreset(0);
                if (presetIdx < 0) return false;

                Vector3 vel = pveh.Velocity;
                vel.Z = 0f;
                float speed = (float)Math.Sqrt(vel.X * vel.X + vel.Y * vel.Y);
                Vector3 dir = speed > 3f ? new Vector3(vel.X / speed, vel.Y / speed, 0f) : pveh.ForwardVector;
                Vector3 ahead = player.Position + dir * 150f;

                OutputArgument nodePos = new OutputArgument();
                OutputArgument nodeHeading = new OutputArgument();
                if (!Function.Call<bool>(Hash.GET_CLOSEST_VEHICLE_NODE_WITH_HEADING, ahead.X, ahead.Y, ahead.Z, nodePos, nodeHeading, 1, 3f, 0))
                    return false;
                Vector3 node = nodePos.GetResult<Vector3>();
                float roadHeading = nodeHeading.GetResult<float>();
                float dist = node.DistanceTo(player.Position);
                if (dist < 75f || dist > 320f) return false;

                FactionConfig fac = Fac(0);
                UnitPreset preset = fac.Units[presetIdx];
                string modelName = Util.Pick(_rng, preset.VehicleModels);
                Model model = new Model(modelName);
                if (!model.IsInCdImage || !model.IsVehicle) return false;
                if (!model.IsLoaded)
                {
                    model.Request();
                    return false;
                }

                float rad = roadHeading * (float)Math.PI / 180f;
                // along matches the road heading's forward direction, and across is its right-hand
                // perpendicular.
                Vector3 along = new Vector3((float)(-Math.Sin(rad)), (float)Math.Cos(rad), 0f);
                Vector3 across = new Vector3((float)Math.Cos(rad), (float)Math.Sin(rad), 0f);
                int spawnedPeds = 0;
                for (int n = 0; n < 2; n++)
                {
                    Vector3 vpos = node + across * (n == 0 ? -2.6f : 2.6f);
                    Vehicle v = World.CreateVehicle(model, vpos, 0f);
                    if (v == null || !v.Exists()) continue;
                    v.Heading = roadHeading + 90f;
                    try { Function.Call(Hash.SET_VEHICLE_ON_GROUND_PROPERLY, v.Handle); } catch { }
                    VehicleVisuals vis = preset.Visuals;
                    if (preset.VisualVariants != null && preset.VisualVariants.Count > 0) vis = Util.Pick(_rng, preset.VisualVariants);
                    ApplyVehicleVisuals(v, vis);
                    ApplyPerformanceBoosts(v, preset.Performance, fac);
                    v.IsPersistent = true;
                    try { v.IsEngineRunning = false; } catch { }

                    _vehs.Add(v);
                    int vh = v.Handle;
                    _vehToPeds[vh] = new HashSet<int>();
                    _vehToPresetIdx[vh] = presetIdx;
                    _vehToFactionIdx[vh] = 0;
                    _vehAliveCrewCount[vh] = 0;
                    _vehDeathTime.Remove(vh);
                    _vehSpawnTime[vh] = Game.GameTime;
                    // Added to the deployed set at once, so DeployCrew never re-tasks these peds.
                    _vehCrewDeployed.Add(vh);
                    _roadblockVehs.Add(vh);

                    if (preset.Siren)
                    {
                        try
                        {
                            Function.Call(Hash.SET_VEHICLE_SIREN, v.Handle, true);
                            Function.Call((Hash)2301065097431137522L, v.Handle, true);
                        }
                        catch { }
                    }

                    for (int k = 0; k < 2; k++)
                    {
                        Vector3 ppos = vpos + along * 2.5f + across * (k == 0 ? -0.8f : 0.8f);
                        if (SpawnRoadblockPed(v, presetIdx, ppos, player) != null) spawnedPeds++;
                    }
                }
                if (spawnedPeds == 0) return false;

                UI(Loc.T("CORE_ROADBLOCK"));
                try { Function.Call(Hash.PLAY_SOUND_FRONTEND, -1, "Beep_Red", "DLC_HEIST_HACKING_SNAKE_SOUNDS", false); } catch { }
                return true;
            }
            catch (Exception ex)
            {
                if (ShowSpawnDebug) UI("Roadblock fail: " + ex.Message);
                return false;
            }
        }

        private Ped SpawnRoadblockPed(Vehicle veh, int presetIdx, Vector3 pos, Ped player)
        {
            UnitPreset preset = Fac(0).Units[presetIdx];
            string modelName = preset.PedModels != null && preset.PedModels.Count > 0 ? Util.Pick(_rng, preset.PedModels) : "g_m_y_lost_01";
            Model model = new Model(modelName);
            if (!model.IsInCdImage) return null;
            if (!model.IsLoaded)
            {
                model.Request();
                return null;
            }
            Ped ped = World.CreatePed(model, pos, 0f);
            if (ped == null || !ped.Exists()) return null;

            SetupEnemy(ped, preset, 0);
            GiveWeightedGun(ped, preset);
            try { Function.Call(Hash.TASK_COMBAT_PED, ped.Handle, player.Handle, 0, 16); } catch { }

            int vh = veh.Handle;
            int ph = ped.Handle;
            _peds.Add(ped);
            HashSet<int> members;
            if (!_vehToPeds.TryGetValue(vh, out members))
            {
                members = new HashSet<int>();
                _vehToPeds[vh] = members;
            }
            members.Add(ph);
            _pedToVeh[ph] = vh;
            _pedToPresetIdx[ph] = presetIdx;
            int crew;
            _vehAliveCrewCount.TryGetValue(vh, out crew);
            _vehAliveCrewCount[vh] = crew + 1;
            return ped;
        }

        private Ped AddCrewMember(Vehicle veh, int facIdx, int presetIdx, bool isDriver)
        {
            if (veh == null || !veh.Exists()) return null;
            UnitPreset preset = Fac(facIdx).Units[presetIdx];
            Ped player = Game.Player.Character;
            string modelName = PickPedModel(preset);
            int seat = isDriver ? -1 : GetFirstFreePassengerSeatIndex(veh);
            Ped ped = CreatePedAndWarpIntoSeat(veh, modelName, seat);
            if (ped == null || !ped.Exists()) return null;

            SetupEnemy(ped, preset, facIdx);
            GiveWeightedGun(ped, preset);
            Function.Call(Hash.SET_PED_CONFIG_FLAG, ped.Handle, 184, true);

            bool allied = IsAllied(facIdx);
            if (isDriver) RetaskDriverChase(ped, veh, player);
            else if (allied) Function.Call(Hash.TASK_COMBAT_HATED_TARGETS_AROUND_PED, ped.Handle, 200f, 0);
            else if (ped.IsInVehicle(veh)) ped.Task.VehicleShootAtPed(player);
            else Function.Call(Hash.TASK_COMBAT_PED, ped.Handle, player.Handle, 0, 16);

            int vh = veh.Handle;
            int ph = ped.Handle;
            _peds.Add(ped);
            HashSet<int> members;
            if (!_vehToPeds.TryGetValue(vh, out members))
            {
                members = new HashSet<int>();
                _vehToPeds[vh] = members;
            }
            members.Add(ph);
            _pedToVeh[ph] = vh;
            _pedToPresetIdx[ph] = presetIdx;
            int crew;
            _vehAliveCrewCount.TryGetValue(vh, out crew);
            _vehAliveCrewCount[vh] = crew + 1;
            return ped;
        }

        //  one crew member per tick
        private void ProcessPendingCrews(int now)
        {
            // Same one-per-tick pattern as ProcessPendingSquads. Entries whose vehicle is gone or
            // destroyed, or whose deadline has passed, are dropped.
            if (_pendingCrews.Count == 0) return;
            for (int i = _pendingCrews.Count - 1; i >= 0; i--)
            {
                PendingCrew pc = _pendingCrews[i];
                if (pc.Remaining <= 0 || pc.Veh == null || !pc.Veh.Exists() || pc.Veh.IsDead || now > pc.Deadline)
                {
                    _pendingCrews.RemoveAt(i);
                    continue;
                }
                if (AddCrewMember(pc.Veh, pc.FactionIdx, pc.PresetIdx, false) != null) pc.Remaining--;
                if (pc.Remaining > 0) break;
                _pendingCrews.RemoveAt(i);
                return;
            }
        }

        private void SetupEnemy(Ped ped, UnitPreset preset, int facIdx)
        {
            ped.IsPersistent = true;
            ped.KeepTaskWhenMarkedAsNoLongerNeeded = true;
            ped.Armor = preset.Armor;
            ped.Health = preset.Health;
            ped.Accuracy = preset.Accuracy;

            bool randomize = preset.RandomizeAppearance;
            // From NoRandomFromStar on, random looks give way to the default variation.
            if (preset.NoRandomFromStar > 0 && CurrentStar >= preset.NoRandomFromStar) randomize = false;
            if (randomize)
            {
                try
                {
                    Function.Call(Hash.SET_PED_RANDOM_COMPONENT_VARIATION, ped.Handle, 0);
                    Function.Call(Hash.SET_PED_RANDOM_PROPS, ped.Handle);
                }
                catch { }
            }
            else
            {
                try { Function.Call(Hash.SET_PED_DEFAULT_COMPONENT_VARIATION, ped.Handle); } catch { }
            }

            if (preset.ForcedComponents != null)
            {
                for (int i = 0; i < preset.ForcedComponents.Count; i++)
                {
                    PedComponentOverride c = preset.ForcedComponents[i];
                    try
                    {
                        int count = Function.Call<int>(Hash.GET_NUMBER_OF_PED_DRAWABLE_VARIATIONS, ped.Handle, c.ComponentId);
                        // Component and prop overrides outside the model's drawable count are
                        // skipped, not applied.
                        if (c.DrawableId < 0 || c.DrawableId >= count) continue;
                        Function.Call(Hash.SET_PED_COMPONENT_VARIATION, ped.Handle, c.ComponentId, c.DrawableId, c.TextureId, 0);
                    }
                    catch { }
                }
            }
            if (preset.ForcedProps != null)
            {
                for (int i = 0; i < preset.ForcedProps.Count; i++)
                {
                    PedPropOverride pr = preset.ForcedProps[i];
                    try
                    {
                        int count = Function.Call<int>(Hash.GET_NUMBER_OF_PED_PROP_DRAWABLE_VARIATIONS, ped.Handle, pr.PropId);
                        if (pr.DrawableId < 0 || pr.DrawableId >= count) continue;
                        Function.Call(Hash.SET_PED_PROP_INDEX, ped.Handle, pr.PropId, pr.DrawableId, pr.TextureId, true);
                    }
                    catch { }
                }
            }

            Function.Call(Hash.SET_PED_RELATIONSHIP_GROUP_HASH, ped.Handle, facIdx == 1 && _relGroupB != 0 ? _relGroupB : _relGroup);
            try { Function.Call(unchecked((Hash)(-5498390243159980195L)), ped.Handle, false, false); } catch { }

            // A preset without combat settings uses a default PedCombatTuning.
            PedCombatTuning combat = preset.Combat ?? new PedCombatTuning();
            Function.Call(Hash.SET_PED_COMBAT_RANGE, ped.Handle, combat.Range);
            Function.Call(Hash.SET_PED_SHOOT_RATE, ped.Handle, combat.ShootRate);
            Function.Call(Hash.SET_PED_COMBAT_ATTRIBUTES, ped.Handle, 2, combat.CanDoDrivebys);
            Function.Call(Hash.SET_PED_COMBAT_ATTRIBUTES, ped.Handle, 5, combat.CanFightArmedPeds);
            Function.Call(Hash.SET_PED_COMBAT_ATTRIBUTES, ped.Handle, 46, combat.AlwaysFight);
            Function.Call(Hash.SET_PED_COMBAT_ABILITY, ped.Handle, combat.Ability);
        }

        private void GiveWeightedGun(Ped ped, UnitPreset preset)
        {
            List<WeaponEntry> weapons = preset.Weapons;
            if (weapons == null || weapons.Count == 0)
            {
                ped.Weapons.Give(WeaponHash.Pistol, 150, true, true);
                return;
            }
            List<int> weights = new List<int>();
            for (int i = 0; i < weapons.Count; i++) weights.Add(weapons[i].Weight);
            WeaponEntry pick = weapons[Util.WeightedIndex(_rng, weights)];
            ped.Weapons.Give(pick.Hash, pick.Ammo, true, true);
            if (pick.Components != null)
            {
                for (int i = 0; i < pick.Components.Count; i++)
                {
                    try { Function.Call(Hash.GIVE_WEAPON_COMPONENT_TO_PED, ped.Handle, (uint)pick.Hash, pick.Components[i]); } catch { }
                }
            }
        }

        private void ApplyVehicleVisuals(Vehicle veh, VehicleVisuals vis)
        {
            if (veh == null || !veh.Exists() || vis == null) return;
            if (vis.ClearCustomPrimary) Function.Call(Hash.CLEAR_VEHICLE_CUSTOM_PRIMARY_COLOUR, veh.Handle);
            if (vis.ClearCustomSecondary) Function.Call(Hash.CLEAR_VEHICLE_CUSTOM_SECONDARY_COLOUR, veh.Handle);
            if (vis.PrimaryColorIndex >= 0 && vis.SecondaryColorIndex >= 0)
                Function.Call(Hash.SET_VEHICLE_COLOURS, veh.Handle, vis.PrimaryColorIndex, vis.SecondaryColorIndex);
            if (vis.PearlExtra >= 0)
                Function.Call(Hash.SET_VEHICLE_EXTRA_COLOURS, veh.Handle, vis.PearlExtra, vis.PearlExtra);
            if (vis.WindowTint != 0)
            {
                try { Function.Call(Hash.SET_VEHICLE_WINDOW_TINT, veh.Handle, vis.WindowTint); } catch { }
            }
            if (vis.Extras != null)
            {
                foreach (KeyValuePair<int, bool> kv in vis.Extras)
                {
                    //  the native takes "disable", the config stores "enabled"
                    try { Function.Call(Hash.SET_VEHICLE_EXTRA, veh.Handle, kv.Key, !kv.Value ? 1 : 0); } catch { }
                }
            }
        }

        private void ApplyPerformanceBoosts(Vehicle veh, VehiclePerformance perf, FactionConfig fac)
        {
            if (veh == null || !veh.Exists()) return;
            VehiclePerformance p = perf ?? new VehiclePerformance();
            if (fac == null) fac = _faction;

            float torque = p.TorqueScaleOverride > 0f ? p.TorqueScaleOverride : fac.TorqueScale;
            try { Function.Call(unchecked((Hash)(-5359763134852459813L)), veh.Handle, torque); } catch { }

            float topDelta = p.TorqueScaleOverride > 0f ? p.TopSpeedDelta
                : (fac.PowerScale > 1f ? 50f * (fac.PowerScale - 1f) : p.TopSpeedDelta);
            try { Function.Call(unchecked((Hash)(-7808228676691476136L)), veh.Handle, topDelta); } catch { }

            Function.Call(Hash.SET_VEHICLE_MOD_KIT, veh.Handle, 0);
            int mods = Function.Call<int>(Hash.GET_NUM_VEHICLE_MODS, veh.Handle, 11);
            if (mods > 0 && p.EngineStage == "max")
            {
                try { Function.Call(Hash.SET_VEHICLE_MOD, veh.Handle, 11, mods - 1, false); } catch { }
            }
            mods = Function.Call<int>(Hash.GET_NUM_VEHICLE_MODS, veh.Handle, 12);
            if (mods > 0 && p.BrakesStage == "max")
            {
                try { Function.Call(Hash.SET_VEHICLE_MOD, veh.Handle, 12, mods - 1, false); } catch { }
            }
        }

        private bool IsPlayerFarFromRoad(Vector3 playerPos, float threshold, out Vector3 nearestRoadPos)
        {
            OutputArgument og = new OutputArgument();
            bool ok = false;
            try { ok = Function.Call<bool>(Hash.GET_CLOSEST_VEHICLE_NODE, playerPos.X, playerPos.Y, playerPos.Z, og, 1, 3f, 0); }
            catch { ok = false; }
            if (ok)
            {
                nearestRoadPos = og.GetResult<Vector3>();
                return nearestRoadPos.DistanceTo(playerPos) > threshold;
            }
            nearestRoadPos = playerPos;
            return false;
        }

        private bool TryGetRoadPoseWithinDistance(Vector3 basePos, Vector3 fwd, float min, float max, out Vector3 outPos, out float outHeading, List<Vector3> avoid, float sep, int sideSign)
        {
            float minSq = min * min;
            float maxSq = max * max;
            float sepSq = sep * sep;
            for (int attempt = 0; attempt < 16; attempt++)
            {
                float dist = min + (float)_rng.NextDouble() * (max - min);
                float ang = (float)PickSpawnAngle(sideSign);
                Vector3 dir = new Vector3((float)Math.Cos(ang), (float)Math.Sin(ang), 0f);
                Vector3 road = World.GetNextPositionOnStreet(basePos + dir * dist);
                if (road == Vector3.Zero) continue;
                float dSq = road.DistanceToSquared(basePos);
                if (dSq < minSq || dSq > maxSq) continue;
                bool tooClose = false;
                if (avoid != null)
                {
                    for (int i = 0; i < avoid.Count; i++)
                    {
                        if (road.DistanceToSquared(avoid[i]) < sepSq) { tooClose = true; break; }
                    }
                }
                if (tooClose) continue;
                GetRoadAlignedPose(road, basePos - road, out outPos, out outHeading);
                return true;
            }

            //  fallback : road ahead, with looser distance bounds
            Vector3 ahead = World.GetNextPositionOnStreet(basePos + fwd * ((min + max) * 0.5f));
            if (ahead != Vector3.Zero)
            {
                float looseMin = min * 0.7f;
                float looseMax = max * 1.5f;
                float dSq = ahead.DistanceToSquared(basePos);
                bool ok = dSq >= looseMin * looseMin && dSq <= looseMax * looseMax;
                if (ok && avoid != null)
                {
                    for (int i = 0; i < avoid.Count; i++)
                    {
                        if (ahead.DistanceToSquared(avoid[i]) < sepSq) { ok = false; break; }
                    }
                }
                if (ok)
                {
                    GetRoadAlignedPose(ahead, basePos - ahead, out outPos, out outHeading);
                    return true;
                }
            }
            outPos = Vector3.Zero;
            outHeading = 0f;
            return false;
        }

        //  Snap to the road node and face roughly toward desiredDir
        private void GetRoadAlignedPose(Vector3 near, Vector3 desiredDir, out Vector3 outPos, out float outHeading)
        {
            // Turns the node heading around when it points more than 90 degrees from the wanted
            // direction. Without a node, it keeps the point and uses the wanted direction.
            OutputArgument posArg = new OutputArgument();
            OutputArgument headArg = new OutputArgument();
            bool ok = false;
            try { ok = Function.Call<bool>(Hash.GET_CLOSEST_VEHICLE_NODE_WITH_HEADING, near.X, near.Y, near.Z, posArg, headArg, 1, 3f, 0); }
            catch { ok = false; }
            if (ok)
            {
                outPos = posArg.GetResult<Vector3>();
                outHeading = headArg.GetResult<float>();
                if (Math.Abs(AngleDiffDegrees(HeadingFromVector2D(desiredDir), outHeading)) > 90f)
                    outHeading = NormalizeHeading(outHeading + 180f);
            }
            else
            {
                outPos = near;
                outHeading = HeadingFromVector2D(desiredDir);
            }
        }

        private static float HeadingFromVector2D(Vector3 v)
        {
            // Heading in degrees measured from +Y toward -X: (0, 1) gives 0, (-1, 0) gives 90 and
            // (1, 0) gives 270.
            return NormalizeHeading((float)(Math.Atan2(-v.X, v.Y) * 180.0 / Math.PI));
        }

        private static float NormalizeHeading(float h)
        {
            while (h < 0f) h += 360f;
            while (h >= 360f) h -= 360f;
            return h;
        }

        private static float AngleDiffDegrees(float a, float b)
        {
            // Signed shortest difference in -180..180, for example a = 10 and b = 350 gives 20,
            // not -340.
            float d = NormalizeHeading(a) - NormalizeHeading(b);
            while (d > 180f) d -= 360f;
            while (d < -180f) d += 360f;
            return d;
        }

        private void RetaskDriverChase(Ped driver, Vehicle veh, Ped target)
        {
            if (driver == null || !driver.Exists() || veh == null || !veh.Exists()) return;
            FactionConfig fac = FactionOfVeh(veh.Handle);
            Function.Call(Hash.SET_DRIVER_ABILITY, driver.Handle, 1f);
            bool allied = IsAlliedVehHandle(veh.Handle);
            bool patrol = _searching && !allied;

            if (target.IsInVehicle() && !allied && !patrol)
            {
                Function.Call(Hash.SET_DRIVER_AGGRESSIVENESS, driver.Handle, 1f);
                driver.Task.VehicleChase(target);
                Function.Call(Hash.SET_TASK_VEHICLE_CHASE_BEHAVIOR_FLAG, driver.Handle, 1, true);
                Function.Call(Hash.SET_TASK_VEHICLE_CHASE_BEHAVIOR_FLAG, driver.Handle, 2, true);
                return;
            }

            Function.Call(Hash.SET_DRIVER_AGGRESSIVENESS, driver.Handle, 0.6f);
            Vector3 offset;
            if (!_driverApproachOffset.TryGetValue(driver.Handle, out offset))
            {
                double ang = _rng.NextDouble() * Math.PI * 2.0;
                float r = 18f + (float)_rng.NextDouble() * 16f;
                offset = new Vector3((float)Math.Cos(ang) * r, (float)Math.Sin(ang) * r, 0f);
                _driverApproachOffset[driver.Handle] = offset;
            }
            Vector3 goal = patrol ? GetPatrolTarget(veh.Handle, Game.GameTime, true) : target.Position;
            Vector3 dest = goal + offset;
            bool frenzy = _event == EFEvent.Frenzy && !allied;
            float dist = veh.Position.DistanceTo(goal);
            float speed = fac.Behavior.ChaseMaxSpeedMS;
            if (dist < 130f && !frenzy) speed = Math.Max(8f, fac.Behavior.ChaseMaxSpeedMS * (dist / 130f));
            int style = frenzy ? fac.Behavior.DrivingStyle : 786475;
            Function.Call(Hash.TASK_VEHICLE_DRIVE_TO_COORD_LONGRANGE, driver.Handle, veh.Handle, dest.X, dest.Y, dest.Z, speed, style, 6f);
        }

        private void DeployCrew(Vehicle veh)
        {
            if (veh == null || !veh.Exists()) return;
            if (_vehCrewDeployed.Contains(veh.Handle)) return;
            _vehCrewDeployed.Add(veh.Handle);
            CommandCrewExitAndFight(veh);
        }

        private void CommandCrewExitAndFight(Vehicle veh)
        {
            if (veh == null || !veh.Exists()) return;
            HashSet<int> members;
            if (!_vehToPeds.TryGetValue(veh.Handle, out members) || members == null) return;
            bool allied = IsAlliedVehHandle(veh.Handle);
            Ped player = Game.Player.Character;
            foreach (int mh in members)
            {
                Ped m = FindPedByHandle(mh);
                if (m == null || !m.Exists() || m.IsDead) continue;
                if (m.IsInVehicle(veh))
                {
                    try { Function.Call(Hash.TASK_LEAVE_VEHICLE, m.Handle, veh.Handle, 256); } catch { }
                }
                try
                {
                    if (allied) Function.Call(Hash.TASK_COMBAT_HATED_TARGETS_AROUND_PED, m.Handle, 200f, 0);
                    else Function.Call(Hash.TASK_COMBAT_PED, m.Handle, player.Handle, 0, 16);
                }
                catch { }
            }
        }

        private Ped FindNearestEnemyPed(Ped from, float maxDist)
        {
            Ped best = null;
            float bestDist = maxDist;
            Vector3 origin = from.Position;
            for (int i = 0; i < _peds.Count; i++)
            {
                Ped p = _peds[i];
                if (p == null || !p.Exists() || p.IsDead || p.Handle == from.Handle || IsAlliedPedHandle(p.Handle)) continue;
                float d = p.Position.DistanceTo(origin);
                if (d < bestDist)
                {
                    bestDist = d;
                    best = p;
                }
            }
            return best;
        }

        private Ped FindPedByHandle(int handle)
        {
            for (int i = 0; i < _peds.Count; i++)
            {
                Ped p = _peds[i];
                if (p != null && p.Exists() && p.Handle == handle) return p;
            }
            return null;
        }

        private Ped CreatePedAndWarpIntoSeat(Vehicle veh, string modelName, int seatIndex)
        {
            if (veh == null || !veh.Exists()) return null;
            Model model = new Model(modelName);
            if (!model.IsInCdImage) return null;
            if (!model.IsLoaded)
            {
                model.Request();
                return null;
            }
            Vector3 pos = veh.Position + veh.RightVector * 1f + veh.ForwardVector * 0.3f;
            Ped ped = World.CreatePed(model, pos, 0f);
            model.MarkAsNoLongerNeeded();
            if (ped == null || !ped.Exists()) return null;
            if (!ForceWarpIntoSeat(ped, veh, seatIndex))
            {
                try
                {
                    ped.MarkAsNoLongerNeeded();
                    ped.Delete();
                }
                catch { }
                return null;
            }
            return ped;
        }

        private bool ForceWarpIntoSeat(Ped ped, Vehicle veh, int seatIndex)
        {
            if (seatIndex < -1) seatIndex = -1;
            try { ped.Task.WarpIntoVehicle(veh, (VehicleSeat)seatIndex); } catch { }
            if (!ped.IsInVehicle(veh))
                Function.Call(Hash.SET_PED_INTO_VEHICLE, ped.Handle, veh.Handle, seatIndex);
            if (!ped.IsInVehicle(veh))
                ped.SetIntoVehicle(veh, seatIndex == -1 ? VehicleSeat.Driver : (VehicleSeat)seatIndex);
            return ped.IsInVehicle(veh);
        }

        private int GetFirstFreePassengerSeatIndex(Vehicle veh)
        {
            // Scans seats 0 up to the game's passenger count inclusive. Seat 0 is returned when
            // none is free, so the caller still tries seat 0.
            int maxPassengers = Function.Call<int>(Hash.GET_VEHICLE_MAX_NUMBER_OF_PASSENGERS, veh.Handle);
            for (int seat = 0; seat <= maxPassengers; seat++)
            {
                if (veh.IsSeatFree((VehicleSeat)seat)) return seat;
            }
            return 0;
        }

        //  -  SESSION TIMER & RECORDS  -
        private void TimerReset()
        {
            // Stops without recording and zeroes the elapsed time.
            _timerRunning = false;
            _timerStartGameTime = 0;
            _timerElapsedMs = 0;
        }

        private void TimerStart()
        {
            // A second start while running keeps the original start time.
            if (_timerRunning) return;
            _timerStartGameTime = Game.GameTime;
            _timerRunning = true;
        }

        private bool TimerStopAndRecord()
        {
            // Adds the running stretch to the total, then records under the current SessionKey, so
            // records go to the faction pairing in effect when the session stops.
            if (_timerRunning)
            {
                _timerElapsedMs += Math.Max(0, Game.GameTime - _timerStartGameTime);
                _timerRunning = false;
            }
            return TryRecordBest(SessionKey(), _timerElapsedMs, CurrentStats.MaxStar);
        }

        public TimeSpan GetCurrentElapsed()
        {
            int ms = _timerElapsedMs;
            if (_timerRunning) ms += Math.Max(0, Game.GameTime - _timerStartGameTime);
            return TimeSpan.FromMilliseconds(ms);
        }

        public TimeSpan GetBestForCurrentFaction()
        {
            int ms;
            if (_bestMsByFaction.TryGetValue(SessionKey(), out ms)) return TimeSpan.FromMilliseconds(ms);
            return TimeSpan.Zero;
        }

        public int GetBestStarForCurrentFaction()
        {
            int star;
            if (_bestStarByFaction.TryGetValue(SessionKey(), out star)) return star;
            return 0;
        }

        public TimeSpan GetBestForFaction(string factionName)
        {
            int ms;
            if (_bestMsByFaction.TryGetValue(factionName, out ms)) return TimeSpan.FromMilliseconds(ms);
            return TimeSpan.Zero;
        }

        public int GetBestStarForFaction(string factionName)
        {
            int star;
            if (_bestStarByFaction.TryGetValue(factionName, out star)) return star;
            return 0;
        }

        private bool TryRecordBest(string faction, int elapsedMs, int maxStar)
        {
            bool changed = false;
            bool newTime = false;
            int prevMs;
            if (!_bestMsByFaction.TryGetValue(faction, out prevMs) || elapsedMs > prevMs)
            {
                _bestMsByFaction[faction] = elapsedMs;
                changed = true;
                newTime = true;
            }
            int prevStar;
            if (!_bestStarByFaction.TryGetValue(faction, out prevStar) || maxStar > prevStar)
            {
                _bestStarByFaction[faction] = maxStar;
                changed = true;
            }
            if (changed) SaveStats();
            return newTime;
        }

        public static string FormatTS(TimeSpan ts)
        {
            // For example, 1 h 5 min 3 s gives 01:05:03 and 125 s gives 02:05; 25 hours shows 25
            // in the hour field.
            if (ts.TotalHours >= 1.0)
                return string.Format("{0:00}:{1:00}:{2:00}", (int)ts.TotalHours, ts.Minutes, ts.Seconds);
            return string.Format("{0:00}:{1:00}", ts.Minutes, ts.Seconds);
        }

        private static void CopyStats(EFStats src, EFStats dst)
        {
            if (src == null || dst == null) return;
            dst.Kills = src.Kills;
            dst.VehiclesDestroyed = src.VehiclesDestroyed;
            dst.SurviveTime = src.SurviveTime;
            dst.MaxStar = src.MaxStar;
            dst.FactionName = src.FactionName;
            dst.Score = src.Score;
            dst.MoneyEarned = src.MoneyEarned;
        }

        private void LoadStats()
        {
            try
            {
                if (!File.Exists(_statsPath)) return;
                string[] lines = File.ReadAllLines(_statsPath);
                _bestMsByFaction.Clear();
                _bestStarByFaction.Clear();
                for (int i = 0; i < lines.Length; i++)
                {
                    string line = (lines[i] ?? "").Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    int eq = line.IndexOf('=');
                    if (eq <= 0 || eq >= line.Length - 1) continue;
                    string key = line.Substring(0, eq).Trim();
                    int val;
                    if (!int.TryParse(line.Substring(eq + 1).Trim(), out val)) continue;

                    if (key.Equals("CAREER_KILLS", StringComparison.OrdinalIgnoreCase)) _careerKills = val;
                    else if (key.StartsWith("FK_")) _facKills[key.Substring(3)] = val;
                    else if (key.StartsWith("FS_")) _facBestStar[key.Substring(3)] = val;
                    else if (key.StartsWith("FT_")) _facTime5[key.Substring(3)] = val;
                    else if (key.EndsWith("_BEST_MS")) _bestMsByFaction[key.Substring(0, key.Length - "_BEST_MS".Length)] = val;
                    else if (key.EndsWith("_BEST_STAR")) _bestStarByFaction[key.Substring(0, key.Length - "_BEST_STAR".Length)] = val;
                }
            }
            catch { }
        }

        private void SaveStats()
        {
            try
            {
                List<string> lines = new List<string>();
                lines.Add("# EF Faction Wanted Survival - records par faction");
                lines.Add("CAREER_KILLS=" + _careerKills.ToString());
                foreach (KeyValuePair<string, int> kv in _bestMsByFaction) lines.Add(kv.Key + "_BEST_MS=" + kv.Value.ToString());
                foreach (KeyValuePair<string, int> kv in _bestStarByFaction) lines.Add(kv.Key + "_BEST_STAR=" + kv.Value.ToString());
                foreach (KeyValuePair<string, int> kv in _facKills) lines.Add("FK_" + kv.Key + "=" + kv.Value.ToString());
                foreach (KeyValuePair<string, int> kv in _facBestStar) lines.Add("FS_" + kv.Key + "=" + kv.Value.ToString());
                foreach (KeyValuePair<string, int> kv in _facTime5) lines.Add("FT_" + kv.Key + "=" + kv.Value.ToString());
                File.WriteAllLines(_statsPath, lines.ToArray());
                _careerDirty = false;
            }
            catch { }
        }

        //  -  MODEL PRELOAD  -
        private void UpdateModelPreload()
        {
            // Requests every vehicle and ped model of presets active at the current star, across
            // both factions. New requests go out before the old ones are released, so a model used
            // at both stars stays requested. It runs only once per star while enabled.
            if (!Enabled) return;
            if (_preloadedStar == CurrentStar) return;
            int star = CurrentStar - 1;
            HashSet<string> names = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            int nF = GangWar ? 2 : 1;
            for (int f = 0; f < nF; f++)
            {
                FactionConfig fc = Fac(f);
                for (int i = 0; i < fc.Units.Count; i++)
                {
                    UnitPreset u = fc.Units[i];
                    if (u.CountByStar == null || star >= u.CountByStar.Length || u.CountByStar[star] <= 0) continue;
                    if (u.VehicleModels != null) for (int k = 0; k < u.VehicleModels.Count; k++) names.Add(u.VehicleModels[k]);
                    if (u.PedModels != null) for (int k = 0; k < u.PedModels.Count; k++) names.Add(u.PedModels[k]);
                    if (u.PedModelsFromStar != null) for (int k = 0; k < u.PedModelsFromStar.Count; k++) names.Add(u.PedModelsFromStar[k]);
                }
            }

            List<Model> loaded = new List<Model>();
            foreach (string name in names)
            {
                Model m = new Model(name);
                if (m.IsInCdImage)
                {
                    m.Request();
                    loaded.Add(m);
                }
            }
            for (int i = 0; i < _preloadedModels.Count; i++)
            {
                try { _preloadedModels[i].MarkAsNoLongerNeeded(); } catch { }
            }
            _preloadedModels.Clear();
            _preloadedModels.AddRange(loaded);
            _preloadedStar = CurrentStar;
        }

        private void ReleasePreloadedModels()
        {
            for (int i = 0; i < _preloadedModels.Count; i++)
            {
                try { _preloadedModels[i].MarkAsNoLongerNeeded(); } catch { }
            }
            _preloadedModels.Clear();
            _preloadedStar = -1;
        }

        //  -  CLEANUP  -
        private void QueueDelete(Entity e)
        {
            // Null entities are ignored, so every queued entry is one that existed when queued.
            if (e != null) _deleteQueue.Add(e);
        }

        //  one deletion per tick
        private void ProcessDeleteQueue()
        {
            // Deletes at most one entity per tick, oldest first, spreading the cost of mass
            // despawns.
            if (_deleteQueue.Count == 0) return;
            Entity e = _deleteQueue[0];
            _deleteQueue.RemoveAt(0);
            try
            {
                if (e != null && e.Exists())
                {
                    e.MarkAsNoLongerNeeded();
                    e.Delete();
                }
            }
            catch { }
        }

        public void CleanupAll()
        {
            _pendingCrews.Clear();
            _pendingSquads.Clear();
            foreach (KeyValuePair<int, Blip> kv in _pedBlips)
            {
                try { if (kv.Value != null && kv.Value.Exists()) kv.Value.Delete(); } catch { }
            }
            _pedBlips.Clear();
            foreach (KeyValuePair<int, Blip> kv in _vehBlips)
            {
                try { if (kv.Value != null && kv.Value.Exists()) kv.Value.Delete(); } catch { }
            }
            _vehBlips.Clear();
            for (int i = 0; i < _deleteQueue.Count; i++)
            {
                Entity e = _deleteQueue[i];
                try
                {
                    if (e != null && e.Exists())
                    {
                        e.MarkAsNoLongerNeeded();
                        e.Delete();
                    }
                }
                catch { }
            }
            _deleteQueue.Clear();
            for (int i = 0; i < _peds.Count; i++) SafeDelete(_peds[i]);
            _peds.Clear();
            for (int i = 0; i < _vehs.Count; i++) SafeDelete(_vehs[i]);
            _vehs.Clear();
            _pedDeathTime.Clear();
            _vehDeathTime.Clear();
            _vehEmptySince.Clear();
            _vehToPeds.Clear();
            _pedToVeh.Clear();
            _vehAliveCrewCount.Clear();
            _vehToPresetIdx.Clear();
            _vehToFactionIdx.Clear();
            _pedToPresetIdx.Clear();
            _driverLastRetask.Clear();
            _driverLastDist.Clear();
            _driverLastProgress.Clear();
            _driverApproachOffset.Clear();
            _vehDisembarkDist.Clear();
            _vehCrewDeployed.Clear();
            _vehSpawnTime.Clear();
            _vehSlowSince.Clear();
            _roadblockVehs.Clear();
            _allyRetask.Clear();
            _recentSpawnPos.Clear();
            _recentSpawnTime.Clear();
            _playerClaimedVehicles.Clear();
            _pedToSquad.Clear();
            _squadFaction.Clear();
            _squadPreset.Clear();
            _patrolTarget.Clear();
            _patrolUntil.Clear();
            ClearSearchArea();
        }

        private void SafeDelete(Ped p)
        {
            try
            {
                if (p != null && p.Exists())
                {
                    p.MarkAsNoLongerNeeded();
                    p.Delete();
                }
            }
            catch { }
        }

        private void SafeDelete(Vehicle v)
        {
            try
            {
                if (v != null && v.Exists())
                {
                    v.MarkAsNoLongerNeeded();
                    v.Delete();
                }
            }
            catch { }
        }

        private void UI(string s)
        {
            Screen.ShowSubtitle(s, 2500);
        }

        //  Unlock chain : faction -> prerequisite faction at five stars, with time or kills there
        private static readonly Dictionary<string, UnlockReqDef> UnlockChain =
            new Dictionary<string, UnlockReqDef>(StringComparer.OrdinalIgnoreCase)
            {
                { "HIGHSEC", new UnlockReqDef { Prereq = "POLICE", TimeMs = 900000, Kills = 200, Display = "Haute Securite" } },
                { "FAMILIES", new UnlockReqDef { Prereq = "BALLAS", TimeMs = 900000, Kills = 200, Display = "Families" } },
                { "MERRYWEATHER", new UnlockReqDef { Prereq = "HIGHSEC", TimeMs = 900000, Kills = 300, Display = "Merryweather" } },
                { "LSSD", new UnlockReqDef { Prereq = "FAMILIES", TimeMs = 720000, Kills = 250, Display = "Sheriff LSSD" } },
                { "ARMY", new UnlockReqDef { Prereq = "MERRYWEATHER", TimeMs = 900000, Kills = 350, Display = "Armee" } },
                { "CARTEL", new UnlockReqDef { Prereq = "LSSD", TimeMs = 900000, Kills = 350, Display = "Cartel" } },
                { "CAYOPERICO", new UnlockReqDef { Prereq = "ARMY", TimeMs = 1080000, Kills = 400, Display = "Cartel de Cayo Perico" } },
                { "SHADOWCO", new UnlockReqDef { Prereq = "CARTEL", TimeMs = 1200000, Kills = 500, Display = "Armee Privee" } },
                { "VAGOS", new UnlockReqDef { Prereq = "FAMILIES", TimeMs = 720000, Kills = 250, Display = "Vagos" } },
                { "LOSTMC", new UnlockReqDef { Prereq = "VAGOS", TimeMs = 720000, Kills = 300, Display = "The Lost MC" } },
                { "ARMENIAN", new UnlockReqDef { Prereq = "LOSTMC", TimeMs = 900000, Kills = 300, Display = "Mafia Armenienne" } },
                { "CHINESE", new UnlockReqDef { Prereq = "ARMENIAN", TimeMs = 900000, Kills = 350, Display = "Triade Chinoise" } },
                { "CLOWNS", new UnlockReqDef { Prereq = "SHADOWCO", TimeMs = 1320000, Kills = 600, Display = "Les Cauchemars" } }
            };

        /// <summary>
        /// Reward pools mix enum values with string hashes from W, for weapons the enum does not
        /// list.
        /// </summary>
        private static readonly WeaponHash[] RewardPistols =
        {
            WeaponHash.Pistol, WeaponHash.CombatPistol, WeaponHash.APPistol, WeaponHash.Pistol50, WeaponHash.SNSPistol,
            WeaponHash.HeavyPistol, WeaponHash.VintagePistol,
            W("weapon_marksmanpistol"), W("weapon_revolver"), W("weapon_ceramicpistol"), W("weapon_pistolmk2")
        };
        private static readonly WeaponHash[] RewardSMG =
        {
            WeaponHash.MicroSMG, WeaponHash.SMG, WeaponHash.AssaultSMG, WeaponHash.CombatPDW, WeaponHash.MachinePistol,
            WeaponHash.Gusenberg, W("weapon_smg_mk2"), W("weapon_minismg")
        };
        private static readonly WeaponHash[] RewardShotguns =
        {
            WeaponHash.PumpShotgun, WeaponHash.SawnOffShotgun, WeaponHash.BullpupShotgun, WeaponHash.AssaultShotgun,
            WeaponHash.HeavyShotgun, WeaponHash.CompactRifle, W("weapon_pumpshotgun_mk2")
        };
        private static readonly WeaponHash[] RewardRifles =
        {
            WeaponHash.AssaultRifle, WeaponHash.CarbineRifle, WeaponHash.AdvancedRifle, WeaponHash.SpecialCarbine,
            WeaponHash.BullpupRifle, W("weapon_militaryrifle")
        };
        private static readonly WeaponHash[] RewardHeavy =
        {
            WeaponHash.MG, WeaponHash.CombatMG, WeaponHash.HeavySniper, WeaponHash.MarksmanRifle, WeaponHash.Gusenberg,
            W("weapon_combatmg_mk2"), W("weapon_assaultrifle_mk2"), W("weapon_carbinerifle_mk2"), W("weapon_specialcarbine_mk2"),
            W("weapon_bullpuprifle_mk2"), W("weapon_heavysniper_mk2"), W("weapon_marksmanrifle_mk2")
        };

        /// <summary>
        /// Per-session numbers; MaxStar starts at 1 and is set to the starting star on enable.
        /// </summary>
        public sealed class EFStats
        {
            public int Kills;
            public int VehiclesDestroyed;
            public int Score;
            public int MoneyEarned;
            public TimeSpan SurviveTime = TimeSpan.Zero;
            public int MaxStar = 1;
            public string FactionName = "";
        }

        /// <summary>
        /// Frozen copy of a finished session for display, with the time already formatted.
        /// </summary>
        public sealed class SessionSummary
        {
            public int Kills;
            public int Vehicles;
            public int MaxStar;
            public int Score;
            public int Money;
            public bool NewRecord;
            public string FactionName = "";
            public string Time = "00:00";
        }

        /// <summary>
        /// One ladder step: after the prerequisite reaches five stars, either TimeMs spent there or
        /// Kills made there unlocks the faction.
        /// </summary>
        public sealed class UnlockReqDef
        {
            public string Prereq;
            public int TimeMs;
            public int Kills;
            public string Display;
        }

        /// <summary>
        /// Squad members still to add around Center; an entry is dropped once Remaining reaches 0
        /// or the game time passes Deadline.
        /// </summary>
        private sealed class PendingSquad
        {
            public int FactionIdx;
            public int PresetIdx;
            public int SquadId;
            public int Remaining;
            public int Deadline;
            public Vector3 Center;
        }

        /// <summary>
        /// Passengers still to seat in Veh; it is dropped when the vehicle is gone or destroyed, or
        /// after Deadline.
        /// </summary>
        private sealed class PendingCrew
        {
            public Vehicle Veh;
            public int FactionIdx;
            public int PresetIdx;
            public int Remaining;
            public int Deadline;
        }

        /// <summary>
        /// Wave raises hostile targets and speeds up spawns, Lull stops spawns and roadblocks,
        /// Bounty doubles money and score, and Frenzy makes hostile drivers go at full speed with
        /// the faction's driving style.
        /// </summary>
        public enum EFEvent
        {
            None = 0,
            Wave = 1,
            Lull = 2,
            Bounty = 3,
            Frenzy = 4
        }
    }
}
