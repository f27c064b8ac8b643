namespace Obmevan.RiskAssessmentLogic.Enums
{
    /// <summary>
    /// Specifies which types of documents to include for each mixture/component (Gold/VGD).
    /// </summary>
    public enum VgdOption
    {
        /// <summary>
        /// Gold will be downloaded for all mixtures/components
        /// </summary>
        ForceGold,

        /// <summary>
        /// VGD will be downloaded for all mixtures/components
        /// </summary>
        ForceVGD,

        /// <summary>
        /// Gold will be downloaded for mixtures with Gold and with no Gold for components. VGD for all others.
        /// </summary>
        PreferGold,

        /// <summary>
        /// VGD will be downloaded for mixtures with VGD, otherwise Gold.
        /// </summary>
        PreferVGD
    }
}
