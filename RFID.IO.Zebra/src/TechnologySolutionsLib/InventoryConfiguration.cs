/*
 * Power and RSSI settings that the view model fills in and InventoryConfigurator applies.
 */
namespace RFID.IO.Zebra.TechnologySolutionsLib
{
    public class InventoryConfiguration
    {
        public int OutputPower { get; set; }

        public bool IsRssiRequested { get; set; }
    }
}
