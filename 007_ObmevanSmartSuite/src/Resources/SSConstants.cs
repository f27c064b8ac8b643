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
        
    }
}
