using System.Collections.Generic;

namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// The user's chosen SDS country, language and format.
    /// </summary>
    public class SdsSettings
    {
        public Country Country { get; set; }

        public Language Language { get; set; }

        public MsdsFormat MsdsFormat { get; set; }
    }

    /// <summary>
    /// What a country offers for SDS documents and its defaults.
    /// </summary>
    public class UserMsdsSettings
    {
        public Country Country { get; set; }

        public List<MsdsFormat> MsdsFormats { get; set; }

        public Language DefaultLanguage { get; set; }

        public MsdsFormat DefaultMSDSFormat { get; set; }
    }
}
