using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace EFS
{
    /// <summary>
    /// Tuning read from EF_FWS_Config.ini in the scripts folder. The defaults are the values the
    /// core and HUD hold when nothing is configured; a missing file, key or value that does not
    /// parse keeps the default.
    /// </summary>
    public sealed class EFConfig
    {
        public Keys MenuKey = Keys.F5;
        public int KillReward = 20;
        public int KillMilestoneKills = 25;
        public int MoneyPerKill = 50;
        public bool MoneyEnabled = true;
        public bool ScoreEnabled = true;
        public bool EventsEnabled = true;
        public bool RoadblocksEnabled = true;
        public bool UnlockAllFactions = false;
        public float MinSpawnDistance = 160f;
        public float MaxSpawnDistance = 280f;
        public float SpawnSpeedMph = 35f;
        public int DeathDespawnDelaySec = 30;
        public float SpeedChaseTriggerKmh = 82.8f;
        public float SpeedChaseReleaseKmh = 43.2f;
        public float PedPurgeDistance = 650f;
        public float VehPurgeDistance = 950f;
        public float DetectSightRange = 110f;
        public float DetectCloseRange = 5f;
        public float DetectConeDegrees = 120f;
        public float NoiseRadius = 75f;
        public int SearchGraceSec = 15;
        public int EscapeSeconds = 30;
        public float KillsPerStarMult = 2f;
        public float SearchRadius = 500f;
        public float HudRightEdge = 0.985f;
        public float HudStarsY = 0.225f;

        /// <summary>
        /// The file's values as last loaded; FactionTuning takes the per-faction keys from here.
        /// </summary>
        internal static Dictionary<string, string> Values = new Dictionary<string, string>();

        public static string FilePath { get { return Path.Combine(EFCore.ScriptsFolder, "EF_FWS_Config.ini"); } }

        public static EFConfig Load()
        {
            EFConfig c = new EFConfig();
            Values = ReadKeyValues(FilePath);
            Assign(c, Values, "");
            return c;
        }

        /// <summary>
        /// Reads KEY=VALUE lines the way LoadStats does: blank lines, '#' comments and lines with
        /// no key or no value are skipped. A missing or unreadable file gives no values.
        /// </summary>
        internal static Dictionary<string, string> ReadKeyValues(string path)
        {
            Dictionary<string, string> values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            try
            {
                if (!File.Exists(path)) return values;
                foreach (string raw in File.ReadAllLines(path))
                {
                    string line = (raw ?? "").Trim();
                    if (line.Length == 0 || line.StartsWith("#")) continue;
                    int eq = line.IndexOf('=');
                    if (eq <= 0 || eq >= line.Length - 1) continue;
                    values[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
            }
            catch { }
            return values;
        }

        /// <summary>
        /// Sets each public field of target (or only the fields named) from the value under prefix
        /// plus the field's name. Numbers are read with the invariant culture and keys by their
        /// Keys name; a value that does not parse leaves the field as it was.
        /// </summary>
        internal static void Assign(object target, Dictionary<string, string> values, string prefix, params string[] only)
        {
            foreach (FieldInfo field in target.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                string s;
                if (only.Length > 0 && Array.IndexOf(only, field.Name) < 0) continue;
                if (!values.TryGetValue(prefix + field.Name, out s)) continue;
                object value = Parse(s, field.FieldType);
                if (value != null) field.SetValue(target, value);
            }
        }

        private static object Parse(string s, Type type)
        {
            int i;
            float f;
            bool b;
            if (type == typeof(string)) return s;
            if (type == typeof(int)) return int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out i) ? (object)i : null;
            if (type == typeof(float)) return float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? (object)f : null;
            if (type == typeof(bool)) return bool.TryParse(s, out b) ? (object)b : null;
            if (type.IsEnum && char.IsLetter(s[0]))
            {
                try { return Enum.Parse(type, s, true); } catch { }
            }
            return null;
        }
    }
}
