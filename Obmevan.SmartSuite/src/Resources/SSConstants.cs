namespace Obmevan.SmartSuite.Resources
{
    public class SSConstants
    {
        /// <summary>
        /// Negative, so it cannot clash with ordinary non-negative identifiers.
        /// </summary>
        public const int BackwardId = -1;
        
        public const string RootFolderName = "Enterprise";

        public const string UserModeChangedMessage = "UserModeChangedMessage";

        /// <summary>
        /// The demo account the Try demo button signs in with.
        /// </summary>
        public const string DemoDomain = "demo";
        public const string DemoUserName = "demo";
        public const string DemoPassword = "demo123";
        
    }
}
