/*
 * Describes each faction as data: its name, relationship group, HudR/HudG/HudB values, blip id, a
 * five-level star table, driving settings and a list of unit presets with ped models, vehicles,
 * stats, weapons and five-entry CountByStar arrays. ByName turns a free-form key into one of
 * fifteen public factory methods and runs FactionTuning.Apply on the result. Calling a factory
 * directly skips that step. Every factory call allocates new objects, including the lists from the
 * private model and colour helpers, so one result can be changed without affecting another. The
 * only shared state is the static Shadow outfit arrays, which ShadowComps and ShadowProps read but
 * never write.
 */
using System;
using System.Collections.Generic;

namespace EFS
{
    /// <summary>
    /// Holds no instance state. Its only static members are the ShadowModel constant and the twelve
    /// outfit arrays near the end; every FactionConfig, list and override is built fresh on each
    /// call.
    /// </summary>
    public static class Factions
    {
        /// <summary>
        /// The single ped model given to all seven ShadowCompany presets. Because it is a const,
        /// its value is copied into each use site at compile time. Variety between those presets
        /// comes only from the outfits built by ShadowComps and ShadowProps, not from the model.
        /// </summary>
        private const string ShadowModel = "mp_m_freemode_01";

        /// <summary>
        /// Returns null for any key it does not recognise, including null, empty or whitespace-only
        /// input, so callers must check the result. Matching ignores surrounding whitespace and
        /// letter case but not inner characters: " lostmc " becomes LOSTMC and reaches LostMC(),
        /// while "LOST MC" or "Lost-MC" falls to default. The fifteen keys are exactly the Name
        /// values the factories write, so feeding a config's Name back in yields a fresh, freshly
        /// tuned copy of the same faction.
        /// </summary>
        public static FactionConfig ByName(string name)
        {
            // Declared without a value. Every case that reaches the code after the switch assigns
            // it, and default returns early, so the definite-assignment check passes without a
            // dummy initial value.
            FactionConfig f;
            // The null check turns null into an empty string before Trim, so a null name reaches
            // default instead of throwing. ToUpperInvariant is culture independent. Under a
            // culture such as Turkish, ToUpper would turn a lowercase i into a dotted capital that
            // no label matches, and "cayoperico" or "chinese" would then come back null.
            switch ((name ?? "").Trim().ToUpperInvariant())
            {
                case "LSSD": f = LSSD(); break;
                case "MERRYWEATHER": f = Merryweather(); break;
                case "BALLAS": f = Ballas(); break;
                case "ARMY": f = Army(); break;
                case "FAMILIES": f = Families(); break;
                case "CARTEL": f = Cartel(); break;
                // One word with no separator. A caller passing "CAYO PERICO" gets null, because
                // Trim only removes spaces at the ends.
                case "CAYOPERICO": f = CayoPerico(); break;
                // The key is HIGHSEC rather than the method name; HighSecurity writes the same
                // HIGHSEC string into Name, which keeps the Name-to-key round trip working.
                case "HIGHSEC": f = HighSecurity(); break;
                // The key SHADOWCO likewise matches the Name that ShadowCompany sets, not the
                // method name.
                case "SHADOWCO": f = ShadowCompany(); break;
                case "VAGOS": f = Vagos(); break;
                case "LOSTMC": f = LostMC(); break;
                case "ARMENIAN": f = Armenian(); break;
                case "CHINESE": f = Chinese(); break;
                case "CLOWNS": f = Clowns(); break;
                case "POLICE": f = Police(); break;
                // Leaving here skips FactionTuning.Apply, so Apply is never handed a null config.
                default: return null;
            }
            // Runs only on this path. Army() or any other factory called directly returns the
            // values written below, untouched. The config was created by the factory call just
            // above, so any change Apply makes lands on an object that nothing else holds yet.
            FactionTuning.Apply(f);
            // Each call builds a new FactionConfig, so two lookups of the same key give
            // independent objects, and changing one does not reach the other.
            return f;
        }
        /// <summary>
        /// Builds a new list on every call, so each Army preset owns its own copy and a change to
        /// one preset's PedModels cannot reach another. ArmyEarlyModels is called once per preset,
        /// seven times per Army() call.
        /// </summary>
        private static List<string> ArmyEarlyModels()
        {
            // Repeats are part of the data. Of the ten entries, seven are s_m_y_marine_01, two are
            // s_m_y_marine_03 and one is s_m_m_marine_01. A uniform pick by index therefore
            // returns s_m_y_marine_01 seven times in ten. Deduplicating the list would change
            // those odds.
            return new List<string> { "s_m_m_marine_01","s_m_y_marine_01","s_m_y_marine_01","s_m_y_marine_01","s_m_y_marine_01","s_m_y_marine_01","s_m_y_marine_01","s_m_y_marine_01","s_m_y_marine_03","s_m_y_marine_03" };
        }

        /// <summary>
        /// Fresh list per call, like ArmyEarlyModels, and assigned to PedModelsFromStar on all
        /// seven Army presets.
        /// </summary>
        private static List<string> ArmyLateModels()
        {
            // Nine of the ten entries are s_m_y_marine_03 and one is s_m_m_marine_02. A uniform
            // pick by index lands on s_m_y_marine_03 nine times in ten, against two in ten for the
            // early list.
            return new List<string> { "s_m_y_marine_03","s_m_y_marine_03","s_m_y_marine_03","s_m_y_marine_03","s_m_y_marine_03","s_m_y_marine_03","s_m_y_marine_03","s_m_y_marine_03","s_m_y_marine_03","s_m_m_marine_02" };
        }

