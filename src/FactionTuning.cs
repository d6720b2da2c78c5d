namespace EFS
{
    /// <summary>
    /// The user's per-faction overrides from EF_FWS_Config.ini as EFConfig.Load read it, applied
    /// by Factions.ByName on top of the builders' raw values: keys "NAME.field" for the plain
    /// fields and "NAME.Behavior.field" for the driving tuning, e.g. BALLAS.PowerScale=1.3. A
    /// faction with no keys, or a value that does not parse, keeps what its builder set.
    /// </summary>
    public static class FactionTuning
    {
        public static void Apply(FactionConfig f)
        {
            EFConfig.Assign(f, EFConfig.Values, f.Name + ".", "DisplayName", "PowerScale", "TorqueScale", "HudR", "HudG", "HudB", "BlipColorId");
            EFConfig.Assign(f.Behavior, EFConfig.Values, f.Name + ".Behavior.");
        }
    }
}
