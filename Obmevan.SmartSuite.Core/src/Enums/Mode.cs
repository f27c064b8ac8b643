namespace Obmevan.SmartSuite.Core.Enums
{
    /// <summary>
    /// What the app shows documents for; the Smart_* values are also the privilege ids of the modes.
    /// </summary>
    public enum Mode
    {
        Default,
        Initial,
        Message,
        Full,
        RiskAssessment,
        VDocs,
        V,
        GME,
        SmartV,
        IChemSafetyChina,
        MaterialByMaterialIdWithSdsFormat,
        BreakDown,
        Startup,
        Renovation,
        Routine,
        Emec,
        Fire,
        Epa,
        Chemadvise,
        Dot,
        Smart_Cobra = 49,
        Smart_Er = 50,
        Smart_Mini = 51,
        Smart_Sds = 52,
        Smart_V = 53
    }
}
