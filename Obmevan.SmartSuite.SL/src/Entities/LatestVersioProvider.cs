namespace Obmevan.SmartSuite.SL.Entities
{
    //app store or google play
    public class LatestVersioProvider
    {
        /// <summary>
        /// Latest version string reported by the app store.
        /// </summary>
        public string LatestVersion { get; set; }
    }
}
