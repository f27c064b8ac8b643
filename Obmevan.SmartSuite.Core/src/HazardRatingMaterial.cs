namespace Obmevan.SmartSuite.Core.Entities
{
    /// <summary>
    /// Hazard rating of one material (HazardRatingMaterial table).
    /// </summary>
    public class HazardRatingMaterial
    {
        public long MaterialId { get; set; }

        public int? HazardRating { get; set; }
    }
}