        /// <summary>
        /// Seven presets, and all of them use the same model setup: PedModels from ArmyEarlyModels,
        /// PedModelsFromStar from ArmyLateModels, and PedModelsFromStarLevel 3. No other faction in
        /// this class sets PedModelsFromStar, so code reading that field only meets non-default
        /// values through this faction. When called directly rather than through ByName, the result
        /// has not been passed to FactionTuning.Apply.
        /// </summary>
        public static FactionConfig Army()
        {
            // The star table has five levels. SpawnIntervalMs falls from 11000 to 6000, and
            // KillsToAdvance goes 6, 15, 28, 46 and ends at 0. Every faction's last level uses 0,
            // and every CountByStar array in the class has five entries. Summing the seven Army
            // arrays position by position gives 3, 6, 10, 14 and 16. For example, position 3 is
            // 2+2+2+2+3+2+1. At position 0, only the recon jeep (2) and the Mesa patrol (1) are
            // non-zero.
            var f = new FactionConfig
            {
                Name = "ARMY",
                DisplayName = "Armee",
                RelationshipGroupName = "EF_ARMY",
                PowerScale = 1.2f,
                TorqueScale = 1.2f,
                HudR = 110,
                HudG = 145,
                HudB = 60,
                BlipColorId = 25,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 11000, KillsToAdvance = 6 },
                    new StarLevel { SpawnIntervalMs = 9500, KillsToAdvance = 15 },
                    new StarLevel { SpawnIntervalMs = 8000, KillsToAdvance = 28 },
                    new StarLevel { SpawnIntervalMs = 6800, KillsToAdvance = 46 },
                    new StarLevel { SpawnIntervalMs = 6000, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 38f,
                    DisembarkDistance = 28f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Section d'infanterie", OnFoot = true, PedModelsFromStar = ArmyLateModels(),
                      PedModelsFromStarLevel = 3, PedModels = ArmyEarlyModels(), Occupants = 4, Health = 250, Armor = 125, Accuracy = 48,
                      Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 1, 2, 2 } },
                    new UnitPreset { Name = "Jeep de reco", PedModelsFromStar = ArmyLateModels(), PedModelsFromStarLevel = 3,
                      VehicleModels = new List<string> { "crusader", "barrage" }, PedModels = ArmyEarlyModels(), Occupants = 2,
                      Health = 250, Armor = 100, Accuracy = 44,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.Pistol50, Weight = 1, Ammo = 150 } },
                      CountByStar = new[] { 2, 2, 2, 2, 2 } },
                    new UnitPreset { Name = "Patrouille Mesa", PedModelsFromStar = ArmyLateModels(), PedModelsFromStarLevel = 3,
                      VehicleModels = new List<string> { "mesa3" }, PedModels = ArmyEarlyModels(), Occupants = 2,
                      Health = 250, Armor = 100, Accuracy = 44,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 1, 2, 2, 2, 2 } },
                    new UnitPreset { Name = "Eclaireurs moto", PedModelsFromStar = ArmyLateModels(), PedModelsFromStarLevel = 3,
                      VehicleModels = new List<string> { "manchez2" }, PedModels = ArmyEarlyModels(), Occupants = 1, GroupSpawn = 2, SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.6f, TopSpeedDelta = 70f },
                      Health = 250, Armor = 100, Accuracy = 46,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.Pistol50, Weight = 2, Ammo = 150 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "Escouade", PedModelsFromStar = ArmyLateModels(), PedModelsFromStarLevel = 3,
                      VehicleModels = new List<string> { "crusader", "mesa3", "barrage" }, PedModels = ArmyEarlyModels(), Occupants = 4,
                      Health = 280, Armor = 125, Accuracy = 48, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 240 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 3, 3 } },
                    new UnitPreset { Name = "Transport Barracks", PedModelsFromStar = ArmyLateModels(), PedModelsFromStarLevel = 3,
                      VehicleModels = new List<string> { "barracks", "barracks3", "barracks2" }, PedModels = ArmyEarlyModels(), Occupants = 8,
                      Health = 280, Armor = 150, Accuracy = 50, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MG, Weight = 1, Ammo = 400 } },
                      CountByStar = new[] { 0, 0, 1, 2, 2 } },
                    new UnitPreset { Name = "Commando", PedModelsFromStar = ArmyLateModels(), PedModelsFromStarLevel = 3,
                      VehicleModels = new List<string> { "crusader", "barracks3" }, PedModels = ArmyEarlyModels(), Occupants = 4,
                      Health = 300, Armor = 175, Accuracy = 55, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 270 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AdvancedRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatMG, Weight = 1, Ammo = 400 } },
                      CountByStar = new[] { 0, 0, 0, 1, 2 } },
                }
            };
            // Every PedCombatTuning in the class uses Range 2 and Ability 2, so ShootRate is the
            // only combat value that differs between presets. Here it runs from 240 on the squad
            // to 270 on the commando, and across all factions it spans 210 to 270.
            return f;
        }



        /// <summary>
        /// Only PrimaryColorIndex comes from the argument. SecondaryColorIndex and PearlExtra are
        /// fixed at 0, and both ClearCustom flags are set. CartelColor, FamiliesColor, VagosColor,
        /// LostColor, ArmenianColor and ChineseColor have the same body, and ShadowBlack is the
        /// same object with primary 0. Any change to the shape of a colour variant therefore has to
        /// be repeated in all eight places.
        /// </summary>
        private static VehicleVisuals BallasColor(int primary)
        {
            return new VehicleVisuals
            {
                PrimaryColorIndex = primary,
                SecondaryColorIndex = 0,
                PearlExtra = 0,
                ClearCustomPrimary = true,
                ClearCustomSecondary = true
            };
        }
        /// <summary>
        /// Four variants with primaries 145, 142, 83 and 148. A new list and new VehicleVisuals
        /// objects are created on each call, so the five Ballas presets that use it never share a
        /// list or a variant object.
        /// </summary>
        private static List<VehicleVisuals> BallasColors()
        {
            return new List<VehicleVisuals>
            {
                BallasColor(145),
                BallasColor(142),
                BallasColor(83),
                BallasColor(148)
            };
        }

        /// <summary>
        /// Six presets. The on-foot group is the only one without VisualVariants. Every Ballas
        /// preset sets Armor 0, and Health stays between 150 and 175. The same holds for the Vagos
        /// presets, whose values mirror these.
        /// </summary>
        public static FactionConfig Ballas()
        {
            // The star table is identical to Vagos: 8000, 6500, 5200, 4400 and 3800 ms with
            // KillsToAdvance 6, 14, 26, 44 and 0. The six CountByStar arrays sum to 4, 11, 17, 19
            // and 21 by position. Lowrider peaks at 5 at position 2 and drops to 4 after it. It is
            // the only Ballas array that decreases.
            var f = new FactionConfig
            {
                Name = "BALLAS",
                DisplayName = "Ballas",
                RelationshipGroupName = "EF_BALLAS",
                PowerScale = 1.15f,
                TorqueScale = 1.15f,
                HudR = 170,
                HudG = 60,
                HudB = 230,
                BlipColorId = 7,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 8000, KillsToAdvance = 6 },
                    new StarLevel { SpawnIntervalMs = 6500, KillsToAdvance = 14 },
                    new StarLevel { SpawnIntervalMs = 5200, KillsToAdvance = 26 },
                    new StarLevel { SpawnIntervalMs = 4400, KillsToAdvance = 44 },
                    new StarLevel { SpawnIntervalMs = 3800, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 40f,
                    DisembarkDistance = 25f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Pietons Ballas", OnFoot = true,
                      PedModels = new List<string> { "g_m_y_ballaeast_01", "g_m_y_ballaorig_01", "g_m_y_ballasout_01" },
                      Occupants = 4, Health = 150, Armor = 0, Accuracy = 28, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 210 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "Biker Ballas", VehicleModels = new List<string> { "avarus", "bagger", "manchez", "daemon2", "hexer" },
                      PedModels = new List<string> { "g_m_y_ballaeast_01", "g_m_y_ballasout_01" }, Occupants = 1, GroupSpawn = 2, Health = 150, Armor = 0, Accuracy = 26,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 2, 3, 4, 4, 4 }, VisualVariants = BallasColors() },
                    new UnitPreset { Name = "Lowrider", VehicleModels = new List<string> { "buccaneer2", "chino2", "voodoo2", "manana2", "tornado5", "minivan2", "tahoma" },
                      PedModels = new List<string> { "g_m_y_ballaeast_01", "g_m_y_ballaorig_01", "g_m_y_ballasout_01" }, Occupants = 2, Health = 150, Armor = 0, Accuracy = 28,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 4, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 2, 4, 5, 4, 4 }, VisualVariants = BallasColors() },
                    new UnitPreset { Name = "Carload", VehicleModels = new List<string> { "primo2", "premier", "intruder", "faction2", "stanier", "emperor" },
                      PedModels = new List<string> { "g_m_y_ballaeast_01", "g_m_y_ballaorig_01", "g_m_y_ballasout_01" }, Occupants = 4, Health = 150, Armor = 0, Accuracy = 30,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 2, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 2, 3, 4, 4 }, VisualVariants = BallasColors() },
                    new UnitPreset { Name = "Muscle chase", VehicleModels = new List<string> { "buffalo2", "dominator", "gauntlet", "sabregt", "ruiner" },
                      PedModels = new List<string> { "g_m_y_ballaeast_01", "g_m_y_ballaorig_01" }, Occupants = 2, SpeedChaseOnly = true,
                      Performance = new VehiclePerformance { TorqueScaleOverride = 1.65f, TopSpeedDelta = 75f }, Health = 175, Armor = 0, Accuracy = 30,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 3, 3 }, VisualVariants = BallasColors() },
                    new UnitPreset { Name = "Convoi OG", VehicleModels = new List<string> { "granger", "patriot", "baller" },
                      PedModels = new List<string> { "g_m_y_ballaeast_01", "g_m_y_ballaorig_01", "g_m_y_ballasout_01" }, Occupants = 6, Health = 175, Armor = 0, Accuracy = 32,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 0, 0, 1, 2, 3 }, VisualVariants = BallasColors() },
                }
            };
            // Muscle chase is the faction's SpeedChaseOnly preset, with TorqueScaleOverride 1.65
            // and TopSpeedDelta 75. Across the class, each faction has exactly one SpeedChaseOnly
            // preset, and Performance is set only on those fifteen presets.
            return f;
        }




        /// <summary>
        /// Same shape as BallasColor: only the primary index varies between calls, and every other
        /// colour field is fixed.
        /// </summary>
        private static VehicleVisuals CartelColor(int primary)
        {
            return new VehicleVisuals
            {
                PrimaryColorIndex = primary,
                SecondaryColorIndex = 0,
                PearlExtra = 0,
                ClearCustomPrimary = true,
                ClearCustomSecondary = true
            };
        }
        /// <summary>
        /// Primaries 62, 61, 64 and 73. Seven Cartel presets call this, and each receives its own
        /// list with its own four objects.
        /// </summary>
        private static List<VehicleVisuals> CartelColors()
        {
            return new List<VehicleVisuals>
            {
                CartelColor(62),
                CartelColor(61),
                CartelColor(64),
                CartelColor(73)
            };
        }

        /// <summary>
        /// Eight presets, the largest count in the class, matched only by LSSD and Police. Garde
        /// rapprochee is the only preset using the two mexboss models. Chasse rapide is the only
        /// preset anywhere with both Occupants 2 and GroupSpawn 2; every other GroupSpawn preset
        /// has one occupant. All presets except the on-foot sicarios carry CartelColors.
        /// </summary>
        public static FactionConfig Cartel()
        {
            // Intervals run 10000 down to 5000 ms, with KillsToAdvance 6, 14, 26, 42 and 0. The
            // eight CountByStar arrays sum to 4, 9, 15, 19 and 22 by position. Two of them, Convoi
            // du patron and Garde rapprochee, stay at 0 until position 3.
            var f = new FactionConfig
            {
                Name = "CARTEL",
                DisplayName = "Cartel",
                RelationshipGroupName = "EF_CARTEL",
                PowerScale = 1.25f,
                TorqueScale = 1.25f,
                HudR = 40,
                HudG = 80,
                HudB = 190,
                BlipColorId = 29,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 10000, KillsToAdvance = 6 },
                    new StarLevel { SpawnIntervalMs = 8500, KillsToAdvance = 14 },
                    new StarLevel { SpawnIntervalMs = 7000, KillsToAdvance = 26 },
                    new StarLevel { SpawnIntervalMs = 5800, KillsToAdvance = 42 },
                    new StarLevel { SpawnIntervalMs = 5000, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 42f,
                    DisembarkDistance = 25f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Sicarios a pied", OnFoot = true,
                      PedModels = new List<string> { "g_m_y_mexgoon_01", "g_m_y_mexgoon_02", "g_m_y_mexgoon_03" },
                      Occupants = 4, Health = 200, Armor = 25, Accuracy = 36, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 230 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultRifle, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 2, 2, 3 } },
                    new UnitPreset { Name = "Guetteurs", VehicleModels = new List<string> { "schafter2", "fugitive", "premier", "primo" },
                      PedModels = new List<string> { "g_m_y_mexgoon_01", "g_m_y_mexgoon_02" }, Occupants = 2, Health = 200, Armor = 25, Accuracy = 32,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 2, 3, 4, 3, 3 }, VisualVariants = CartelColors() },
                    new UnitPreset { Name = "Sicario moto", VehicleModels = new List<string> { "sanchez", "bati", "manchez" },
                      PedModels = new List<string> { "g_m_y_mexgoon_01", "g_m_y_mexgoon_03" }, Occupants = 1, GroupSpawn = 2, Health = 200, Armor = 0, Accuracy = 32,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 2, 3, 3, 3, 3 }, VisualVariants = CartelColors() },
                    new UnitPreset { Name = "Escorte SUV", VehicleModels = new List<string> { "cavalcade", "granger", "dubsta", "baller" },
                      PedModels = new List<string> { "g_m_y_mexgoon_01", "g_m_y_mexgoon_02", "g_m_y_mexgoon_03" }, Occupants = 4, Health = 220, Armor = 50, Accuracy = 36,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 0, 1, 2, 3, 3 }, VisualVariants = CartelColors() },
                    new UnitPreset { Name = "Chasse rapide", VehicleModels = new List<string> { "bati", "feltzer2", "ninef", "comet2" },
                      PedModels = new List<string> { "g_m_y_mexgoon_02", "g_m_y_mexgoon_03" }, Occupants = 2, GroupSpawn = 2, SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.7f, TopSpeedDelta = 80f },
                      Health = 220, Armor = 25, Accuracy = 36,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 2, 2, 3, 3 }, VisualVariants = CartelColors() },
                    new UnitPreset { Name = "Convoi 4x4", VehicleModels = new List<string> { "rebel2", "sandking", "kamacho" },
                      PedModels = new List<string> { "g_m_y_mexgoon_02", "g_m_y_mexgoon_03" }, Occupants = 4, Health = 240, Armor = 75, Accuracy = 40,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.AssaultRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CompactRifle, Weight = 2, Ammo = 240 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 60 } },
                      CountByStar = new[] { 0, 0, 2, 2, 3 }, VisualVariants = CartelColors() },
                    new UnitPreset { Name = "Convoi du patron", VehicleModels = new List<string> { "granger", "dubsta2", "cavalcade2" },
                      PedModels = new List<string> { "g_m_y_mexgoon_01", "g_m_y_mexgoon_02", "g_m_y_mexgoon_03" }, Occupants = 6, Health = 240, Armor = 75, Accuracy = 40,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultRifle, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 0, 2, 2 }, VisualVariants = CartelColors() },
                    new UnitPreset { Name = "Garde rapprochee", VehicleModels = new List<string> { "dubsta2", "cavalcade2", "baller" },
                      PedModels = new List<string> { "g_m_m_mexboss_01", "g_m_m_mexboss_02" }, Occupants = 4, Health = 270, Armor = 100, Accuracy = 46, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultShotgun, Weight = 1, Ammo = 60 } },
                      CountByStar = new[] { 0, 0, 0, 1, 2 }, VisualVariants = CartelColors() },
                }
            };
            // Guetteurs is the only Cartel array that falls, going 2, 3, 4 and then back to 3. The
            // other seven never decrease from one position to the next.
            return f;
        }




        /// <summary>
        /// Returns a new two-entry list on each call. All seven Cayo presets call it, so no two
        /// share the same list object.
        /// </summary>
        private static List<string> CayoGuards() { return new List<string> { "g_m_m_cartelguards_01", "g_m_y_cartelguard_01" }; }

        /// <summary>
        /// Seven presets. None of them sets VisualVariants, Siren or ForcedComponents, so the Cayo
        /// config carries only models, stats, weapons and counts for its units.
        /// </summary>
        public static FactionConfig CayoPerico()
        {
            // KillsToAdvance 6, 15, 28, 46, 0 is the same threshold ladder as Army and
            // ShadowCompany. Only the intervals differ: 10500, 9000, 7500, 6400 and 5600 ms.
            var f = new FactionConfig
            {
                Name = "CAYOPERICO",
                DisplayName = "Cartel de Cayo Perico",
                RelationshipGroupName = "EF_CAYO",
                PowerScale = 1.25f,
                TorqueScale = 1.25f,
                HudR = 0,
                HudG = 190,
                HudB = 170,
                BlipColorId = 23,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 10500, KillsToAdvance = 6 },
                    new StarLevel { SpawnIntervalMs = 9000, KillsToAdvance = 15 },
                    new StarLevel { SpawnIntervalMs = 7500, KillsToAdvance = 28 },
                    new StarLevel { SpawnIntervalMs = 6400, KillsToAdvance = 46 },
                    new StarLevel { SpawnIntervalMs = 5600, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 42f,
                    DisembarkDistance = 26f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Gardes a pied", OnFoot = true, PedModels = CayoGuards(), Occupants = 4, Health = 230, Armor = 75, Accuracy = 40,
                      Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 235 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.AssaultRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 60 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "Patrouille buggy", VehicleModels = new List<string> { "mesa", "dune", "bifta", "verus" }, PedModels = CayoGuards(), Occupants = 2, Health = 240, Armor = 75, Accuracy = 40,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultRifle, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 2, 3, 3, 3, 2 } },
                    new UnitPreset { Name = "Technical", VehicleModels = new List<string> { "technical", "rebel2", "kamacho" }, PedModels = CayoGuards(), Occupants = 4, Health = 250, Armor = 100, Accuracy = 42,
                      Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 240 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.AssaultRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 60 } },
                      CountByStar = new[] { 0, 2, 3, 3, 3 } },
                    new UnitPreset { Name = "Poursuite tout-terrain", VehicleModels = new List<string> { "trophytruck", "kuruma", "sandking", "kamacho" }, PedModels = CayoGuards(), Occupants = 2, SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.7f, TopSpeedDelta = 80f },
                      Health = 240, Armor = 75, Accuracy = 42,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultSMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "Escorte 4x4", VehicleModels = new List<string> { "mesa3", "baller", "sandking", "patriot" }, PedModels = CayoGuards(), Occupants = 4, Health = 260, Armor = 100, Accuracy = 44,
                      Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 245 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultRifle, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 3, 3 } },
                    new UnitPreset { Name = "Transport Insurgent", VehicleModels = new List<string> { "insurgent2", "insurgent" }, PedModels = CayoGuards(), Occupants = 8, Health = 270, Armor = 150, Accuracy = 46,
                      Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 255 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AdvancedRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MG, Weight = 1, Ammo = 400 } },
                      CountByStar = new[] { 0, 0, 1, 2, 2 } },
                    new UnitPreset { Name = "Garde d'elite", VehicleModels = new List<string> { "insurgent2", "dubsta2", "baller" }, PedModels = CayoGuards(), Occupants = 4, Health = 300, Armor = 175, Accuracy = 52,
                      Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 270 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatMG, Weight = 2, Ammo = 400 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultShotgun, Weight = 1, Ammo = 60 } },
                      CountByStar = new[] { 0, 0, 0, 1, 2 } },
                }
            };
            // Patrouille buggy falls from 3 to 2 at the last position, and Transport Insurgent
            // carries 8 occupants, the same as ShadowCompany's transport. Garde d'elite is 0 until
            // position 3 and uses the file's highest ShootRate, 270.
            return f;
        }




        /// <summary>
        /// Same shape as BallasColor, with only the primary index supplied.
        /// </summary>
        private static VehicleVisuals FamiliesColor(int primary)
        {
            return new VehicleVisuals
            {
                PrimaryColorIndex = primary,
                SecondaryColorIndex = 0,
                PearlExtra = 0,
                ClearCustomPrimary = true,
                ClearCustomSecondary = true
            };
        }
        /// <summary>
        /// Primaries 53, 55, 92 and 49, rebuilt per call so the six Families vehicle presets each
        /// own separate objects.
        /// </summary>
        private static List<VehicleVisuals> FamiliesColors()
        {
            return new List<VehicleVisuals>
            {
                FamiliesColor(53),
                FamiliesColor(55),
                FamiliesColor(92),
                FamiliesColor(49)
            };
        }

        /// <summary>
        /// Seven presets. Six vehicle presets use FamiliesColors, and the on-foot group is the only
        /// one without. OG Crew is the only vehicle preset here with a Combat block. Van and OG
        /// Crew have Armor 25; all the others have 0.
        /// </summary>
        public static FactionConfig Families()
        {
            // Intervals 8800 down to 4400 ms, with KillsToAdvance 6, 14, 24, 40 and 0. The seven
            // arrays sum to 4, 11, 18, 21 and 24 by position. For example, position 2 is
            // 2+4+5+3+2+2+0.
            var f = new FactionConfig
            {
                Name = "FAMILIES",
                DisplayName = "Families",
                RelationshipGroupName = "EF_FAMILIES",
                PowerScale = 1.2f,
                TorqueScale = 1.2f,
                HudR = 60,
                HudG = 200,
                HudB = 80,
                BlipColorId = 2,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 8800, KillsToAdvance = 6 },
                    new StarLevel { SpawnIntervalMs = 7200, KillsToAdvance = 14 },
                    new StarLevel { SpawnIntervalMs = 6000, KillsToAdvance = 24 },
                    new StarLevel { SpawnIntervalMs = 5200, KillsToAdvance = 40 },
                    new StarLevel { SpawnIntervalMs = 4400, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 40f,
                    DisembarkDistance = 25f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Pietons Families", OnFoot = true,
                      PedModels = new List<string> { "g_m_y_famca_01", "g_m_y_famdnf_01", "g_m_y_famfor_01" },
                      Occupants = 4, Health = 175, Armor = 0, Accuracy = 30, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 215 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 1, Ammo = 150 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "Biker Families", VehicleModels = new List<string> { "bagger", "daemon", "daemon2", "manchez" },
                      PedModels = new List<string> { "g_m_y_famca_01", "g_m_y_famfor_01" }, Occupants = 1, GroupSpawn = 2, Health = 175, Armor = 0, Accuracy = 28,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 2, 3, 4, 4, 4 }, VisualVariants = FamiliesColors() },
                    new UnitPreset { Name = "Duo de rue", VehicleModels = new List<string> { "emperor", "manana", "tornado", "buccaneer", "peyote", "tahoma" },
                      PedModels = new List<string> { "g_m_y_famca_01", "g_m_y_famdnf_01", "g_m_y_famfor_01" }, Occupants = 2, Health = 175, Armor = 0, Accuracy = 30,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 2, 4, 5, 4, 4 }, VisualVariants = FamiliesColors() },
                    new UnitPreset { Name = "Carload", VehicleModels = new List<string> { "primo", "premier", "emperor", "stanier", "intruder" },
                      PedModels = new List<string> { "g_m_y_famca_01", "g_m_y_famdnf_01", "g_m_y_famfor_01" }, Occupants = 4, Health = 175, Armor = 0, Accuracy = 32,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 0, 2, 3, 4, 4 }, VisualVariants = FamiliesColors() },
                    new UnitPreset { Name = "Tuners", VehicleModels = new List<string> { "sultan", "futo", "buffalo", "kuruma", "blista" },
                      PedModels = new List<string> { "g_m_y_famca_01", "g_m_y_famdnf_01" }, Occupants = 2, SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.7f, TopSpeedDelta = 80f },
                      Health = 175, Armor = 0, Accuracy = 32,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 3, 3 }, VisualVariants = FamiliesColors() },
                    new UnitPreset { Name = "Van", VehicleModels = new List<string> { "youga", "burrito3", "gburrito2" },
                      PedModels = new List<string> { "g_m_y_famca_01", "g_m_y_famdnf_01", "g_m_y_famfor_01" }, Occupants = 4, Health = 200, Armor = 25, Accuracy = 34,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CompactRifle, Weight = 2, Ammo = 240 }, new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 0, 0, 2, 2, 3 }, VisualVariants = FamiliesColors() },
                    new UnitPreset { Name = "OG Crew", VehicleModels = new List<string> { "baller", "dominator", "buffalo" },
                      PedModels = new List<string> { "g_m_y_famca_01", "g_m_y_famdnf_01" }, Occupants = 4, Health = 200, Armor = 25, Accuracy = 38, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 220 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CompactRifle, Weight = 3, Ammo = 240 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 0, 2, 3 }, VisualVariants = FamiliesColors() },
                }
            };
            // Duo de rue mirrors Ballas Lowrider with 2, 4, 5, 4, 4, the only Families array that
            // drops. OG Crew stays at 0 for three positions, then 2 and 3.
            return f;
        }




        /// <summary>
        /// Six presets in two groups. The first two use s_m_m_security_01; the other four use
        /// s_m_m_highsec_01 and _02 with more Health, Armor and Accuracy. The first group's counts
        /// fall to 0 at the last position while the second group's rise. No preset here sets
        /// VisualVariants.
        /// </summary>
        public static FactionConfig HighSecurity()
        {
            // KillsToAdvance 5, 13, 24, 40 and 0; intervals 10000 down to 5400 ms. By position,
            // the two security presets sum to 3, 5, 5, 2 and 0, and the four highsec presets sum
            // to 0, 0, 3, 9 and 13. The total per position goes 3, 5, 8, 11, 13.
            var f = new FactionConfig
            {
                Name = "HIGHSEC",
                DisplayName = "Haute Securite",
                RelationshipGroupName = "EF_HIGHSEC",
                PowerScale = 1.15f,
                TorqueScale = 1.15f,
                HudR = 140,
                HudG = 150,
                HudB = 175,
                BlipColorId = 39,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 10000, KillsToAdvance = 5 },
                    new StarLevel { SpawnIntervalMs = 8500, KillsToAdvance = 13 },
                    new StarLevel { SpawnIntervalMs = 7200, KillsToAdvance = 24 },
                    new StarLevel { SpawnIntervalMs = 6200, KillsToAdvance = 40 },
                    new StarLevel { SpawnIntervalMs = 5400, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 40f,
                    DisembarkDistance = 25f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Patrouille securite",
                      VehicleModels = new List<string> { "dilettante2" }, PedModels = new List<string> { "s_m_m_security_01" }, Occupants = 2, Health = 175, Armor = 25, Accuracy = 34,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 1, Ammo = 180 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 2, 3, 3, 1, 0 }, Siren = true, MuteSiren = true },
                    new UnitPreset { Name = "Gardes a pied", OnFoot = true,
                      PedModels = new List<string> { "s_m_m_security_01" },
                      Occupants = 3, Health = 175, Armor = 25, Accuracy = 34, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 220 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 60 } },
                      CountByStar = new[] { 1, 2, 2, 1, 0 } },
                    new UnitPreset { Name = "Escorte elite", VehicleModels = new List<string> { "granger", "baller", "schafter2", "dubsta2" },
                      PedModels = new List<string> { "s_m_m_highsec_01", "s_m_m_highsec_02" }, Occupants = 4, Health = 230, Armor = 125, Accuracy = 46,
                      Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 245 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 1, 3, 4 } },
                    new UnitPreset { Name = "Interception elite", VehicleModels = new List<string> { "kuruma2", "schafter2", "comet2" },
                      PedModels = new List<string> { "s_m_m_highsec_01", "s_m_m_highsec_02" }, Occupants = 3, SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.6f, TopSpeedDelta = 70f },
                      Health = 230, Armor = 125, Accuracy = 46,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 1, 2, 3 } },
                    new UnitPreset { Name = "Elite a pied", OnFoot = true,
                      PedModels = new List<string> { "s_m_m_highsec_01", "s_m_m_highsec_02" },
                      Occupants = 3, Health = 230, Armor = 125, Accuracy = 48, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 1, 2, 3 } },
                    new UnitPreset { Name = "Intervention lourde", VehicleModels = new List<string> { "granger", "dubsta2", "baller" },
                      PedModels = new List<string> { "s_m_m_highsec_01", "s_m_m_highsec_02" }, Occupants = 4, Health = 250, Armor = 150, Accuracy = 52, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 255 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultShotgun, Weight = 1, Ammo = 60 } },
                      CountByStar = new[] { 0, 0, 0, 2, 3 } },
                }
            };
            // Patrouille securite sets both Siren and MuteSiren. In the whole class, only this
            // preset and Police's Banalisee set MuteSiren.
            return f;
        }




        /// <summary>
        /// Eight presets. PowerScale and TorqueScale are 1.1, the lowest values in the class. Every
        /// preset except the on-foot deputies and Pisteurs has Siren set.
        /// </summary>
        public static FactionConfig LSSD()
        {
            // Intervals 9500 down to 5000 ms, with KillsToAdvance 6, 14, 24, 40 and 0, the same
            // thresholds as Families. DisembarkDistance is 28, as in Army and Clowns.
            var f = new FactionConfig
            {
                Name = "LSSD",
                DisplayName = "Sheriff LSSD",
                RelationshipGroupName = "EF_LSSD",
                PowerScale = 1.1f,
                TorqueScale = 1.1f,
                HudR = 210,
                HudG = 175,
                HudB = 90,
                BlipColorId = 5,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 9500, KillsToAdvance = 6 },
                    new StarLevel { SpawnIntervalMs = 8000, KillsToAdvance = 14 },
                    new StarLevel { SpawnIntervalMs = 6800, KillsToAdvance = 24 },
                    new StarLevel { SpawnIntervalMs = 5800, KillsToAdvance = 40 },
                    new StarLevel { SpawnIntervalMs = 5000, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 40f,
                    DisembarkDistance = 28f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Adjoints a pied", OnFoot = true, PedModels = new List<string> { "s_m_y_sheriff_01", "s_f_y_sheriff_01" },
                      Occupants = 3, Health = 200, Armor = 25, Accuracy = 38, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 220 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 3, Ammo = 60 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 } },
                      CountByStar = new[] { 0, 0, 1, 2, 2 } },
                    new UnitPreset { Name = "Patrouille Sheriff", VehicleModels = new List<string> { "sheriff" }, PedModels = new List<string> { "s_m_y_sheriff_01", "s_f_y_sheriff_01" }, Occupants = 2,
                      Health = 200, Armor = 25, Accuracy = 36, Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 3, Ammo = 40 }, new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 2, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 1, Ammo = 180 } },
                      CountByStar = new[] { 2, 3, 4, 3, 3 }, Siren = true },
                    new UnitPreset { Name = "Motard SAHP", VehicleModels = new List<string> { "policeb" }, PedModels = new List<string> { "s_m_y_hwaycop_01" }, Occupants = 1, GroupSpawn = 2,
                      ForcedProps = new List<PedPropOverride> { new PedPropOverride { PropId = 0, DrawableId = 0 } }, Health = 180, Armor = 10, Accuracy = 34,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 } },
                      CountByStar = new[] { 2, 2, 3, 3, 3 }, Siren = true },
                    new UnitPreset { Name = "Pisteurs", VehicleModels = new List<string> { "sanchez", "manchez2" }, PedModels = new List<string> { "s_m_y_sheriff_01" }, Occupants = 1, GroupSpawn = 2,
                      Health = 200, Armor = 10, Accuracy = 34,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 2, Ammo = 40 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "SUV Sheriff", VehicleModels = new List<string> { "sheriff2" }, PedModels = new List<string> { "s_m_y_sheriff_01", "s_f_y_sheriff_01" }, Occupants = 4,
                      Health = 200, Armor = 50, Accuracy = 38,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 3, Ammo = 60 }, new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 1, Ammo = 240 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 1, Ammo = 180 } },
                      CountByStar = new[] { 0, 1, 2, 3, 3 }, Siren = true },
                    new UnitPreset { Name = "Interception SAHP", VehicleModels = new List<string> { "sheriff", "police3" }, PedModels = new List<string> { "s_m_y_hwaycop_01", "s_m_y_sheriff_01" }, Occupants = 2,
                      SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.6f, TopSpeedDelta = 70f }, Health = 200, Armor = 50, Accuracy = 40,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 2, Ammo = 60 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 200 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 }, Siren = true },
                    new UnitPreset { Name = "Renfort arme", VehicleModels = new List<string> { "sheriff", "sheriff2" }, PedModels = new List<string> { "s_m_y_sheriff_01" }, Occupants = 3, Health = 200, Armor = 75, Accuracy = 42,
                      ForcedComponents = new List<PedComponentOverride> { new PedComponentOverride { ComponentId = 9, DrawableId = 1 }, new PedComponentOverride { ComponentId = 9, DrawableId = 2 } },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 3, Ammo = 60 } },
                      CountByStar = new[] { 0, 0, 2, 2, 3 }, Siren = true },
                    new UnitPreset { Name = "NOOSE", VehicleModels = new List<string> { "riot", "fbi2" }, PedModels = new List<string> { "s_m_y_swat_01" }, Occupants = 8,
                      ForcedProps = new List<PedPropOverride> { new PedPropOverride { PropId = 0, DrawableId = 0 } }, Health = 230, Armor = 125, Accuracy = 48, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 2, Ammo = 60 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 0, 1, 2 }, Siren = true },
                }
            };
            // Renfort arme lists two component overrides for the same ComponentId 9, with
            // DrawableId 1 and 2. TextureId is left unset here, unlike the overrides from
            // ShadowComps, which always set it. Police's Renfort arme has the same pair. Motard
            // SAHP and NOOSE both force prop 0 to drawable 0. NOOSE also carries 8 occupants and
            // stays at 0 until position 3.
            return f;
        }




        /// <summary>
        /// RelationshipGroupName is EF_MERRY, not EF_ plus Name. CayoPerico (EF_CAYO) and
        /// ShadowCompany (EF_SHADOW) differ in the same way; the other twelve factions use EF_
        /// followed by their Name. The group name therefore cannot be rebuilt from Name, although
        /// all fifteen group names are distinct.
        /// </summary>
        public static FactionConfig Merryweather()
        {
            // KillsToAdvance 5, 12, 22, 36 and 0. The 36 at position 3 is the lowest fourth
            // threshold in the class, just under Police's 38.
            var f = new FactionConfig
            {
                Name = "MERRYWEATHER",
                DisplayName = "Merryweather",
                RelationshipGroupName = "EF_MERRY",
                PowerScale = 1.2f,
                TorqueScale = 1.2f,
                HudR = 255,
                HudG = 140,
                HudB = 0,
                BlipColorId = 17,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 10000, KillsToAdvance = 5 },
                    new StarLevel { SpawnIntervalMs = 8500, KillsToAdvance = 12 },
                    new StarLevel { SpawnIntervalMs = 7200, KillsToAdvance = 22 },
                    new StarLevel { SpawnIntervalMs = 6200, KillsToAdvance = 36 },
                    new StarLevel { SpawnIntervalMs = 5400, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 40f,
                    DisembarkDistance = 25f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Equipe d'assaut", OnFoot = true, PedModels = new List<string> { "s_m_y_blackops_01", "s_m_y_blackops_02", "s_m_y_blackops_03" },
                      Occupants = 3, Health = 250, Armor = 125, Accuracy = 50, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 1, 2, 2 } },
                    new UnitPreset { Name = "Patrouille Mesa", VehicleModels = new List<string> { "mesa3", "crusader" }, PedModels = new List<string> { "s_m_y_blackops_01", "s_m_y_blackops_02" }, Occupants = 2,
                      Health = 250, Armor = 100, Accuracy = 46, Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.BullpupRifle, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 2, 3, 3, 2, 2 } },
                    new UnitPreset { Name = "Intercepteur", VehicleModels = new List<string> { "kuruma2", "schafter2" }, PedModels = new List<string> { "s_m_y_blackops_02", "s_m_y_blackops_03" }, Occupants = 3,
                      SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.6f, TopSpeedDelta = 70f }, Health = 250, Armor = 125, Accuracy = 48,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultSMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "Escouade", VehicleModels = new List<string> { "squaddie", "rumpo3", "mesa3" }, PedModels = new List<string> { "s_m_y_blackops_01", "s_m_y_blackops_02", "s_m_y_blackops_03" }, Occupants = 4,
                      Health = 250, Armor = 125, Accuracy = 48, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 3, 3 } },
                    new UnitPreset { Name = "Buggy d'attaque", VehicleModels = new List<string> { "dune", "verus" }, PedModels = new List<string> { "s_m_y_blackops_02", "s_m_y_blackops_03" }, Occupants = 2,
                      Health = 250, Armor = 125, Accuracy = 52, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AdvancedRifle, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 2, 2, 3 } },
                    new UnitPreset { Name = "Transport Insurgent", VehicleModels = new List<string> { "insurgent2", "insurgent" }, PedModels = new List<string> { "s_m_y_blackops_01", "s_m_y_blackops_03" }, Occupants = 7,
                      Health = 280, Armor = 175, Accuracy = 52, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 260 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AdvancedRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MG, Weight = 1, Ammo = 400 } },
                      CountByStar = new[] { 0, 0, 0, 1, 2 } },
                }
            };
            // Six presets, with no Siren, MuteSiren or VisualVariants. Transport Insurgent holds 7
            // occupants, one fewer than the Cayo and ShadowCompany transports that use the same
            // vehicle models.
            return f;
        }



        /// <summary>
        /// Eight presets. Every vehicle preset sets Siren, and the on-foot agents are the only
        /// preset without it. Four presets force prop 0 to drawable 0: Motard LSPD, Interception
        /// moto, Van SWAT and FIB.
        /// </summary>
        public static FactionConfig Police()
        {
            // Intervals 10000 down to 4800 ms, with KillsToAdvance 5, 12, 22, 38 and 0. The first
            // two thresholds equal Merryweather's, and the rest are slightly higher.
            var f = new FactionConfig
            {
                Name = "POLICE",
                DisplayName = "Police LSPD",
                RelationshipGroupName = "EF_POLICE",
                PowerScale = 1.15f,
                TorqueScale = 1.15f,
                HudR = 80,
                HudG = 140,
                HudB = 255,
                BlipColorId = 3,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 10000, KillsToAdvance = 5 },
                    new StarLevel { SpawnIntervalMs = 8500, KillsToAdvance = 12 },
                    new StarLevel { SpawnIntervalMs = 7000, KillsToAdvance = 22 },
                    new StarLevel { SpawnIntervalMs = 5800, KillsToAdvance = 38 },
                    new StarLevel { SpawnIntervalMs = 4800, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 40f,
                    DisembarkDistance = 25f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Agents a pied", OnFoot = true, PedModels = new List<string> { "s_m_y_cop_01", "s_f_y_cop_01" },
                      Occupants = 3, Health = 200, Armor = 50, Accuracy = 40, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 230 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 2, Ammo = 60 }, new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 1, Ammo = 240 } },
                      CountByStar = new[] { 0, 0, 1, 2, 2 } },
                    new UnitPreset { Name = "Motard LSPD", VehicleModels = new List<string> { "policeb" }, PedModels = new List<string> { "s_m_y_hwaycop_01" }, Occupants = 1, GroupSpawn = 2,
                      ForcedProps = new List<PedPropOverride> { new PedPropOverride { PropId = 0, DrawableId = 0 } }, Health = 200, Armor = 25, Accuracy = 35,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 } },
                      CountByStar = new[] { 2, 3, 3, 3, 3 }, Siren = true },
                    new UnitPreset { Name = "Patrouille", VehicleModels = new List<string> { "police", "police2", "police3" }, PedModels = new List<string> { "s_m_y_cop_01", "s_f_y_cop_01" }, Occupants = 2,
                      Health = 200, Armor = 50, Accuracy = 38, Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 2, 3, 4, 3, 2 }, Siren = true },
                    new UnitPreset { Name = "Banalisee", VehicleModels = new List<string> { "police4", "fbi", "fugitive" }, PedModels = new List<string> { "s_m_m_ciasec_01", "s_m_m_fibsec_01" }, Occupants = 2,
                      Health = 200, Armor = 75, Accuracy = 42, Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 1, Ammo = 240 } },
                      CountByStar = new[] { 0, 1, 2, 2, 2 }, Siren = true, MuteSiren = true },
                    new UnitPreset { Name = "Renfort arme", VehicleModels = new List<string> { "police2", "police3" }, PedModels = new List<string> { "s_m_y_cop_01", "s_f_y_cop_01" }, Occupants = 3, Health = 220, Armor = 100, Accuracy = 45,
                      ForcedComponents = new List<PedComponentOverride> { new PedComponentOverride { ComponentId = 9, DrawableId = 1 }, new PedComponentOverride { ComponentId = 9, DrawableId = 2 } },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 60 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 2, 3, 3 }, Siren = true },
                    new UnitPreset { Name = "Interception moto", VehicleModels = new List<string> { "policeb" }, PedModels = new List<string> { "s_m_y_hwaycop_01" }, Occupants = 1, GroupSpawn = 2,
                      SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.7f, TopSpeedDelta = 80f }, ForcedProps = new List<PedPropOverride> { new PedPropOverride { PropId = 0, DrawableId = 0 } }, Health = 200, Armor = 50, Accuracy = 40,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 3, Ammo = 200 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 2, 2, 2, 2 }, Siren = true },
                    new UnitPreset { Name = "Van SWAT", VehicleModels = new List<string> { "riot", "police3" }, PedModels = new List<string> { "s_m_y_swat_01" }, Occupants = 7,
                      ForcedProps = new List<PedPropOverride> { new PedPropOverride { PropId = 0, DrawableId = 0 } }, Health = 250, Armor = 150, Accuracy = 50, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 60 } },
                      CountByStar = new[] { 0, 0, 1, 2, 3 }, Siren = true },
                    new UnitPreset { Name = "FIB", VehicleModels = new List<string> { "fbi", "fbi2" }, PedModels = new List<string> { "s_m_y_swat_01", "s_m_m_fibsec_01" }, Occupants = 4,
                      ForcedProps = new List<PedPropOverride> { new PedPropOverride { PropId = 0, DrawableId = 0 } }, Health = 250, Armor = 175, Accuracy = 55, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 260 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AdvancedRifle, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 0, 1, 2 }, Siren = true },
                }
            };
            // Banalisee is the only preset with ciasec and fibsec models, and it adds MuteSiren to
            // Siren. FIB mixes swat and fibsec models. Patrouille climbs to 4 at position 2 and
            // then falls back to 3 and 2.
            return f;
        }




        /// <summary>
        /// Seven presets. Every one uses ShadowModel alone with RandomizeAppearance false; no other
        /// faction sets RandomizeAppearance. The look is set entirely through ForcedComponents and
        /// ForcedProps. Patrouille SUV uses the Light arrays, Operateur lourd uses the Heavy
        /// arrays, and the remaining five use the Normal arrays.
        /// </summary>
        public static FactionConfig ShadowCompany()
        {
            // Intervals 10000 down to 5000 ms, with KillsToAdvance 6, 15, 28, 46 and 0, the same
            // thresholds as Army and CayoPerico. BlipColorId 1 is also used by Chinese.
            var f = new FactionConfig
            {
                Name = "SHADOWCO",
                DisplayName = "Armee Privee",
                RelationshipGroupName = "EF_SHADOW",
                PowerScale = 1.25f,
                TorqueScale = 1.25f,
                HudR = 210,
                HudG = 40,
                HudB = 40,
                BlipColorId = 1,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 10000, KillsToAdvance = 6 },
                    new StarLevel { SpawnIntervalMs = 8500, KillsToAdvance = 15 },
                    new StarLevel { SpawnIntervalMs = 7200, KillsToAdvance = 28 },
                    new StarLevel { SpawnIntervalMs = 6000, KillsToAdvance = 46 },
                    new StarLevel { SpawnIntervalMs = 5000, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 42f,
                    DisembarkDistance = 26f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Operateurs a pied", OnFoot = true, PedModels = new List<string> { ShadowModel }, RandomizeAppearance = false,
                      ForcedComponents = ShadowComps(NormalCompD, NormalCompT), ForcedProps = ShadowProps(NormalPropD, NormalPropT),
                      Occupants = 4, Health = 250, Armor = 125, Accuracy = 50, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 2, 2 } },
                    new UnitPreset { Name = "Patrouille SUV", VehicleModels = new List<string> { "granger", "baller", "dubsta", "schafter2" }, PedModels = new List<string> { ShadowModel }, RandomizeAppearance = false,
                      ForcedComponents = ShadowComps(LightCompD, LightCompT), ForcedProps = ShadowProps(LightPropD, LightPropT), Occupants = 2,
                      Health = 250, Armor = 100, Accuracy = 46, Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultRifle, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 2, 3, 3, 3, 2 }, VisualVariants = new List<VehicleVisuals> { ShadowBlack() } },
                    new UnitPreset { Name = "Escouade", VehicleModels = new List<string> { "insurgent2", "granger", "mesa3", "kuruma2" }, PedModels = new List<string> { ShadowModel }, RandomizeAppearance = false,
                      ForcedComponents = ShadowComps(NormalCompD, NormalCompT), ForcedProps = ShadowProps(NormalPropD, NormalPropT), Occupants = 4, Health = 260, Armor = 125, Accuracy = 48, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 2, 3, 3, 3 }, VisualVariants = new List<VehicleVisuals> { ShadowBlack() } },
                    new UnitPreset { Name = "Interception", VehicleModels = new List<string> { "kuruma2", "trophytruck", "sandking" }, PedModels = new List<string> { ShadowModel }, RandomizeAppearance = false,
                      ForcedComponents = ShadowComps(NormalCompD, NormalCompT), ForcedProps = ShadowProps(NormalPropD, NormalPropT), Occupants = 3,
                      SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.7f, TopSpeedDelta = 80f }, Health = 250, Armor = 100, Accuracy = 48,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultSMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 }, VisualVariants = new List<VehicleVisuals> { ShadowBlack() } },
                    new UnitPreset { Name = "Technical", VehicleModels = new List<string> { "technical", "insurgent" }, PedModels = new List<string> { ShadowModel }, RandomizeAppearance = false,
                      ForcedComponents = ShadowComps(NormalCompD, NormalCompT), ForcedProps = ShadowProps(NormalPropD, NormalPropT),
                      Occupants = 4, Health = 270, Armor = 150, Accuracy = 50, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 255 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.AdvancedRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MG, Weight = 2, Ammo = 400 } },
                      CountByStar = new[] { 0, 0, 2, 2, 3 }, VisualVariants = new List<VehicleVisuals> { ShadowBlack() } },
                    new UnitPreset { Name = "Transport Insurgent", VehicleModels = new List<string> { "insurgent2" }, PedModels = new List<string> { ShadowModel }, RandomizeAppearance = false,
                      ForcedComponents = ShadowComps(NormalCompD, NormalCompT), ForcedProps = ShadowProps(NormalPropD, NormalPropT), Occupants = 8,
                      Health = 280, Armor = 175, Accuracy = 50, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 260 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AdvancedRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MG, Weight = 1, Ammo = 400 } },
                      CountByStar = new[] { 0, 0, 1, 2, 2 }, VisualVariants = new List<VehicleVisuals> { ShadowBlack() } },
                    new UnitPreset { Name = "Operateur lourd", VehicleModels = new List<string> { "insurgent2", "dubsta2" }, PedModels = new List<string> { ShadowModel }, RandomizeAppearance = false,
                      ForcedComponents = ShadowComps(HeavyCompD, HeavyCompT), ForcedProps = ShadowProps(HeavyPropD, HeavyPropT), Occupants = 4,
                      Health = 320, Armor = 200, Accuracy = 54, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 270 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CombatMG, Weight = 3, Ammo = 500 }, new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultShotgun, Weight = 1, Ammo = 60 } },
                      CountByStar = new[] { 0, 0, 0, 1, 2 }, VisualVariants = new List<VehicleVisuals> { ShadowBlack() } },
                }
            };
            // Each vehicle preset gets its own one-item list holding a new ShadowBlack object, so
            // the six lists share nothing. ShadowComps and ShadowProps are likewise called once
            // per preset, giving each preset separate override lists built from the shared arrays.
            return f;
        }

        /// <summary>
        /// Drawable per component index 0 to 11, read by ShadowComps with the array position as
        /// ComponentId. It differs from NormalCompD only at index 9, where it holds 15 instead of
        /// 16. These arrays are shared by every ShadowCompany call, so writing into one would
        /// change the outfits of all later calls.
        /// </summary>
        private static readonly int[] LightCompD = { 0, 52, 0, 1, 34, 0, 24, 0, 0, 15, 0, 53 };
        /// <summary>
        /// Identical to NormalCompT. Only indices 8 and 9 hold 2, so those two components get
        /// TextureId 2 and the other ten get 0.
        /// </summary>
        private static readonly int[] LightCompT = { 0, 0, 0, 0, 0, 0, 0, 0, 2, 2, 0, 0 };
        /// <summary>
        /// Used by five ShadowCompany presets. ShadowComps copies all twelve entries, including the
        /// zeros, because a 0 passes the d[i] &gt;= 0 test.
        /// </summary>
        private static readonly int[] NormalCompD = { 0, 52, 0, 1, 34, 0, 24, 0, 0, 16, 0, 53 };
        private static readonly int[] NormalCompT = { 0, 0, 0, 0, 0, 0, 0, 0, 2, 2, 0, 0 };
        /// <summary>
        /// Differs from NormalCompD at index 8 (127), index 9 (46) and index 11 (54). The other
        /// nine entries are the same.
        /// </summary>
        private static readonly int[] HeavyCompD = { 0, 52, 0, 1, 34, 0, 24, 0, 127, 46, 0, 54 };
        /// <summary>
        /// All twelve entries are zero. Every Heavy component therefore gets TextureId 0, including
        /// indices 8 and 9, which get 2 in the Light and Normal outfits. Its length matches
        /// HeavyCompD, so the zero fallback in ShadowComps is never needed here.
        /// </summary>
        private static readonly int[] HeavyCompT = new int[12];
        /// <summary>
        /// Index 0 holds -1, which ShadowProps skips. Only one override is produced: PropId 1 with
        /// DrawableId 0 and TextureId 0. Prop 0 is left untouched for Light-outfit peds.
        /// </summary>
        private static readonly int[] LightPropD = { -1, 0 };
        /// <summary>
        /// Two zeros, so the single Light prop override gets TextureId 0.
        /// </summary>
        private static readonly int[] LightPropT = new int[2];
        /// <summary>
        /// Both entries are non-negative, so ShadowProps yields two overrides: PropId 0 with
        /// DrawableId 150 and PropId 1 with DrawableId 55, both with TextureId 0 from NormalPropT.
        /// </summary>
        private static readonly int[] NormalPropD = { 150, 55 };
        private static readonly int[] NormalPropT = new int[2];
        /// <summary>
        /// Both entries pass the &gt;= 0 test and produce overrides for PropId 0 and 1. A 0 is kept
        /// as an explicit drawable, unlike a -1, which is skipped.
        /// </summary>
        private static readonly int[] HeavyPropD = { 123, 0 };
        private static readonly int[] HeavyPropT = new int[2];

        /// <summary>
        /// Turns a pair of parallel arrays into a list of component overrides, using the array
        /// index as ComponentId. d sets the count and must not be null, because d.Length is read. t
        /// may be null or shorter than d, and any missing texture becomes 0. For NormalCompD and
        /// NormalCompT, the loop yields twelve overrides, and index 9 becomes ComponentId 9,
        /// DrawableId 16, TextureId 2.
        /// </summary>
        private static List<PedComponentOverride> ShadowComps(int[] d, int[] t)
        {
            // A new list per call, so presets built from the same arrays never share an override
            // list.
            var l = new List<PedComponentOverride>();
            // Negative drawables are skipped entirely rather than added, so -1 marks a component
            // to leave as is. The bounds check on t keeps a short texture array from throwing
            // IndexOutOfRangeException.
            for (int i = 0; i < d.Length; i++) if (d[i] >= 0) l.Add(new PedComponentOverride { ComponentId = i, DrawableId = d[i], TextureId = (t != null && i < t.Length) ? t[i] : 0 });
            return l;
        }
        /// <summary>
        /// Same loop as ShadowComps, but for props, with the index as PropId. For LightPropD {-1,
        /// 0}, index 0 is skipped and the result holds one override: PropId 1, DrawableId 0,
        /// TextureId 0. For NormalPropD it holds two.
        /// </summary>
        private static List<PedPropOverride> ShadowProps(int[] d, int[] t)
        {
            var l = new List<PedPropOverride>();
            // The d[i] >= 0 test is what lets LightPropD drop prop 0. The t check falls back to
            // TextureId 0 when t is null or too short.
            for (int i = 0; i < d.Length; i++) if (d[i] >= 0) l.Add(new PedPropOverride { PropId = i, DrawableId = d[i], TextureId = (t != null && i < t.Length) ? t[i] : 0 });
            return l;
        }
        /// <summary>
        /// The primary-0 case of the shared colour-variant shape. It returns a new object per call,
        /// so each ShadowCompany list holds a distinct instance.
        /// </summary>
        private static VehicleVisuals ShadowBlack() { return new VehicleVisuals { PrimaryColorIndex = 0, SecondaryColorIndex = 0, PearlExtra = 0, ClearCustomPrimary = true, ClearCustomSecondary = true }; }



        /// <summary>
        /// Same shape as BallasColor, with only the primary index passed in.
        /// </summary>
        private static VehicleVisuals VagosColor(int primary)
        {
            return new VehicleVisuals
            {
                PrimaryColorIndex = primary,
                SecondaryColorIndex = 0,
                PearlExtra = 0,
                ClearCustomPrimary = true,
                ClearCustomSecondary = true
            };
        }
        /// <summary>
        /// Primaries 88, 89, 91 and 99. The five Vagos vehicle presets each get their own list.
        /// </summary>
        private static List<VehicleVisuals> VagosColors()
        {
            return new List<VehicleVisuals>
            {
                VagosColor(88),
                VagosColor(89),
                VagosColor(91),
                VagosColor(99)
            };
        }

        /// <summary>
        /// Six presets using the same three g_m_y_mexgoon models as Cartel. The star table, every
        /// CountByStar array, Health, Armor 0, Accuracy and weapon lists match Ballas preset for
        /// preset. Tuning one of the two factions does not change the other, because each builds
        /// its own objects.
        /// </summary>
        public static FactionConfig Vagos()
        {
            // Identical to the Ballas table: 8000, 6500, 5200, 4400 and 3800 ms with
            // KillsToAdvance 6, 14, 26, 44 and 0. The arrays likewise sum to 4, 11, 17, 19 and 21
            // by position.
            var f = new FactionConfig
            {
                Name = "VAGOS",
                DisplayName = "Vagos",
                RelationshipGroupName = "EF_VAGOS",
                PowerScale = 1.15f,
                TorqueScale = 1.15f,
                HudR = 230,
                HudG = 200,
                HudB = 40,
                BlipColorId = 66,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 8000, KillsToAdvance = 6 },
                    new StarLevel { SpawnIntervalMs = 6500, KillsToAdvance = 14 },
                    new StarLevel { SpawnIntervalMs = 5200, KillsToAdvance = 26 },
                    new StarLevel { SpawnIntervalMs = 4400, KillsToAdvance = 44 },
                    new StarLevel { SpawnIntervalMs = 3800, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 40f,
                    DisembarkDistance = 25f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Pietons Vagos", OnFoot = true,
                      PedModels = new List<string> { "g_m_y_mexgoon_01", "g_m_y_mexgoon_02", "g_m_y_mexgoon_03" },
                      Occupants = 4, Health = 150, Armor = 0, Accuracy = 28, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 210 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "Biker Vagos", VehicleModels = new List<string> { "manchez", "daemon2", "hexer", "bagger", "avarus" },
                      PedModels = new List<string> { "g_m_y_mexgoon_01", "g_m_y_mexgoon_02" }, Occupants = 1, GroupSpawn = 2, Health = 150, Armor = 0, Accuracy = 26,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 2, 3, 4, 4, 4 }, VisualVariants = VagosColors() },
                    new UnitPreset { Name = "Lowrider Vagos", VehicleModels = new List<string> { "buccaneer2", "chino2", "voodoo2", "tornado5", "minivan2", "tahoma" },
                      PedModels = new List<string> { "g_m_y_mexgoon_01", "g_m_y_mexgoon_02", "g_m_y_mexgoon_03" }, Occupants = 2, Health = 150, Armor = 0, Accuracy = 28,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 4, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 2, 4, 5, 4, 4 }, VisualVariants = VagosColors() },
                    new UnitPreset { Name = "Carload Vagos", VehicleModels = new List<string> { "primo2", "premier", "intruder", "faction2", "stanier", "emperor" },
                      PedModels = new List<string> { "g_m_y_mexgoon_01", "g_m_y_mexgoon_02", "g_m_y_mexgoon_03" }, Occupants = 4, Health = 150, Armor = 0, Accuracy = 30,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 2, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 2, 3, 4, 4 }, VisualVariants = VagosColors() },
                    new UnitPreset { Name = "Muscle chase", VehicleModels = new List<string> { "buffalo2", "dominator", "gauntlet", "sabregt", "ruiner" },
                      PedModels = new List<string> { "g_m_y_mexgoon_01", "g_m_y_mexgoon_02" }, Occupants = 2, SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.65f, TopSpeedDelta = 75f },
                      Health = 175, Armor = 0, Accuracy = 30, Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 3, 3 }, VisualVariants = VagosColors() },
                    new UnitPreset { Name = "Convoi Vagos", VehicleModels = new List<string> { "granger", "patriot", "baller" },
                      PedModels = new List<string> { "g_m_y_mexgoon_01", "g_m_y_mexgoon_02", "g_m_y_mexgoon_03" }, Occupants = 6, Health = 175, Armor = 0, Accuracy = 32,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 0, 0, 1, 2, 3 }, VisualVariants = VagosColors() },
                }
            };
            // The vehicle lists also follow Ballas, but Lowrider Vagos omits manana2, and Biker
            // Vagos holds the same five bikes in a different order. Carload, Muscle chase and
            // Convoi use the same models as their Ballas counterparts.
            return f;
        }




        /// <summary>
        /// Same shape as BallasColor, with only the primary index supplied.
        /// </summary>
        private static VehicleVisuals LostColor(int primary)
        {
            return new VehicleVisuals
            {
                PrimaryColorIndex = primary,
                SecondaryColorIndex = 0,
                PearlExtra = 0,
                ClearCustomPrimary = true,
                ClearCustomSecondary = true
            };
        }
        /// <summary>
        /// Primaries 0, 1, 147 and 40. Meute de bikers is the only Lost preset that uses these, so
        /// the other four Lost presets carry no VisualVariants.
        /// </summary>
        private static List<VehicleVisuals> LostColors()
        {
            return new List<VehicleVisuals>
            {
                LostColor(0),
                LostColor(1),
                LostColor(147),
                LostColor(40)
            };
        }

        /// <summary>
        /// Five presets. Meute de bikers is the only preset in the class to set GroupSpawnMax (6,
        /// above its GroupSpawn of 3). Its CountByStar of 5, 6, 8, 9, 10 is the largest array
        /// anywhere. Every Lost preset has Armor 0.
        /// </summary>
        public static FactionConfig LostMC()
        {
            // The final interval of 3700 ms is the shortest last level in the class, and
            // DisembarkDistance 24 is the smallest. KillsToAdvance 6, 14, 26, 44 and 0 matches
            // Ballas and Vagos.
            var f = new FactionConfig
            {
                Name = "LOSTMC",
                DisplayName = "The Lost MC",
                RelationshipGroupName = "EF_LOSTMC",
                PowerScale = 1.2f,
                TorqueScale = 1.2f,
                HudR = 185,
                HudG = 185,
                HudB = 185,
                BlipColorId = 39,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 8000, KillsToAdvance = 6 },
                    new StarLevel { SpawnIntervalMs = 6500, KillsToAdvance = 14 },
                    new StarLevel { SpawnIntervalMs = 5200, KillsToAdvance = 26 },
                    new StarLevel { SpawnIntervalMs = 4400, KillsToAdvance = 44 },
                    new StarLevel { SpawnIntervalMs = 3700, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 42f,
                    DisembarkDistance = 24f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Pietons Lost", OnFoot = true,
                      PedModels = new List<string> { "g_m_y_lost_01", "g_m_y_lost_02", "g_m_y_lost_03" },
                      Occupants = 4, Health = 175, Armor = 0, Accuracy = 30, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 220 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 3, Ammo = 40 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 2, Ammo = 40 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "Meute de bikers", VehicleModels = new List<string> { "daemon", "hexer", "bagger", "avarus", "wolfsbane", "sovereign", "gargoyle", "zombiea", "zombieb" },
                      PedModels = new List<string> { "g_m_y_lost_01", "g_m_y_lost_02", "g_m_y_lost_03" }, Occupants = 1, GroupSpawn = 3, GroupSpawnMax = 6, Health = 175, Armor = 0, Accuracy = 28,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.Pistol, Weight = 3, Ammo = 150 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SawnOffShotgun, Weight = 2, Ammo = 40 } },
                      CountByStar = new[] { 5, 6, 8, 9, 10 }, VisualVariants = LostColors() },
                    new UnitPreset { Name = "Fourgon Lost", VehicleModels = new List<string> { "gburrito2", "rebel2", "rancherxl" },
                      PedModels = new List<string> { "g_m_y_lost_01", "g_m_y_lost_02", "g_m_y_lost_03" }, Occupants = 4, Health = 175, Armor = 0, Accuracy = 32,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 3, Ammo = 60 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultRifle, Weight = 1, Ammo = 240 } },
                      CountByStar = new[] { 0, 1, 1, 1, 1 } },
                    new UnitPreset { Name = "Chopper rapide", VehicleModels = new List<string> { "daemon", "bati", "akuma", "vortex", "ruffian" },
                      PedModels = new List<string> { "g_m_y_lost_01", "g_m_y_lost_02" }, Occupants = 1, GroupSpawn = 2, SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.7f, TopSpeedDelta = 80f },
                      Health = 175, Armor = 0, Accuracy = 30,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 3, 4 } },
                    new UnitPreset { Name = "Pickup arme", VehicleModels = new List<string> { "rebel2", "bodhi2", "sadler" },
                      PedModels = new List<string> { "g_m_y_lost_01", "g_m_y_lost_02", "g_m_y_lost_03" }, Occupants = 4, Health = 190, Armor = 0, Accuracy = 34,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.AssaultRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 3, Ammo = 60 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 0, 0, 1, 1, 1 } },
                }
            };
            // Fourgon Lost and Pickup arme never go above 1 at any position. The five arrays sum
            // to 5, 9, 14, 16 and 19 by position, and Meute de bikers supplies more than half of
            // each total.
            return f;
        }




        /// <summary>
        /// Same shape as BallasColor, with only the primary index supplied.
        /// </summary>
        private static VehicleVisuals ArmenianColor(int primary)
        {
            return new VehicleVisuals
            {
                PrimaryColorIndex = primary,
                SecondaryColorIndex = 0,
                PearlExtra = 0,
                ClearCustomPrimary = true,
                ClearCustomSecondary = true
            };
        }
        /// <summary>
        /// Primaries 0, 1, 2 and 147, the same four values ChineseColors uses. Each call still
        /// returns new objects.
        /// </summary>
        private static List<VehicleVisuals> ArmenianColors()
        {
            return new List<VehicleVisuals>
            {
                ArmenianColor(0),
                ArmenianColor(1),
                ArmenianColor(2),
                ArmenianColor(147)
            };
        }

        /// <summary>
        /// One of only two factions whose PowerScale (1.25) and TorqueScale (1.2) differ; Chinese
        /// is the other. Every other faction sets the two to the same value. Voiture de luxe is the
        /// only preset with g_m_m_armboss_01.
        /// </summary>
        public static FactionConfig Armenian()
        {
            // Intervals 8500, 7000, 5800, 4800 and 4200 ms with KillsToAdvance 6, 14, 26, 44 and
            // 0, identical to the Chinese table.
            var f = new FactionConfig
            {
                Name = "ARMENIAN",
                DisplayName = "Mafia Armenienne",
                RelationshipGroupName = "EF_ARMENIAN",
                PowerScale = 1.25f,
                TorqueScale = 1.2f,
                HudR = 70,
                HudG = 100,
                HudB = 210,
                BlipColorId = 38,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 8500, KillsToAdvance = 6 },
                    new StarLevel { SpawnIntervalMs = 7000, KillsToAdvance = 14 },
                    new StarLevel { SpawnIntervalMs = 5800, KillsToAdvance = 26 },
                    new StarLevel { SpawnIntervalMs = 4800, KillsToAdvance = 44 },
                    new StarLevel { SpawnIntervalMs = 4200, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 42f,
                    DisembarkDistance = 26f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Hommes de main", OnFoot = true,
                      PedModels = new List<string> { "g_m_m_armgoon_01", "g_m_y_armgoon_02", "g_m_m_armlieut_01" },
                      Occupants = 3, Health = 175, Armor = 25, Accuracy = 34, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 220 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 3, Ammo = 180 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "Berline noire", VehicleModels = new List<string> { "schafter2", "oracle2", "premier", "stanier", "washington" },
                      PedModels = new List<string> { "g_m_m_armgoon_01", "g_m_y_armgoon_02", "g_m_m_armlieut_01" }, Occupants = 4, Health = 175, Armor = 25, Accuracy = 36,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 }, new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 2, 3, 4, 4, 4 }, VisualVariants = ArmenianColors() },
                    new UnitPreset { Name = "Voiture de luxe", VehicleModels = new List<string> { "felon", "f620", "cognoscenti", "exemplar", "jackal" },
                      PedModels = new List<string> { "g_m_m_armgoon_01", "g_m_y_armgoon_02", "g_m_m_armboss_01" }, Occupants = 3, Health = 190, Armor = 50, Accuracy = 38,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 1, Ammo = 240 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 } },
                      CountByStar = new[] { 1, 2, 3, 3, 3 }, VisualVariants = ArmenianColors() },
                    new UnitPreset { Name = "Berline rapide", VehicleModels = new List<string> { "schafter5", "schafter6", "sentinel3", "comet5" },
                      PedModels = new List<string> { "g_m_m_armgoon_01", "g_m_m_armlieut_01" }, Occupants = 2, SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.65f, TopSpeedDelta = 75f },
                      Health = 190, Armor = 50, Accuracy = 40,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 200 } },
                      CountByStar = new[] { 0, 1, 2, 3, 3 }, VisualVariants = ArmenianColors() },
                    new UnitPreset { Name = "SUV blinde", VehicleModels = new List<string> { "baller", "granger", "cavalcade", "xls" },
                      PedModels = new List<string> { "g_m_m_armgoon_01", "g_m_y_armgoon_02", "g_m_m_armlieut_01" }, Occupants = 5, Health = 200, Armor = 75, Accuracy = 40,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 0, 0, 1, 2, 3 }, VisualVariants = ArmenianColors() },
                }
            };
            // SUV blinde carries 5 occupants and stays at 0 until position 2. The five arrays sum
            // to 3, 7, 12, 14 and 16 by position. For example, position 0 is Berline noire's 2
            // plus Voiture de luxe's 1.
            return f;
        }




        /// <summary>
        /// Same shape as BallasColor, with only the primary index supplied.
        /// </summary>
        private static VehicleVisuals ChineseColor(int primary)
        {
            return new VehicleVisuals
            {
                PrimaryColorIndex = primary,
                SecondaryColorIndex = 0,
                PearlExtra = 0,
                ClearCustomPrimary = true,
                ClearCustomSecondary = true
            };
        }
        /// <summary>
        /// Same primaries as ArmenianColors: 0, 1, 2 and 147. Four Chinese vehicle presets use
        /// these, each with its own list.
        /// </summary>
        private static List<VehicleVisuals> ChineseColors()
        {
            return new List<VehicleVisuals>
            {
                ChineseColor(0),
                ChineseColor(1),
                ChineseColor(2),
                ChineseColor(147)
            };
        }

        /// <summary>
        /// Structured like Armenian: five presets in the same order, the same CountByStar arrays,
        /// and PowerScale 1.25 with TorqueScale 1.2. It differs in models, vehicles and weapons,
        /// leaning on AssaultSMG. Berline Triade is the only preset here with four ped models.
        /// </summary>
        public static FactionConfig Chinese()
        {
            // Identical to the Armenian star table. BlipColorId 1 is also used by ShadowCompany.
            var f = new FactionConfig
            {
                Name = "CHINESE",
                DisplayName = "Triade Chinoise",
                RelationshipGroupName = "EF_CHINESE",
                PowerScale = 1.25f,
                TorqueScale = 1.2f,
                HudR = 220,
                HudG = 45,
                HudB = 45,
                BlipColorId = 1,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 8500, KillsToAdvance = 6 },
                    new StarLevel { SpawnIntervalMs = 7000, KillsToAdvance = 14 },
                    new StarLevel { SpawnIntervalMs = 5800, KillsToAdvance = 26 },
                    new StarLevel { SpawnIntervalMs = 4800, KillsToAdvance = 44 },
                    new StarLevel { SpawnIntervalMs = 4200, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 42f,
                    DisembarkDistance = 26f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Hommes de main", OnFoot = true,
                      PedModels = new List<string> { "g_m_m_chigoon_01", "g_m_m_chigoon_02", "g_m_y_korlieut_01" },
                      Occupants = 3, Health = 175, Armor = 25, Accuracy = 36, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 230 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 3, Ammo = 180 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultSMG, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "Berline Triade", VehicleModels = new List<string> { "washington", "premier", "stanier", "fugitive", "schafter2" },
                      PedModels = new List<string> { "g_m_m_chigoon_01", "g_m_m_chigoon_02", "g_m_y_korean_01", "g_m_y_korean_02" }, Occupants = 4, Health = 175, Armor = 25, Accuracy = 38,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultSMG, Weight = 1, Ammo = 300 } },
                      CountByStar = new[] { 2, 3, 4, 4, 4 }, VisualVariants = ChineseColors() },
                    new UnitPreset { Name = "Voiture de luxe", VehicleModels = new List<string> { "cognoscenti", "felon", "exemplar", "tailgater", "warrener" },
                      PedModels = new List<string> { "g_m_m_chigoon_01", "g_m_m_chiboss_01", "g_m_y_korlieut_01" }, Occupants = 3, Health = 190, Armor = 50, Accuracy = 40,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.AssaultSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 1, Ammo = 240 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 180 } },
                      CountByStar = new[] { 1, 2, 3, 3, 3 }, VisualVariants = ChineseColors() },
                    new UnitPreset { Name = "Berline rapide", VehicleModels = new List<string> { "sentinel3", "comet5", "schafter5", "elegy", "kuruma" },
                      PedModels = new List<string> { "g_m_m_chigoon_01", "g_m_y_korlieut_01" }, Occupants = 2, SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.65f, TopSpeedDelta = 75f },
                      Health = 190, Armor = 50, Accuracy = 42,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.AssaultSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.CombatPistol, Weight = 2, Ammo = 200 } },
                      CountByStar = new[] { 0, 1, 2, 3, 3 }, VisualVariants = ChineseColors() },
                    new UnitPreset { Name = "SUV Triade", VehicleModels = new List<string> { "baller", "granger", "cavalcade", "huntley" },
                      PedModels = new List<string> { "g_m_m_chigoon_01", "g_m_m_chigoon_02", "g_m_y_korean_01" }, Occupants = 5, Health = 200, Armor = 75, Accuracy = 42,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 40 } },
                      CountByStar = new[] { 0, 0, 1, 2, 3 }, VisualVariants = ChineseColors() },
                }
            };
            // Accuracy runs one or two points above the matching Armenian preset in every slot.
            // SUV Triade, like SUV blinde, holds 5 occupants.
            return f;
        }




        /// <summary>
        /// Holds several of the class's highest values: PowerScale and TorqueScale 1.45,
        /// ChaseMaxSpeedMS 46, and Performance of 1.8 and 90 on Bolide cauchemar. Every preset uses
        /// the single model s_m_y_clown_01, and none sets VisualVariants or Siren.
        /// </summary>
        public static FactionConfig Clowns()
        {
            // KillsToAdvance 7, 16, 28, 48 and 0. The 7 is the highest first threshold and the 48
            // the highest fourth one in the class. Intervals run 8500 down to 4000 ms.
            var f = new FactionConfig
            {
                Name = "CLOWNS",
                DisplayName = "Les Cauchemars",
                RelationshipGroupName = "EF_CLOWNS",
                PowerScale = 1.45f,
                TorqueScale = 1.45f,
                HudR = 255,
                HudG = 60,
                HudB = 200,
                BlipColorId = 48,
                Stars = new[]
                {
                    new StarLevel { SpawnIntervalMs = 8500, KillsToAdvance = 7 },
                    new StarLevel { SpawnIntervalMs = 7000, KillsToAdvance = 16 },
                    new StarLevel { SpawnIntervalMs = 5800, KillsToAdvance = 28 },
                    new StarLevel { SpawnIntervalMs = 4800, KillsToAdvance = 48 },
                    new StarLevel { SpawnIntervalMs = 4000, KillsToAdvance = 0 }
                },
                Behavior = new BehaviorTuning
                {
                    DrivingStyle = 786468,
                    ChaseMaxSpeedMS = 46f,
                    DisembarkDistance = 28f
                },
                Units = new List<UnitPreset>
                {
                    new UnitPreset { Name = "Clowns a pied", OnFoot = true, PedModels = new List<string> { "s_m_y_clown_01" },
                      Occupants = 4, Health = 200, Armor = 50, Accuracy = 34, Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 240 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 2, Ammo = 60 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 2, 3 } },
                    new UnitPreset { Name = "Motos cauchemar", VehicleModels = new List<string> { "deathbike3" },
                      PedModels = new List<string> { "s_m_y_clown_01" }, Occupants = 1, GroupSpawn = 2,
                      Health = 220, Armor = 75, Accuracy = 34,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.MicroSMG, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.MachinePistol, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 2, 2, 3, 3, 4 } },
                    new UnitPreset { Name = "Voitures cauchemar", VehicleModels = new List<string> { "imperator3", "zr3803", "dominator6", "issi6", "impaler4", "deveste" },
                      PedModels = new List<string> { "s_m_y_clown_01" }, Occupants = 2, Health = 240, Armor = 100, Accuracy = 38,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.PumpShotgun, Weight = 1, Ammo = 60 } },
                      CountByStar = new[] { 2, 3, 4, 4, 5 } },
                    new UnitPreset { Name = "Bolide cauchemar", VehicleModels = new List<string> { "zr3803", "imperator3", "dominator6" },
                      PedModels = new List<string> { "s_m_y_clown_01" }, Occupants = 2, SpeedChaseOnly = true, Performance = new VehiclePerformance { TorqueScaleOverride = 1.8f, TopSpeedDelta = 90f },
                      Health = 240, Armor = 100, Accuracy = 40,
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.SMG, Weight = 2, Ammo = 300 } },
                      CountByStar = new[] { 0, 1, 2, 3, 3 } },
                    new UnitPreset { Name = "Mastodontes", VehicleModels = new List<string> { "cerberus3", "brutus3", "scarab3", "slamvan6", "monster5" },
                      PedModels = new List<string> { "s_m_y_clown_01" }, Occupants = 2, Health = 260, Armor = 125, Accuracy = 40,
                      Combat = new PedCombatTuning { Range = 2, Ability = 2, ShootRate = 250 },
                      Weapons = new List<WeaponEntry> { new WeaponEntry { Hash = GTA.WeaponHash.SpecialCarbine, Weight = 3, Ammo = 360 }, new WeaponEntry { Hash = GTA.WeaponHash.CarbineRifle, Weight = 2, Ammo = 300 }, new WeaponEntry { Hash = GTA.WeaponHash.AssaultShotgun, Weight = 1, Ammo = 80 } },
                      CountByStar = new[] { 0, 0, 1, 2, 3 } },
                }
            };
            // The five arrays sum to 4, 7, 12, 14 and 18 by position. Mastodontes stays at 0 for
            // the first two positions, and its SpecialCarbine Ammo of 360 is the only 360 in the
            // class.
            return f;
        }
    }
}
