/*
 * Data classes describe a faction: per-star spawn pacing and kill thresholds, unit presets with
 * models, weapons, appearance and vehicle tuning, driving behaviour, and HUD and blip colours.
 * Every field has a default, so an object that is only partly filled in remains usable. A small
 * static helper supplies weighted and uniform random picks and a mph to m/s conversion.
 */
using System;
using System.Collections.Generic;
using GTA.Math;

namespace EFS
{
    public sealed class PedCombatTuning
    {
        public int Range = 2;
        public int Ability = 2;
        public bool CanDoDrivebys = true;
        public bool CanFightArmedPeds = true;
        public bool AlwaysFight = true;
        public int ShootRate = 200;
    }

    public sealed class WeaponEntry
    {
        public GTA.WeaponHash Hash;
        public int Weight = 1;
        public int Ammo = 999;
        public List<uint> Components = new List<uint>();
    }

    public sealed class VehicleVisuals
    {
        public int WindowTint = 0;
        public bool ClearCustomPrimary = false;
        public bool ClearCustomSecondary = false;
        public int PrimaryColorIndex = -1;
        public int SecondaryColorIndex = -1;
        public int PearlExtra = -1;
        public Dictionary<int, bool> Extras = new Dictionary<int, bool>();
    }

    public sealed class VehiclePerformance
    {
        public float TorqueScaleOverride = 0f;
        public string EngineStage = "max";
        public string BrakesStage = "max";
        public float TopSpeedDelta = 50f;
    }

    public sealed class PedComponentOverride
    {
        public int ComponentId;
        public int DrawableId;
        public int TextureId;
    }

    public sealed class PedPropOverride
    {
        public int PropId;
        public int DrawableId;
        public int TextureId;
    }

    public sealed class UnitPreset
    {
        public string Name = "Unit";
        public List<string> VehicleModels = new List<string>();
        public List<string> PedModels = new List<string>();
        public int Armor = 0;
        public int NoRandomFromStar = 0;
        public int PedModelsFromStarLevel = 0;
        public List<string> PedModelsFromStar = new List<string>();
        public List<WeaponEntry> Weapons = new List<WeaponEntry>();
        public int Occupants = 1;
        public int GroupSpawn = 1;
        public int GroupSpawnMax = 0;
        /// <summary>
        /// Five counts, one for each of the five star levels that DefaultStars builds.
        /// </summary>
        public int[] CountByStar = new int[] { 0, 0, 0, 0, 0 };
        public int SpawnWeight = 1;
        public bool SpeedChaseOnly = false;
        public int Health = 200;
        public int Accuracy = 30;
        public PedCombatTuning Combat = new PedCombatTuning();
        public bool RandomizeAppearance = true;
        public bool OnFoot = false;
        public List<PedComponentOverride> ForcedComponents = new List<PedComponentOverride>();
        public List<PedPropOverride> ForcedProps = new List<PedPropOverride>();
        public List<VehicleVisuals> VisualVariants = new List<VehicleVisuals>();
        public VehicleVisuals Visuals = null;
        public bool Siren = false;
        public bool MuteSiren = false;
        public VehiclePerformance Performance = new VehiclePerformance();
    }

    public sealed class StarLevel
    {
        public int SpawnIntervalMs = 10000;
        public int KillsToAdvance = 10;
    }

    public sealed class BehaviorTuning
    {
        public int DrivingStyle = 786468;
        public float ChaseMaxSpeedMS = 40.0f;
        public float DisembarkDistance = 25.0f;
    }

    public sealed class FactionConfig
    {
        public string Name = "FACTION";
        public string DisplayName = "Faction";
        public string RelationshipGroupName = "EF_GENERIC";
        /// <summary>
        /// Each FactionConfig gets its own new array from DefaultStars, so editing one faction's
        /// levels never changes another's.
        /// </summary>
        public StarLevel[] Stars = DefaultStars();
        public List<UnitPreset> Units = new List<UnitPreset>();
        public BehaviorTuning Behavior = new BehaviorTuning();
        public float PowerScale = 1.15f;
        public float TorqueScale = 1.15f;
        public int HudR = 255;
        public int HudG = 255;
        public int HudB = 255;
        public int BlipColorId = 1;

        /// <summary>
        /// Returns a new array on each call. Spawn intervals shorten from 12000 to 6000 ms while
        /// kill thresholds climb 6, 14, 24, 40. The fifth level has KillsToAdvance 0.
        /// </summary>
        public static StarLevel[] DefaultStars()
        {
            return new StarLevel[]
            {
                new StarLevel { SpawnIntervalMs = 12000, KillsToAdvance = 6 },
                new StarLevel { SpawnIntervalMs = 10000, KillsToAdvance = 14 },
                new StarLevel { SpawnIntervalMs = 8500,  KillsToAdvance = 24 },
                new StarLevel { SpawnIntervalMs = 7000,  KillsToAdvance = 40 },
                new StarLevel { SpawnIntervalMs = 6000,  KillsToAdvance = 0  },
            };
        }
    }

    internal static class Util
    {
        /// <summary>
        /// 0.44704 m/s per mph, so 60 mph gives about 26.82 m/s.
        /// </summary>
        public static float MphToMS(float mph) { return mph * 0.44704f; }

        /// <summary>
        /// Picks an index with probability proportional to its weight, and negative weights count
        /// as zero. Weights {2, 0, 3} total 5: rolls 0–1 return index 0, and rolls 2–4 return index
        /// 2, so index 1 is never picked. If every weight is zero or less, the pick is uniform over
        /// all indices.
        /// </summary>
        public static int WeightedIndex(Random rng, IList<int> weights)
        {
            int total = 0;
            for (int i = 0; i < weights.Count; i++) total += Math.Max(0, weights[i]);
            if (total <= 0) return rng.Next(weights.Count);
            int roll = rng.Next(total);
            int acc = 0;
            for (int i = 0; i < weights.Count; i++)
            {
                acc += Math.Max(0, weights[i]);
                if (roll < acc) return i;
            }
            return weights.Count - 1;
        }

        /// <summary>
        /// Uniform pick. The list must be non-empty, because an empty list makes this index element
        /// 0.
        /// </summary>
        public static T Pick<T>(Random rng, IList<T> list)
        {
            return list[rng.Next(list.Count)];
        }
    }
}
