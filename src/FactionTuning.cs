using System.Collections.Generic;

namespace EFS
{
    /// <summary>
    /// The user's per-faction overrides from EF_FWS_Config.ini, applied by Factions.ByName on top
    /// of the builders' raw values: keys "NAME.field" for the plain fields and
    /// "NAME.Behavior.field" for the driving tuning, e.g. BALLAS.PowerScale=1.3. A faction with no
    /// keys, or a value that does not parse, keeps what its builder set.
    /// </summary>
    public static class FactionTuning
    {
        public static void Apply(FactionConfig f)
        {
            Dictionary<string, string> values = EFConfig.ReadKeyValues(EFConfig.FilePath);
            EFConfig.Assign(f, values, f.Name + ".", "DisplayName", "PowerScale", "TorqueScale", "HudR", "HudG", "HudB", "BlipColorId");
            EFConfig.Assign(f.Behavior, values, f.Name + ".Behavior.");
        }
    }
}
