/// <summary>
/// Holds three compile-time string constants, each value spelled exactly like its field name.
/// </summary>
public class NavigationContainerNames {
    public const string LoginPageContainer = "LoginPageContainer";
    public const string MasterDetailPageContainer = "MasterDetailPageContainer";
    public const string SynchronizeModalPageContainer = "SynchronizeModalPageContainer";
}
