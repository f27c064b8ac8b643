namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// Chemical material, stored as the Material table and returned by the material search.
    /// </summary>
    public class Material
    {
        public long Id { get; set; }

        public long MaterialId { get; set; }

        public string Name { get; set; }

        public string CwNo { get; set; }

        public string Cas { get; set; }
    }
}
