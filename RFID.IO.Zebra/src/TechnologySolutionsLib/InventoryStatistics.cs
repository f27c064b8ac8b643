namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    /// <summary>
    /// Running counts of an inventory: new identifiers, all sightings and completed passes.
    /// </summary>
    public class InventoryStatistics
    {
        public int UniqueCount { get; private set; }

        public int TotalCount { get; private set; }

        public int PassCount { get; private set; }

        public void Update(int uniqueSeen, int totalSeen, bool endOfPass)
        {
            UniqueCount += uniqueSeen;
            TotalCount += totalSeen;
            if (endOfPass)
                PassCount++;
        }

        public void Clear()
        {
            UniqueCount = TotalCount = PassCount = 0;
        }
    }
}
