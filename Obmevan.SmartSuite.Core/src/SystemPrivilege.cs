namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// System privileges checked as an enum; mode privileges are the Mode values.
    /// </summary>
    public enum SystemPrivilege
    {
        AllowNotOwnerToChangeReadOnlyCollection = 100
    }

    /// <summary>
    /// System privileges checked as plain ids.
    /// </summary>
    public static class SystemPrivileges
    {
        public const int RaskAssessmentModification = 33;
        public const int ManageFolders = 37;
        public const int EditAndRecalculateRiskAssessment = 101;
    }
}
