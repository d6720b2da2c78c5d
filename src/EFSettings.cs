using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;

namespace EFS
{
    /// <summary>
    /// Menu choices kept across restarts in EF_FWS_Settings.txt, in the scripts folder and in the
    /// stats file's KEY=VALUE format. EFUI saves after every change.
    /// </summary>
    public sealed class EFSettings
    {
        public string Lang = "EN";
        public string FactionName = "POLICE";
        public string FactionBName = "BALLAS";
        public bool GangWar = false;
        public int Alliance = 0;
        public int StartStar = 1;
        public bool LockStar = false;
        public bool Debug = false;
        public bool HudVisible = true;
        public bool UnlockAll = false;

        public static string FilePath { get { return Path.Combine(EFCore.ScriptsFolder, "EF_FWS_Settings.txt"); } }

        public static EFSettings Load()
        {
            EFSettings s = new EFSettings();
            EFConfig.Assign(s, EFConfig.ReadKeyValues(FilePath), "");
            return s;
        }

        /// <summary>
        /// Rewrites the whole file; a failed write is ignored, as SaveStats ignores it.
        /// </summary>
        public void Save()
        {
            try
            {
                List<string> lines = new List<string>();
                lines.Add("# EF Faction Wanted Survival - menu choices");
                foreach (FieldInfo field in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
                    lines.Add(field.Name + "=" + Convert.ToString(field.GetValue(this), CultureInfo.InvariantCulture));
                File.WriteAllLines(FilePath, lines.ToArray());
            }
            catch { }
        }
    }
}
