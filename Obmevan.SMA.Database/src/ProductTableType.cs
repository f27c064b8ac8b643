namespace Obmevan.SMA.Database
{
    /// <summary>
    /// The codes ClearAllProductsAndContainers takes for each pair of product tables.
    /// </summary>
    public static class ProductTableType
    {
        public const int Temp = 0;
        public const int Products = 1;
        public const int Quarantine = 2;
    }
}
