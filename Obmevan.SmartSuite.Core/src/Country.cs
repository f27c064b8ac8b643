using System.Collections.Generic;

namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// Country for SDS settings, with the languages its documents come in.
    /// </summary>
    public class Country
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public List<Language> Languages { get; set; }
    }

    /// <summary>
    /// Document language.
    /// </summary>
    public class Language
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }

    /// <summary>
    /// SDS document format.
    /// </summary>
    public class MsdsFormat
    {
        public int Id { get; set; }

        public string Name { get; set; }
    }
}
