namespace Obmevan.SMA.Entities.Source.Radioactivity
{
    /// <summary>
    /// A radioactive nuclide and its half-life, as listed by the server.
    /// </summary>
    public class NuclideDataModel
    {
        public int Id { get; set; }

        public string Name { get; set; }

        public string Nuclide { get; set; }

        public double? HalfLifeValue { get; set; }
    }
}
